namespace Perception
{
    /// <summary>A sheet that saves its contents to a file of its own and loads them from it.</summary>
    public interface ISaveLoadSheet
    {
        bool Save(string fileName);
        bool Load(string fileName);
    }
}
