using System.IO;

namespace Perception
{
    /// <summary>
    /// The workbench file operations of the running program: a new (empty) workbench, opening a workbench file
    /// and saving the workbench as a file, on the program's workbench.
    /// </summary>
    internal class Vwb
    {
        private static readonly Vwb s_instance = new Vwb();

        public static Vwb Instance
        {
            get { return s_instance; }
        }

        private static Workbench Workbench
        {
            get { return GlobalManager.Instance.InternalWorkbench; }
        }

        /// <summary>Drops every sheet; the workbench has no file.</summary>
        public void New()
        {
            Workbench.Clear();
            Workbench.CurrentVwb = string.Empty;
        }

        /// <summary>Rebuilds the workbooks from the workbench file.</summary>
        public void Open(string fileName, NssRegion regions, bool readOnly, bool supressDialogs)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException(string.Format(Properties.Resources.IDS_MSG_FILENOTFOUND, fileName), fileName);
            Workbench.LoadLayout(fileName);
        }

        /// <summary>Writes the workbench to the file.</summary>
        public void SaveAs(string fileName, NssRegion regions)
        {
            Workbench.SaveInto(fileName);
        }
    }
}
