// Stand-in for the LibXL spreadsheet library (libxl): a cell format of a book.
namespace libxl
{
    public class Format
    {
        internal Format()
        {
        }

        public NumFormat numFormat { get; private set; }

        public void setNumFormat(NumFormat format)
        {
            numFormat = format;
        }
    }
}
