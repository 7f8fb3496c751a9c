using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Perception.Cloud
{
    /// <summary>
    /// What the Cloud Upload Tool is asked to do: which dialogs to show, where to upload, the report id, its
    /// metadata and the files or folders to send. The program writes it to an XML file and passes the file's path
    /// to CloudUploadTool.exe; an offline package keeps it as CloudDataset.xml.
    /// </summary>
    public class ToolArguments
    {
        public bool ShowDataTypeDialog { get; set; }

        public bool ShowCustomDataDialog { get; set; }

        public bool ShowContactInfoDialog { get; set; }

        public bool PerceptionData { get; set; }

        public string UploadUrl { get; set; }

        public string ReportId { get; set; }

        public List<MetadataEntry> Metadata { get; set; } = new List<MetadataEntry>();

        /// <summary>
        /// Files and folders (folders with their sub-folders) the report starts with.
        /// </summary>
        public List<string> Files { get; set; } = new List<string>();

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(ToolArguments)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static ToolArguments Deserialize(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (ToolArguments)new XmlSerializer(typeof(ToolArguments)).Deserialize(reader);
            }
        }
    }
}
