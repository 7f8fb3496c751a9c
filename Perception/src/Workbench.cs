using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using Perception.Common;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.NSS;
using Perception.Win32;

namespace Perception
{
    /// <summary>
    /// The program's workbench: its workbooks (the first is the primary one, the main window), the workbench
    /// file it was opened from (.pVWB, or .cVWB compressed) and the data kept in such files. The layout of every
    /// workbook is stored in the file's "Workbench" region through the workbook's ISerializable.
    /// </summary>
    internal class Workbench : IWorkbench, IEnumerable<Workbook>, IDisposable
    {
        internal const string WorkbenchRegion = "Workbench";
        private const string FileFilter = "Workbench (*.pVWB;*.cVWB)|*.pVWB;*.cVWB";

        private readonly List<Workbook> m_Workbooks = new List<Workbook>();
        private readonly VWBReverter m_Reverter = new VWBReverter();
        private readonly VWBRecoverer m_Recoverer = new VWBRecoverer();
        private IWorkbook m_ActiveWorkbook;

        /// <summary>Raised when the workbench drops its sheets (before a new or opened workbench).</summary>
        public event EventHandler Cleared;

        public IWorkbook PrimaryWorkbook
        {
            get { return m_Workbooks.Count > 0 ? m_Workbooks[0] : null; }
        }

        public IWorkbook ActiveWorkbook
        {
            get { return m_ActiveWorkbook ?? PrimaryWorkbook; }
            set { m_ActiveWorkbook = value; }
        }

        /// <summary>The workbench file shown; empty for a new workbench.</summary>
        public string CurrentVwb { get; set; } = string.Empty;

        /// <summary>The file the last backup (for Revert) was made of.</summary>
        public string BackUpVWB { get; set; } = string.Empty;

        public VWBRecoverer Recoverer
        {
            get { return m_Recoverer; }
        }

