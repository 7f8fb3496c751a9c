// Stand-in for the LibXL spreadsheet library (libxl): the built-in number formats a cell format can take.
namespace libxl
{
    public enum NumFormat
    {
        NUMFORMAT_GENERAL = 0,
        NUMFORMAT_TEXT = 49,
    }
}
