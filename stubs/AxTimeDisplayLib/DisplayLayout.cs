// Stand-in for the layout the ActiveX time display keeps (TimeView DLayout, the display's CtlLayout): its pages,
// each with its panes, the active page, the review and live modes, the cursors and the page and pane properties,
// as the program sets them. It starts with one page; nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using TimeView;

namespace AxTimeDisplayLib
{
    public class DisplayLayout : DLayout
    {
        private readonly PageList _pages = new PageList();

        public DisplayLayout()
        {
            _pages.AddPage();
        }

        public ReviewModeType ReviewMode { get; set; }
        public int SweepID { get { return 0; } }
        public DPages Pages { get { return _pages; } }

        public DPage ActivePage
        {
            get { return _pages[_pages.ActivePageIndex]; }
            set { value?.Activate(); }
        }

        public DLayoutProp LayoutProp { get; } = new Properties();
        public LiveDisplayMode LiveDisplayMode { get; set; }
        public LiveTriggerModeType LiveTriggerMode { get; set; }
        public CDCursors Cursors { get; } = new CursorList();
        public bool FetchDataSynchronous { get; set; }
        public ActiveTraceIndicationMode ActiveTraceIndication { get; set; }

        public void InitLayout()
        {
        }

        private class PageList : DPages
        {
            private readonly List<DPage> _list = new List<DPage>();

            public int Count { get { return _list.Count; } }
            public int ActivePageIndex { get; set; }
            public DPage this[int index] { get { return index >= 1 && index <= _list.Count ? _list[index - 1] : null; } }
            public DPage this[string name] { get { return _list.Find(p => p.Name == name); } }

            public int Index(DPage page)
            {
                return _list.IndexOf(page) + 1;
            }

            public DPage AddPage()
            {
                var page = new Page(this);
                _list.Add(page);
                if (ActivePageIndex == 0)
                    ActivePageIndex = 1;
                return page;
            }

            internal void Remove(DPage page)
            {
                _list.Remove(page);
                ActivePageIndex = System.Math.Min(ActivePageIndex, _list.Count);
            }

            public IEnumerator GetEnumerator()
            {
                return _list.GetEnumerator();
            }
        }

        private class Page : DPage
        {
            private readonly PageList _pages;

            public Page(PageList pages)
            {
                _pages = pages;
            }

            public string Name { get; set; }
            public DPanes Panes { get; } = new PaneList();
            public DPageProp PageProp { get; } = new PageProperties();

            public void Activate()
            {
                _pages.ActivePageIndex = _pages.Index(this);
            }

            public void Delete()
            {
                _pages.Remove(this);
            }
        }

        private class PaneList : DPanes
        {
            private readonly List<DPane> _list = new List<DPane>();

            public int Count { get { return _list.Count; } }
            public DPane ActivePane { get { return this[ActivePaneIndex]; } }
            public int ActivePaneIndex { get; set; }
            public DPane this[int index] { get { return index >= 1 && index <= _list.Count ? _list[index - 1] : null; } }

            public DPane AddPane()
            {
                var pane = new DPane();
                _list.Add(pane);
                return pane;
            }

            public IEnumerator GetEnumerator()
            {
                return _list.GetEnumerator();
            }
        }

        private class Properties : DLayoutProp
        {
            public DPageProp PageProp { get; } = new PageProperties();
            public DPaneProp PaneProp { get; } = new DPane().PaneProp;
        }

        private class PageProperties : DPageProp
        {
            public uint BackgroundColor { get; set; }
            public uint ForegroundColor { get; set; }
            public string FaceName { get { return "Arial"; } }
            public float FontSize { get { return 8; } }
            public XAnnoModeType XAnnoMode { get { return default(XAnnoModeType); } }
            public double YAnnoWidth { get; set; }
            public YAnnoCursorModeType YAnnoCursorMode { get; set; }
            public uint PaneSeparatorColor { get; set; }
            public bool EventShow { get; set; }
        }

        /// <summary>The two time cursors; the first is the one the user moves.</summary>
        private class CursorList : CDCursors
        {
            private readonly Cursor[] _cursors = { new Cursor(), new Cursor() };

            public bool Visible { get; set; } = true;
            public int ActiveIndex { get { return 1; } }
            public CDCursor ActiveItem { get { return this[ActiveIndex]; } }
            public CDCursor this[int index] { get { return index >= 1 && index <= _cursors.Length ? _cursors[index - 1] : null; } }
            public event CDCursorsTimeChangedHandler TimeChanged { add { } remove { } }
            public event CDCursorsActiveChangedHandler ActiveChanged { add { } remove { } }
        }

        private class Cursor : CDCursor
        {
            public double time { get { return 0; } }
        }
    }
}
