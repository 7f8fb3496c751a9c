using System.Drawing;
using System.Drawing.Imaging;

namespace Perception.Interfaces
{
    /// <summary>A component that draws itself into a metafile of the size it asks for, for office documents.</summary>
    public interface IOfficeMetaFile
    {
        SizeF SizeInMM { get; }

        bool RenderMetafile(RectangleF ImageRectangle, Metafile metafile);
    }
}
