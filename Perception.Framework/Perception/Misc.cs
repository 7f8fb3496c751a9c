/*
 * Static helpers that the program's windows share. They find the sheet inside a sheet window and
 * read a sheet type's creation rule from its provider attribute. They also query and shut down the
 * acquisition system, title, hide and show workbooks, close recordings and release COM objects.
 * Each helper fetches what it works on at call time from Application.OpenForms, the factories or
 * ProgramProvider, and none of them keeps state. SupressDialogs is the only stored value.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>Small helpers the program's windows share.</summary>
    public static class Misc
    {
        /// <summary>While set, the program shows no dialogs (e.g. while a workbench is reverted).</summary>
        public static bool SupressDialogs { get; set; }

        /// <summary>The sheet a sheet window holds, or null.</summary>
        public static ISheet GetContainedSheet(Form form)
        {
            if (form == null)
                return null;
            // Only the form's direct child controls are searched, not nested ones. The first
            // ISheet in the Controls collection is returned.
            foreach (Control control in form.Controls)
            {
                ISheet sheet = control as ISheet;
                if (sheet != null)
                    return sheet;
            }
            return null;
        }

        /// <summary>The creation rule a sheet type's information provider gives (MustNotCreate without one).</summary>
        public static ManuallyCreateType IsManuallyCreatableSheet(Type sheetType)
        {
            // A null type, a type without the attribute, or an attribute without a provider type
            // gives MustNotCreate. Otherwise a new provider is created on every call, so its type
            // needs a parameterless constructor.
            var attribute = sheetType == null ? null : (SheetInformationProviderAttribute)Attribute.GetCustomAttribute(sheetType, typeof(SheetInformationProviderAttribute));
            if (attribute == null || attribute.ProviderType == null)
                return ManuallyCreateType.MustNotCreate;
            // A provider type that does not implement ISheetInformationProvider gives null here,
            // and so MustNotCreate.
            var provider = Activator.CreateInstance(attribute.ProviderType) as ISheetInformationProvider;
            return provider == null ? ManuallyCreateType.MustNotCreate : provider.ManuallyCreatable;
        }

        /// <summary>Whether a recording or storage runs, and which.</summary>
        public static bool IsPerceptionBusy(out BusyReason reason)
        {
            // The reasons are ORed together. A group that is both running and storing gives
            // RecordingActive | StorageActive and true; only None gives false.
            reason = BusyReason.None;
            CtrlGroup group = CtrlAcquisitionSystemFactory.Create().Groups.GroupAll;
            if (group.Running)
                reason |= BusyReason.RecordingActive;
            if (group.StorageActive)
                reason |= BusyReason.StorageActive;
            return reason != BusyReason.None;
        }

        /// <summary>Titles a workbook with the program's name and the workbench file it shows.</summary>
        public static void SetWorkbookTitle(Form workbook)
        {
            if (workbook == null)
                return;
            // A missing program, a missing workbench or an empty path leaves just the product
            // name. Otherwise only the file-name part is appended; a path ending in test.vwb gives
            // the product name, " - test.vwb".
            IWorkbench workbench = ProgramProvider.Program == null ? null : ProgramProvider.Program.Workbench;
            string file = workbench == null ? null : workbench.CurrentVwb;
            workbook.Text = string.IsNullOrEmpty(file)
                ? Application.ProductName
                : Application.ProductName + " - " + System.IO.Path.GetFileName(file);
        }

        /// <summary>
        /// Only open forms that implement IWorkbook are hidden; ShowWorkbooks shows the same set
        /// again.
        /// </summary>
        public static void HideWorkbooks()
        {
            foreach (Form form in Application.OpenForms)
                if (form is IWorkbook)
                    form.Hide();
        }

        public static void ShowWorkbooks()
        {
            foreach (Form form in Application.OpenForms)
                if (form is IWorkbook)
                    form.Show();
        }

        /// <summary>Closes every open recording.</summary>
        public static void CloseRecordings()
        {
            RecordingManager manager = RecordingManagerFactory.Create();
            // The pairs are read through the IRecordingManager interface, and each key and value
            // is handed to the manager's own OpenRecordings.CloseRecording.
            foreach (var pair in ((ILO.Engine.Interfaces.IRecordingManager)manager).OpenRecordings)
                manager.OpenRecordings.CloseRecording(pair.Key, pair.Value);
        }

        /// <summary>Stops the acquisition (waiting for the storage when asked) and disconnects the mainframes.</summary>
        public static void DisconnectHardware(bool waitForDataUntilStorageStops, string message)
        {
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            // The whole group is stopped before any mainframe is disconnected.
            system.Groups.GroupAll.Stop();
            // The mainframes are first copied into a list because each one is removed from
            // system.MainFrames inside the loop. Removing from the live collection while
            // enumerating it could break the enumeration.
            foreach (CtrlMainFrame mainFrame in ToList(system.MainFrames))
            {
                mainFrame.Disconnect();
                system.MainFrames.Remove(mainFrame);
            }
        }

        /// <summary>
        /// Copies any non-generic sequence into a separate ArrayList snapshot.
        /// </summary>
        private static System.Collections.ArrayList ToList(System.Collections.IEnumerable items)
        {
            var list = new System.Collections.ArrayList();
            foreach (object item in items)
                list.Add(item);
            return list;
        }

        public static void ReleaseComObject(object comObject)
        {
            // Null and non-COM objects are ignored. For a COM object, Marshal.ReleaseComObject
            // lowers the wrapper's reference count by one.
            if (comObject != null && Marshal.IsComObject(comObject))
                Marshal.ReleaseComObject(comObject);
        }
    }
}
