using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Perception.Core.Serialization;
using Perception.ILO.Engine;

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

        /// <summary>
        /// Writes the workbench to the file, with the regions asked for: the engine's acquisition setup, the program's
        /// settings and its report template info (no report templates are kept).
        /// </summary>
        public void SaveAs(string fileName, NssRegion regions)
        {
            Workbench.SaveInto(fileName, nss =>
            {
                if ((regions & NssRegion.AcquisitionSetup) != 0)
                {
                    var settings = new PersistStream();
                    ((IPersistStreamInit)EngineCommon.EngineHelper.Engine).Save(settings, false);
                    nss.Save(NssRegion.AcquisitionSetup, settings);
                }
                if ((regions & NssRegion.eNssRegionGlobalSettings) != 0)
                {
                    var globalSettings = new XElement("GlobalSettings");
                    foreach (SettingsPropertyValue value in Properties.Settings.Default.PropertyValues)
                    {
                        var list = value.PropertyValue as StringCollection;
                        globalSettings.Add(new XElement("Setting", new XAttribute("Name", value.Name), list == null ? value.PropertyValue : list.Cast<string>().Select(item => new XElement("Item", item))));
                    }
                    nss.Save(NssRegion.eNssRegionGlobalSettings, XmlStream(globalSettings));
                }
                if ((regions & NssRegion.eNssRegionReportTemplateInfo) != 0)
                    nss.Save(NssRegion.eNssRegionReportTemplateInfo, XmlStream(new XElement("ReportTemplateInfo")));
            });
        }

        private static Stream XmlStream(XElement element)
        {
            var stream = new MemoryStream();
            element.Save(stream);
            return stream;
        }
    }
}
