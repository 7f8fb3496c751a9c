// Stand-in for DevExpress.XtraBars.BarAndDockingController (DevExpress.XtraBars library): the shared look of
// bars and docking panels.
using System.ComponentModel;
using System.Drawing;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraBars
{
    public class BarAndDockingController : Component, ISupportInitialize
    {
        private readonly UserLookAndFeel _lookAndFeel = new UserLookAndFeel();
        private readonly BarManagerProperties _propertiesBar = new BarManagerProperties();

        public BarAndDockingController()
        {
        }

        public BarAndDockingController(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// These settings are only stored here and no bar or panel reads them, while DevExpress
        /// draws bars and panels with them.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get { return _lookAndFeel; } }
        public string PaintStyleName { get; set; }
        public BarManagerProperties PropertiesBar { get { return _propertiesBar; } }

        public bool IsUpdating { get; private set; }

        public void BeginUpdate()
        {
            IsUpdating = true;
        }

        public void EndUpdate()
        {
            IsUpdating = false;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; }
        public Size DefaultGlyphSize { get; set; }
        public Size DefaultLargeGlyphSize { get; set; }
    }
}
