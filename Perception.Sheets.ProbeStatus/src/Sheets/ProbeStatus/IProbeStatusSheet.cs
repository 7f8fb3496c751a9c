namespace Perception.Sheets.ProbeStatus
{
    /// <summary>The probe status sheet, as the program finds it among its sheets.</summary>
    public interface IProbeStatusSheet : ISheet
    {
    }
}
