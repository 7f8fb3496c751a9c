using System.Collections.ObjectModel;
using System.Linq;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>The side bar's list of the recorders of the chosen mainframe, each with its status.</summary>
    public class RecorderSelector : StatusSelector, IRecordersUpdateCallback
    {
        private string m_MainframeName = string.Empty;

        public RecorderSelector(SideBar sideBar) : base(sideBar)
        {
        }

        /// <summary>Lists the recorders of the mainframe (none for an empty name).</summary>
        internal void SetMainframe(string mainframeName)
        {
            m_MainframeName = mainframeName ?? string.Empty;
            HardwareManager manager = SideBar.HardwareManager;
            if (manager == null || m_MainframeName.Length == 0)
            {
                SetItems(new Entry[0]);
                return;
            }
            manager.SelectRecorders(m_MainframeName, this);
        }

        void IRecordersUpdateCallback.UpdateRecorders(string mainframeName, ReadOnlyCollection<RecorderItem> recorders)
        {
            m_MainframeName = mainframeName;
            SetItems(recorders.Select(r => new Entry(r.PhysicalName, () => r.DiagnosticStatus)).ToArray());
        }

        protected override void OnItemSelected(string name)
        {
            SideBar.RecorderSelected(m_MainframeName, name);
        }
    }
}
