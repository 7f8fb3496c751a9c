using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Perception.Core.Diagnostics;

namespace Perception.Common.Office_Controllers
{
    /// <summary>
    /// Drives the desktop spreadsheet program through its automation interface (late bound, by
    /// ProgID). Where the program is not installed, starting it gives null and nothing else happens.
    /// </summary>
    public class ExcelController
    {
        private const string ProgId = "Excel.Application";
        private object _application;

        /// <summary>
        /// Attaches to a running instance, or starts a new one when newInstance is set or none runs,
        /// and shows it to the user. Null when the program cannot be reached.
        /// </summary>
        public object StartExcel(bool newInstance)
        {
            try
            {
                if (!newInstance)
                {
                    try { _application = Marshal.GetActiveObject(ProgId); }
                    catch (Exception) { _application = null; }
                }
                if (_application == null)
                {
                    Type type = Type.GetTypeFromProgID(ProgId, false);
                    if (type == null)
                        return null;
                    _application = Activator.CreateInstance(type);
                }
                SetProperty(_application, "Visible", true);
                SetProperty(_application, "UserControl", true);
                return _application;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.LogWarning("The spreadsheet program could not be started: " + ex.Message);
                _application = null;
                return null;
            }
        }

        /// <summary>Opens the XML file as a workbook; null when that fails.</summary>
        public object OpenXMLFile(string fileName)
        {
            if (_application == null)
                return null;
            try
            {
                object workbooks = GetProperty(_application, "Workbooks");
                return Invoke(workbooks, "OpenXML", fileName);
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                return null;
            }
        }

        /// <summary>Lets go of the program, which stays open for the user.</summary>
        public void StopExcel()
        {
            if (_application != null && Marshal.IsComObject(_application))
                Marshal.ReleaseComObject(_application);
            _application = null;
        }

        /// <summary>Refreshes every data connection of the workbook; false without one or on failure.</summary>
        public static bool RefreshAllData(object workBook)
        {
            if (workBook == null)
                return false;
            try
            {
                Invoke(workBook, "RefreshAll");
                return true;
            }
            catch (Exception ex)
            {
                DiagnosticsLogger.ReportException(ex);
                return false;
            }
        }

        private static object GetProperty(object target, string name)
        {
            return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, null);
        }

        private static void SetProperty(object target, string name, object value)
        {
            target.GetType().InvokeMember(name, BindingFlags.SetProperty, null, target, new[] { value });
        }

        private static object Invoke(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, target, args);
        }
    }
}
