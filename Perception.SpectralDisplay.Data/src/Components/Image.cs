using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>
    /// An image component: a picture shown stretched or as set, under the user's name for it. (Built here, not in the
    /// framework, whose users write Image for System.Drawing.Image beside using Perception.Components.)
    /// </summary>
    public class Image : SheetComponent, IRestrictionsID_Callback_Setter
    {
        public PictureBox pictureBox1 = new PictureBox { Dock = DockStyle.Fill };

        public Image()
        {
            Controls.Add(pictureBox1);
        }

        public IRestrictionsID_Callback RestrictionsID_Callback { get; set; }
    }
}
