namespace Perception
{
    /// <summary>The file commands a sheet offers besides the common ones: copy to and paste from a file.</summary>
    public interface ICommonEx : ICommon
    {
        void CopyToFile();
        void PasteFromFile();
    }
}
