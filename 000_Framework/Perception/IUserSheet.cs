namespace Perception
{
    /// <summary>A sheet the user edits: clipboard, file copy and print commands.</summary>
    public interface IUserSheet : ISheet
    {
        void Print(PrintOption option);
        void Cut();
        void Copy();
        void Paste();
        void CopyToFile();
        void PasteFromFile();
        void DeleteActiveItem();
    }
}
