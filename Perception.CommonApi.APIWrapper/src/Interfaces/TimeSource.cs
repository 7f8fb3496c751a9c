/*
 * Wraps vendor time-source objects so that callers work through ITimeSource types. Each concrete
 * class builds its vendor object under APILockingHelper.Lock and stores it in the base field
 * m_apiTimeSource. The PTP wrapper also keeps a typed reference to reach PTP-specific settings.
 * Its getters and setters cast between wrapper and vendor enums by underlying value.
 */
using Perception.CommonApi.APIWrapper.Helpers;
using Hbm.Api.Common.Entities.TimeSources;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public class WAutoTimeSource : WTimeSource, IAutoTimeSource
    {
        public WAutoTimeSource() : base()
        {
            using (APILockingHelper.Lock)
            {
                m_apiTimeSource = new AutoTimeSource();
            }
        }
    }

    public class WPtpTimeSource : WTimeSource, IPtpTimeSource
    {
        /// <summary>
        /// Hides the base field of the same name. The constructor assigns both fields, so
        /// base-class users and the PTP properties work on the same vendor object.
        /// </summary>
        private PtpTimeSource m_apiTimeSource;

        public Enums.EDelayMechanism DelayMechanism
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // A plain numeric cast; EnumHelper's static constructor runs CheckEnums on
                    // this pair of enums.
                    return (Enums.EDelayMechanism)m_apiTimeSource.DelayMechanism;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_apiTimeSource.DelayMechanism = (Hbm.Api.Common.Enums.DelayMechanism)value;
                }
            }
        }

        public Enums.ETransportMode TransportMode
        {
            get
            {
                using (APILockingHelper.Lock)
                {
                    // Same numeric cast as DelayMechanism; ETransportMode and TransportMode are
                    // also paired in EnumHelper.
                    return (Enums.ETransportMode)m_apiTimeSource.TransportMode;
                }
            }
            set
            {
                using (APILockingHelper.Lock)
                {
                    m_apiTimeSource.TransportMode = (Hbm.Api.Common.Enums.TransportMode)value;
                }
            }
        }
        public WPtpTimeSource() : base()
        {
            using (APILockingHelper.Lock)
            {
                // Starts with peer-to-peer delay measurement over IPv4 multicast until the
                // properties are set.
                m_apiTimeSource = new PtpTimeSource(Hbm.Api.Common.Enums.DelayMechanism.E_2_PEER_TO_PEER, Hbm.Api.Common.Enums.TransportMode.IPV4_MULTICAST);
                base.m_apiTimeSource = this.m_apiTimeSource;
            }
        }
    }

    public abstract class WTimeSource : ITimeSource
    {
        internal TimeSource m_apiTimeSource;

        protected WTimeSource()
        {
        }
    }
}
