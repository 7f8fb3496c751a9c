// Stand-in for DevExpress.XtraBars.BarManager (DevExpress.XtraBars library): owns the bars and items of a form.
// When initialised with a form, each bar is shown on a tool strip of that form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraBars.Docking;

namespace DevExpress.XtraBars
{
    public class BarManager : Component, ISupportInitialize
    {
        private readonly BarCollection _bars;
        private readonly BarItems _items;
        private readonly List<BarDockControl> _dockControls = new List<BarDockControl>();
        private int _initCount;
        private int _updateCount;

        public BarManager()
        {
            _bars = new BarCollection(this);
            _items = new BarItems(this);
        }

        public BarManager(IContainer container) : this()
        {
            if (container != null)
                container.Add(this);
        }

        public BarCollection Bars { get { return _bars; } }
        public BarItems Items { get { return _items; } }
        public List<BarDockControl> DockControls { get { return _dockControls; } }
        public BarAndDockingController Controller { get; set; }
        public DockManager DockManager { get; set; }
        public Control Form { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public bool ShowFullMenus { get; set; }
        public bool ShowFullMenusAfterDelay { get; set; }
        public bool UseF10KeyForMenu { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public object Images { get; set; }
        public bool IsUpdateLocked { get { return _updateCount > 0; } }

        public event ItemClickEventHandler ItemClick;

        internal void RaiseItemClick(BarItem item)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(item, null));
        }

        public int GetNewItemId()
        {
            return MaxItemId++;
        }

        internal void OnItemAdded(BarItem item)
        {
            item.Manager = this;
            if (item.Id == 0)
                item.Id = GetNewItemId();
        }

        public void BeginInit()
        {
            _initCount++;
        }

        public void EndInit()
        {
            if (--_initCount <= 0)
            {
                _initCount = 0;
                AttachBars();
            }
        }

        public void BeginUpdate()
        {
            _updateCount++;
        }

        public void EndUpdate()
        {
            if (_updateCount > 0)
                _updateCount--;
        }

        internal void AttachBars()
        {
            if (_initCount > 0 || Form == null)
                return;
            foreach (Bar bar in _bars)
                bar.Attach(this);
        }

        /// <summary>Writes the bars (name, dock side and place, visibility) as XML.</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
            {
                writer.WriteStartElement("Bars");
                foreach (Bar bar in _bars)
                {
                    writer.WriteStartElement("Bar");
                    writer.WriteAttributeString("Name", bar.BarName ?? string.Empty);
                    writer.WriteAttributeString("DockStyle", bar.DockStyle.ToString());
                    writer.WriteAttributeString("DockRow", bar.DockRow.ToString());
                    writer.WriteAttributeString("DockCol", bar.DockCol.ToString());
                    writer.WriteAttributeString("Visible", bar.Visible.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>Reads a layout written by SaveLayoutToStream back onto the bars of the same names.</summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlElement element in doc.SelectNodes("/Bars/Bar"))
            {
                foreach (Bar bar in _bars)
                {
                    if (bar.BarName != element.GetAttribute("Name"))
                        continue;
                    bar.DockStyle = (BarDockStyle)Enum.Parse(typeof(BarDockStyle), element.GetAttribute("DockStyle"));
                    bar.DockRow = int.Parse(element.GetAttribute("DockRow"));
                    bar.DockCol = int.Parse(element.GetAttribute("DockCol"));
                    bar.Visible = bool.Parse(element.GetAttribute("Visible"));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Bar bar in _bars)
                    bar.Dispose();
                foreach (BarItem item in new List<BarItem>(_items))
                    item.Dispose();
                _items.Clear();
            }
            base.Dispose(disposing);
        }
    }

    public class BarItems : System.Collections.ObjectModel.Collection<BarItem>
    {
        private readonly BarManager _manager;

        internal BarItems(BarManager manager)
        {
            _manager = manager;
        }

        public void AddRange(BarItem[] items)
        {
            foreach (BarItem item in items)
                Add(item);
        }

        protected override void InsertItem(int index, BarItem item)
        {
            base.InsertItem(index, item);
            _manager.OnItemAdded(item);
        }
    }

    public class BarCollection : System.Collections.ObjectModel.Collection<Bar>
    {
        private readonly BarManager _manager;

        internal BarCollection(BarManager manager)
        {
            _manager = manager;
        }

        public void AddRange(Bar[] bars)
        {
            foreach (Bar bar in bars)
                Add(bar);
        }

        public Bar this[string name]
        {
            get
            {
                foreach (Bar bar in this)
                    if (bar.BarName == name)
                        return bar;
                return null;
            }
        }

        protected override void InsertItem(int index, Bar item)
        {
            base.InsertItem(index, item);
            item.Manager = _manager;
            _manager.AttachBars();
        }
    }
}
