/*
 * Collects process-wide key/value metadata and mirrors each entry into the native diagnostics. On
 * request it writes an XML argument file to the temp folder and launches the upload tool found
 * beside the executable with that file's path. Metadata passed by the caller overrides stored
 * entries that have the same key.
 */
using Perception.Cloud;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Perception.Helpers
{
    class CloudHelper
    {
        /// <summary>
        /// Static store shared by every caller; the last value written for a key is kept for all
        /// later uploads.
        /// </summary>
        static Dictionary<string, string> m_MetaData = new Dictionary<string, string>();

        internal static void StartCloudUploadTool()
        {
            StartCloudUploadTool(m_MetaData);
        }

        internal static void AddMetaData(string key, string value)
        {
            // An existing key is overwritten, so repeated calls with "Version" keep only the
            // latest value.
            if (m_MetaData.ContainsKey(key))
            {
                m_MetaData[key] = value;
            }
            else
            {
                m_MetaData.Add(key, value);
            }

            percLib32.DiagnosticsAddMetaData(key, value);
        }

        internal static void StartCloudUploadTool(IReadOnlyDictionary<string, string> metaData)
        {
            // Assembly version from metadata; it fills both version segments of the upload path.
            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string versionText = string.Format("{0}", version);

            ToolArguments arguments = new ToolArguments();

            arguments.ShowDataTypeDialog = true;
            arguments.ShowContactInfoDialog = true;

            var appVersion = versionText;

            arguments.UploadUrl = "https://dumps.example/api/request/perceptiondump/" + versionText + "/" + appVersion + "/";
            // A fresh GUID per launch keeps each report distinct.
            arguments.ReportId = Guid.NewGuid().ToString();

            string executingLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string cloudUploadExe = Path.Combine(executingLocation, @"CloudUploadTool.exe");

            // Fixed name in the user's temp folder, rewritten on each launch.
            string tempFile = Path.Combine(Path.GetTempPath(), "cloudtoolarguments.xml");

            var metaDataEntries = new List<Perception.Cloud.MetadataEntry>();

            foreach (var pair in metaData)
            {
                metaDataEntries.Add(new MetadataEntry(pair.Key, pair.Value));
            }

            // Example: caller passes {OS: "x"} while the store holds {OS: "y", Version: "1"}; the
            // entries become OS=x, Version=1.
            foreach (var pair in m_MetaData)
            {
                if (!metaData.ContainsKey(pair.Key))
                {
                    metaDataEntries.Add(new MetadataEntry(pair.Key, pair.Value));
                }
            }

            arguments.Metadata.AddRange(metaDataEntries);

            File.WriteAllText(tempFile, arguments.Serialize());

            // Without the tool present, the argument file is still written but nothing starts and
            // no error is raised.
            if (File.Exists(cloudUploadExe))
            {
                Process.Start(cloudUploadExe, tempFile);
            }
        }
    }
}
