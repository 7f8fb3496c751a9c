/*
 * Holds a vendor filter together with the filter type and low-pass characteristic by which the
 * host selects it. Subclasses set m_Type, m_Characteristic and apiFilter. Frequency reads the
 * vendor filter's frequency and setDefaultFilterFrequency writes it, each inside
 * APILockingHelper.Lock like the other wrappers' API calls.
 */
using Hbm.Api.Common.Entities.Filters;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.CommonAPI.Enums;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper
{
    /// <summary>
    /// Base of the filter wrappers: the vendor filter and the type and characteristic the host
    /// picks it by.
    /// </summary>
    internal abstract class WFilter : IFilter
    {
        /// <summary>
        /// Frequency and setDefaultFilterFrequency both dereference this field, so a subclass must
        /// assign it before either is used.
        /// </summary>
        internal Filter apiFilter;
        protected FilterTypes m_Type;
        protected LowpassFilterCharacteristic m_Characteristic;

        public FilterTypes Type { get { return m_Type; } }

        public LowpassFilterCharacteristic Characteristic { get { return m_Characteristic; } }

        public decimal Frequency
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    return apiFilter.Frequency;
                }
            }
        }

        protected void setDefaultFilterFrequency(decimal freq)
        {
            using (APILockingHelper.Lock)
            {
                apiFilter.Frequency = freq;
            }
        }
    }
}
