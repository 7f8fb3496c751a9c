using Perception.Driver.CommonAPI.Enums;

namespace Perception.CommonApi.APIWrapper.Interfaces
{
    public interface IFilter
    {
        /// <summary>
        /// Characteristic is typed as a lowpass characteristic for every filter kind, highpass
        /// included.
        /// </summary>
        FilterTypes Type { get; }
        LowpassFilterCharacteristic Characteristic { get; }
        decimal Frequency { get; }
    }
}
