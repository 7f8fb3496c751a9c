/*
 * Defines one wrapper per vendor filter class. Each constructor creates the matching vendor filter
 * object and records the filter type in WFilter fields, along with the characteristic for lowpass
 * filters. Filters that carry a cutoff then pass the given frequency to setDefaultFilterFrequency.
 * The no-filter and not-supported wrappers take no frequency and skip that call.
 */
using Perception.CommonApi.APIWrapper;
using Hbm.Api.Common;
using Hbm.Api.Common.Entities.Filters;
using Perception.CommonApi.APIWrapper.Helpers;
using Perception.Driver.CommonAPI.Enums;
using Perception.Win32.Helpers;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    class WBesselFilter : WFilter, IBesselFilter
    {
        public WBesselFilter(decimal freq)
        {
            apiFilter = new BesselFilter();
            m_Type = FilterTypes.Lowpass;
            m_Characteristic = LowpassFilterCharacteristic.Bessel;
            setDefaultFilterFrequency(freq);
        }
    }

    class WButterworthFilter : WFilter, IButterworthFilter
    {
        public WButterworthFilter(decimal freq)
        {
            apiFilter = new ButterworthFilter();
            m_Type = FilterTypes.Lowpass;
            m_Characteristic = LowpassFilterCharacteristic.Butterworth;
            setDefaultFilterFrequency(freq);
        }
    }

    class WButterworthFirFilter : WFilter, IButterworthFirFilter
    {
        public WButterworthFirFilter(decimal freq)
        {
            apiFilter = new ButterworthFirFilter();
            m_Type = FilterTypes.Lowpass;
            m_Characteristic = LowpassFilterCharacteristic.ButterworthFir;
            setDefaultFilterFrequency(freq);
        }
    }

    class WHighpassFilter : WFilter, IHighpassFilter
    {
        public WHighpassFilter(decimal freq)
        {
            apiFilter = new HighpassFilter();
            m_Type = FilterTypes.Highpass;
            // A highpass filter has no lowpass characteristic, so this field takes the enum's
            // default value.
            m_Characteristic = default(LowpassFilterCharacteristic);
            setDefaultFilterFrequency(freq);
        }
    }

    class WLinearPhaseFilter : WFilter, ILinearPhaseFilter
    {
        public WLinearPhaseFilter(decimal freq)
        {
            apiFilter = new LinearPhaseFilter();
            m_Type = FilterTypes.Lowpass;
            m_Characteristic = LowpassFilterCharacteristic.LinearPhase;
            setDefaultFilterFrequency(freq);
        }
    }

    class WNoFilter : WFilter, INoFilter
    {
        /// <summary>
        /// Takes no frequency: the None type alone marks the channel as unfiltered.
        /// </summary>
        public WNoFilter()
        {
            apiFilter = new NoFilter();
            m_Type = FilterTypes.None;
            m_Characteristic = default(LowpassFilterCharacteristic);
        }
    }

    class WNotSupportedFilter : WFilter, INotSupportedFilter
    {
        public WNotSupportedFilter()
        {
            // Stands for a vendor filter setting that the wrapper reports as
            // FilterTypes.NotSupported, again with no frequency.
            apiFilter = new NotSupportedFilter();
            m_Type = FilterTypes.NotSupported;
            m_Characteristic = default(LowpassFilterCharacteristic);
        }
    }
}
