namespace Perception.Interfaces
{
    /// <summary>A display printed into office documents with its own print settings.</summary>
    public interface IOfficeDisplay
    {
        IDisplaySettings GetDefaultDisplaySettings();

        void SetPrintDisplaySettings(IDisplaySettings Settings);
    }
}
