using System.Windows.Forms;

namespace Perception.Common
{
    /// <summary>The program's shared image list for bars, panes and tabs.</summary>
    public class ImageManager
    {
        private static readonly ImageManager s_instance = new ImageManager();
        private readonly ImageList _imageList = new ImageList();

        public static ImageManager Instance { get { return s_instance; } }

        public ImageList ImageList { get { return _imageList; } }
    }
}
