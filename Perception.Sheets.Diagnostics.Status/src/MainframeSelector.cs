using System.Collections.ObjectModel;
using System.Linq;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>The side bar's list of mainframes (those with hardware pool entries), each with its status.</summary>
    public class MainframeSelector : StatusSelector, IMainframeUpdateCallback
    {
        public MainframeSelector(SideBar sideBar) : base(sideBar)
        {
        }

        /// <summary>Lists the mainframes of the side bar's hardware manager.</summary>
        internal void SetMainFrames()
        {
            HardwareManager manager = SideBar.HardwareManager;
            if (manager != null)
                manager.UpdateMainframes(this);
        }

        void IMainframeUpdateCallback.UpdateMainframes(ReadOnlyCollection<MainframeItem> mainframes)
        {
            SetItems(mainframes.Select(m => new Entry(m.PhysicalName, () => m.DiagnosticStatus)).ToArray());
        }

        protected override void OnItemSelected(string name)
        {
            SideBar.MainframeSelected(name);
        }
    }
}
