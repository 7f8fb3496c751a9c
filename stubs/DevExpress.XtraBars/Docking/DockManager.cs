// Stand-in for DevExpress.XtraBars.Docking.DockManager (DevExpress.XtraBars library): makes docked panels on
// its form and keeps their list; the layout (panel, side, size, visibility) is saved and restored as XML.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraBars.Docking
{
    public class DockManager : Component, ISupportInitialize
    {
        private readonly List<DockPanel> _panels = new List<DockPanel>();
        private readonly StringCollection _topZIndexControls = new StringCollection();
        private readonly DockingOptions _dockingOptions = new DockingOptions();

        public DockManager()
        {
        }

        public DockManager(IContainer container)
        {
            if (container != null)
                container.Add(this);
        }

        public BarAndDockingController Controller { get; set; }
        public int DockModeVS2005FadeSpeed { get; set; }
        public ContainerControl Form { get; set; }
        public object MenuManager { get; set; }
        public object Images { get; set; }
        public StringCollection TopZIndexControls { get { return _topZIndexControls; } }
        public DockingOptions DockingOptions { get { return _dockingOptions; } }
        public IList<DockPanel> Panels { get { return _panels; } }

        public event EventHandler<DockPanelEventArgs> ClosingPanel;

        public DockPanel AddPanel(DockingStyle dock)
        {
            var panel = new DockPanel();
            AddPanel(panel, dock);
            return panel;
        }

        protected void AddPanel(DockPanel panel, DockingStyle dock)
        {
            panel.DockManager = this;
            panel.DockedAs = dock;
            panel.Dock = ToDockStyle(dock);
            panel.ClosingPanel += (s, e) => ClosingPanel?.Invoke(this, new DockPanelEventArgs(panel));
            _panels.Add(panel);
            if (Form != null)
            {
                Form.Controls.Add(panel);
                panel.SendToBack();
            }
        }

        /// <summary>Removes every panel.</summary>
        public void Clear()
        {
            foreach (DockPanel panel in _panels.ToArray())
                RemovePanel(panel);
        }

        public void RemovePanel(DockPanel panel)
        {
            _panels.Remove(panel);
            panel.Parent?.Controls.Remove(panel);
            panel.Dispose();
        }

        private static DockStyle ToDockStyle(DockingStyle dock)
        {
            switch (dock)
            {
                case DockingStyle.Top: return DockStyle.Top;
                case DockingStyle.Bottom: return DockStyle.Bottom;
                case DockingStyle.Left: return DockStyle.Left;
                case DockingStyle.Right: return DockStyle.Right;
                case DockingStyle.Fill: return DockStyle.Fill;
                default: return DockStyle.None;
            }
        }

        public void SaveLayoutToStream(Stream stream)
        {
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
            {
                writer.WriteStartElement("Panels");
                foreach (DockPanel panel in _panels)
                {
                    writer.WriteStartElement("Panel");
                    writer.WriteAttributeString("ID", panel.ID.ToString());
                    writer.WriteAttributeString("Dock", panel.DockedAs.ToString());
                    writer.WriteAttributeString("Width", panel.Width.ToString());
                    writer.WriteAttributeString("Height", panel.Height.ToString());
                    writer.WriteAttributeString("Visibility", panel.Visibility.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        public void RestoreLayoutFromStream(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlElement element in doc.SelectNodes("/Panels/Panel"))
            {
                foreach (DockPanel panel in _panels)
                {
                    if (panel.ID.ToString() != element.GetAttribute("ID"))
                        continue;
                    var dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), element.GetAttribute("Dock"));
                    panel.DockedAs = dock;
                    panel.Dock = ToDockStyle(dock);
                    panel.Width = int.Parse(element.GetAttribute("Width"));
                    panel.Height = int.Parse(element.GetAttribute("Height"));
                    panel.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), element.GetAttribute("Visibility"));
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DockPanel panel in _panels.ToArray())
                    panel.Dispose();
                _panels.Clear();
            }
            base.Dispose(disposing);
        }
    }

    public class DockingOptions
    {
        public bool ShowAutoHideButton { get; set; }
        public bool ShowCloseButton { get; set; } = true;
    }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; private set; }
    }
}
