namespace Perception
{
    /// <summary>The common commands a sheet offers: print, cut, copy, paste.</summary>
    public interface ICommon
    {
        void Print(PrintOption option);
        void Cut();
        void Copy();
        void Paste();
    }
}
