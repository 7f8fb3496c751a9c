using System;
using System.Windows.Forms;
using DevExpress.XtraTabbedMdi;

namespace Perception.DXperience
{
    /// <summary>
    /// The bars, panes and tabs of one workbook: the menu bars, the docking panes, the sheet tabs and the status
    /// bar, on the managers the workbook hands in.
    /// </summary>
    public class DXperience : IDisposable
    {
        private int _updateCount;

        public DXperience(Form form)
        {
            Form = form;
            MenuBars = new MenuBars(this);
            DockingPanes = new DockingPanes(this);
            StatusBar = new StatusBar(this);
        }

        public Form Form { get; private set; }
        public BarManagerPlus BarManager { get; private set; }
        public DockManagerPlus DockManager { get; private set; }
        public MenuBars MenuBars { get; private set; }
        public DockingPanes DockingPanes { get; private set; }
        public TabbedMdi TabbedMdi { get; private set; }
        public StatusBar StatusBar { get; private set; }
        public bool IsUpdating { get { return _updateCount > 0; } }

        /// <summary>The bars and docking run without a licence of their own.</summary>
        public void InitLicense()
        {
        }

        public void SetDXperience(BarManagerPlus barManager, DockManagerPlus dockManager, XtraTabbedMdiManager tabManager)
        {
            BarManager = barManager;
            DockManager = dockManager;
            TabbedMdi = new TabbedMdi(tabManager);
        }

        /// <summary>Builds the menus and the status bar; a deserialized workbook gets them in OnDeserialization.</summary>
        public void Initialize(bool deserializing)
        {
            if (deserializing)
                return;
            MenuBars.SetupWorkbook();
            StatusBar.Init(false);
        }

        public void SetupWorkbook()
        {
            MenuBars.SetupWorkbook();
            StatusBar.Init(false);
        }

        public void Hook()
        {
        }

        public void Unhook()
        {
        }

        public void BeginUpdate()
        {
            _updateCount++;
            BarManager?.BeginUpdate();
        }

        public void EndUpdate()
        {
            if (_updateCount == 0)
                return;
            _updateCount--;
            BarManager?.EndUpdate();
        }

        public void Dispose()
        {
            DockingPanes.Clear();
            Form = null;
        }
    }
}
