namespace Perception
{
    /// <summary>A sheet of a CSI product; it is shown only with the CSI licence option.</summary>
    public interface ICSISheet : ISheet
    {
    }
}