        /// <summary>The workbench the program starts with (quick start).</summary>
        public string DefaultVwb
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ProductName);
                return Path.Combine(folder, "Default.pVWB");
            }
        }

        public int Count
        {
            get { return m_Workbooks.Count; }
        }

        public bool Contains(Workbook workbook)
        {
            return m_Workbooks.Contains(workbook);
        }

        public void Remove(Workbook workbook)
        {
            m_Workbooks.Remove(workbook);
            if (m_ActiveWorkbook == workbook)
                m_ActiveWorkbook = null;
        }

        public IEnumerator<Workbook> GetEnumerator()
        {
            return new List<Workbook>(m_Workbooks).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Whether the file is a workbench file (by its extension).</summary>
        public static bool IsWorkbench(string fileName)
        {
            string ext = Path.GetExtension(fileName ?? string.Empty);
            return string.Equals(ext, ".pVWB", StringComparison.OrdinalIgnoreCase)
                || string.Equals(ext, ".cVWB", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Ends the deferred updates begun for opening a workbench, and titles the main window.</summary>
        public static void FinalizeOpenWorkbook(string fileName)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                UpdatePerformanceManager.FireEndDeferUpdatesEvent(UpdatePerformanceManager.CurrentAction);
            Form primary = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Form;
            if (primary != null)
                Misc.SetWorkbookTitle(primary);
        }

        /// <summary>Makes the primary workbook of a new workbench.</summary>
        public Workbook CreatePrimaryWorkbook()
        {
            var workbook = new Workbook();
            workbook.Initialize(GlobalManager.Instance);
            // A workbook read from a file is maximized unless saved otherwise; a new main window starts so too.
            workbook.StartPosition = FormStartPosition.Manual;
            workbook.Bounds = Screen.PrimaryScreen.WorkingArea;
            workbook.WindowState = FormWindowState.Maximized;
            m_Workbooks.Insert(0, workbook);
            return workbook;
        }

        /// <summary>Makes and shows a further workbook.</summary>
        public IWorkbook NewWorkbook()
        {
            var workbook = new Workbook();
            workbook.Initialize(GlobalManager.Instance);
            m_Workbooks.Add(workbook);
            workbook.Show();
            return workbook;
        }

        public string CreateUniqueName(string prefix)
        {
            for (int i = 1; ; i++)
            {
                string name = prefix + i;
                if (!m_Workbooks.Exists(w => w.UserName == name))
                    return name;
            }
        }

        /// <summary>Shows the sheet in a window of the workbook.</summary>
        public bool AddSheetToParent(Workbook workbook, ISheet sheet)
        {
            if (workbook == null || !(sheet is UserControl))
                return false;
            // A sheet that ends in Initialize (e.g. its licence refused) gets no window: the workbook and the
            // sheet manager let it go.
            if (sheet.Initialize(GlobalManager.Instance) == InitializeState.Terminate)
            {
                SheetManager.Instance.Remove(sheet);
                return false;
            }
            var form = new MdiForm();
            form.InitializeForm(sheet);
            form.MdiParent = workbook;
            form.Show();
            SheetManager.Instance.Add(sheet);
            return true;
        }

        /// <summary>Shows a new sheet of the class in the workbook of the given sheet (the main window if none).</summary>
        public ISheet NewSheet(ISheet besideSheet, Type sheetType)
        {
            if (sheetType == null)
                return null;
            var workbook = (besideSheet as Control)?.FindForm()?.MdiParent as Workbook ?? PrimaryWorkbook as Workbook;
            var sheet = (ISheet)Activator.CreateInstance(sheetType);
            SheetManager.Instance.Add(sheet);
            AddSheetToParent(workbook, sheet);
            return sheet;
        }

        /// <summary>Moves the sheet's window into another workbook.</summary>
        public void MoveSheetToParent(IWorkbook workbook, ISheet sheet)
        {
            var control = sheet as UserControl;
            Form target = workbook as Form;
            if (control == null || target == null || control.ParentForm == null)
                return;
            control.ParentForm.MdiParent = target;
        }

        public void ToggleTabVisibility(ISheet sheet, bool visible)
        {
            foreach (Workbook workbook in m_Workbooks)
            {
                if (workbook.DXperience != null && workbook.DXperience.TabbedMdi != null && workbook.DXperience.TabbedMdi.FindTab(sheet) != null)
                    workbook.DXperience.TabbedMdi.SetTabVisible(sheet, visible);
            }
        }

        /// <summary>Shows a copy of the sheet (made through its serialization) in the workbook.</summary>
        public void DuplicateSheet(ISheet sheet, IWorkbook workbook)
        {
            var formatter = new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() };
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, sheet);
                stream.Position = 0;
                var copy = (ISheet)formatter.Deserialize(stream);
                copy.UserName = SheetCopyName(sheet.UserName);
                AddSheetToParent(workbook as Workbook, copy);
            }
        }

        private static string SheetCopyName(string name)
        {
            for (int i = 2; ; i++)
            {
                string candidate = name + " (" + i + ")";
                if (SheetManager.Instance.GetAllOfType<ISheet>().TrueForAll(s => s.UserName != candidate))
                    return candidate;
            }
        }

        /// <summary>Closes every window of the workbench's sheets and the further workbooks.</summary>
        public void Clear()
        {
            foreach (Workbook workbook in this)
            {
                foreach (Form child in workbook.MdiChildren)
                {
                    var mdi = child as MdiForm;
                    if (mdi != null)
                        mdi.Close(false);
                    else
                        child.Close();
                }
                if (workbook != PrimaryWorkbook)
                {
                    Remove(workbook);
                    workbook.Close(false);
                }
            }
            SheetManager.Instance.Clear();
            Cleared?.Invoke(this, EventArgs.Empty);
        }

        #region Files

        /// <summary>Asks for a workbench file and opens it.</summary>
        public void Open(IWin32Window owner)
        {
            using (var dialog = new OpenFileDialog { Filter = FileFilter })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return;
                Open(dialog.FileName);
            }
        }

        /// <summary>Opens a workbench file; the file becomes the current one and the backup for Revert.</summary>
        public void Open(string fileName)
        {
            UpdatePerformanceManager.FireBeginDeferUpdatesEvent(UpdatePerformanceManager.Action.Revert);
            try
            {
                Vwb.Instance.Open(fileName, NssRegion.eAllExceptData, false, true);
                CurrentVwb = fileName;
                BackUpVWB = fileName;
                m_Reverter.MakeBackup(fileName);
            }
            finally
            {
                FinalizeOpenWorkbook(fileName);
            }
        }

        public void Save(IWin32Window owner)
        {
            if (string.IsNullOrEmpty(CurrentVwb))
            {
                SaveAs(owner);
                return;
            }
            Vwb.Instance.SaveAs(CurrentVwb, NssRegion.eAllExceptData);
            m_Reverter.MakeBackup(CurrentVwb);
        }

        public void SaveAs(IWin32Window owner)
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = Nss.UseStreamCompressionAsDefault ? ".cVWB" : ".pVWB" })
            {
                if (dialog.ShowDialog(owner) != DialogResult.OK)
                    return;
                Vwb.Instance.SaveAs(dialog.FileName, NssRegion.eAllExceptData);
                CurrentVwb = dialog.FileName;
                m_Reverter.MakeBackup(CurrentVwb);
                Misc.SetWorkbookTitle(PrimaryWorkbook as Form);
            }
        }

        /// <summary>Goes back to the workbench as last opened or saved.</summary>
        public void Revert(IWin32Window owner)
        {
            m_Reverter.RevertBackUp(this);
        }

        public void SaveAsDefault()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DefaultVwb));
            Vwb.Instance.SaveAs(DefaultVwb, NssRegion.eAllExceptData);
        }

        /// <summary>Writes the workbench into the file; the current file stays what it was.</summary>
        public void SaveInto(string fileName)
        {
            SaveInto(fileName, nss => { });
        }

        /// <summary>Writes the workbench into the file, and what saveRegions adds to it in the same write.</summary>
        internal void SaveInto(string fileName, Action<Nss> saveRegions)
        {
            if (File.Exists(fileName))
                File.Delete(fileName);
            using (Nss nss = Nss.CreateNssFile(fileName))
            {
                if (nss == null)
                    throw new IOException(string.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, fileName));
                SaveLayout(nss);
                saveRegions(nss);
            }
        }

        /// <summary>Writes the workbench into the storages of a recording (experiment).</summary>
        public void SaveInto(RecordingInterface.IRecording recording, INSSStorage root, INSSStorage system)
        {
            using (Nss nss = Nss.CreateFrom(recording, root, system))
            {
                if (nss != null)
                    SaveLayout(nss);
            }
        }

        private void SaveLayout(Nss nss)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() }.Serialize(stream, GetLayout());
                nss.Save(WorkbenchRegion, stream);
            }
        }

        /// <summary>Reads the workbooks' layout from the file and rebuilds the workbooks from it.</summary>
        internal void LoadLayout(string fileName)
        {
            List<List<KeyValuePair<string, object>>> layout;
            using (Nss nss = Nss.OpenNssFile(fileName))
            {
                Stream stream;
                if (nss == null || !nss.Open(WorkbenchRegion, out stream))
                    throw new InvalidDataException(string.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, fileName));
                using (stream)
                    layout = (List<List<KeyValuePair<string, object>>>)new BinaryFormatter { SurrogateSelector = new SerializableSurrogateSelector() }.Deserialize(stream);
            }
            SetLayout(layout);
        }

        /// <summary>Each workbook's serialized values, the primary one first.</summary>
        internal List<List<KeyValuePair<string, object>>> GetLayout()
        {
            var layout = new List<List<KeyValuePair<string, object>>>();
            foreach (Workbook workbook in m_Workbooks)
            {
                var info = new SerializationInfo(typeof(Workbook), new FormatterConverter());
                workbook.GetObjectData(info, new StreamingContext(StreamingContextStates.File));
                var values = new List<KeyValuePair<string, object>>();
                foreach (SerializationEntry entry in info)
                    values.Add(new KeyValuePair<string, object>(entry.Name, entry.Value));
                layout.Add(values);
            }
            return layout;
        }

        /// <summary>Replaces the workbooks by ones made from the serialized values; the primary one keeps its window.</summary>
        internal void SetLayout(List<List<KeyValuePair<string, object>>> layout)
        {
            Clear();
            Workbook primary = PrimaryWorkbook as Workbook;
            m_Workbooks.Clear();
            ConstructorInfo constructor = typeof(Workbook).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(SerializationInfo), typeof(StreamingContext) }, null);
            foreach (List<KeyValuePair<string, object>> values in layout)
            {
                var info = new SerializationInfo(typeof(Workbook), new FormatterConverter());
                foreach (KeyValuePair<string, object> value in values)
                    info.AddValue(value.Key, value.Value);
                Workbook workbook = m_Workbooks.Count == 0 ? primary : null;
                if (workbook != null)
                    workbook.SetObjectData(info);
                else
                    workbook = (Workbook)constructor.Invoke(new object[] { info, new StreamingContext(StreamingContextStates.File) });
                m_Workbooks.Add(workbook);
                workbook.OnDeserialization(this);
            }
            if (m_Workbooks.Count == 0 && primary != null)
                m_Workbooks.Add(primary);
        }

        /// <summary>Gives every stream of the data type stored in the file.</summary>
        public bool LoadData(string fileName, string dataType, out List<Stream> streams)
        {
            streams = new List<Stream>();
            using (Nss nss = Nss.OpenNssFile(fileName))
                return nss != null && nss.Open(dataType, out streams);
        }

        /// <summary>Stores the whole stream under the data type and name.</summary>
        public bool SaveData(string fileName, string dataType, string name, Stream stream)
        {
            using (Nss nss = Nss.CreateNssFile(fileName))
                return nss != null && nss.SaveEx(dataType, name, stream);
        }

        #endregion

        public void Dispose()
        {
            m_Workbooks.Clear();
        }
    }
}
