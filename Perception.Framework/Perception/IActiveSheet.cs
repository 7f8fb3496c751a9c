namespace Perception
{
    /// <summary>A sheet that acts on the program's live state (e.g. the acquisition): new user sheets are never of its kind.</summary>
    public interface IActiveSheet : ISheet
    {
    }
}
