/*
 * Saves and loads a map from axis names to AxisLimits as one XML file. The file sits in the
 * SharedLocation directory and is named after the current process. Reading never throws. A missing
 * directory, a missing file, unparsable XML or a wrong root element each give back an empty map.
 * Writing rebuilds the whole document from the map and returns false rather than throwing when the
 * map is empty or the save fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;


namespace PRIROLOR.Platform.Presentation.Contour
{
    internal static class ResentAxisDocument
    {
        static string DocumentRootName = "ResentAxis";

        static ResentAxisDocument()
        {
            // Runs once before any member is used and asks for the directory with creation
            // enabled; later lookups pass createIfNotExist false.
            SharedLocation.GetDirectory(createIfNotExist: true);
        }

        private static string ShortFileName
        {
            get
            {
                // Each process gets its own file, e.g. a process named Viewer uses
                // ResentAxis-Viewer.xml.
                string moduleName = Process.GetCurrentProcess().ProcessName;
                return "ResentAxis-" + moduleName + ".xml";
            }
        }

        public static bool GetFileName(out string fileName)
        {
            fileName = null;
            string directory = SharedLocation.GetDirectory(createIfNotExist: false);
            if (string.IsNullOrEmpty(directory))
            {
                return false;
            }
            fileName = Path.Combine(directory, ShortFileName);
            return !string.IsNullOrEmpty(fileName);
        }

        public static ConcurrentDictionary<string, AxisLimits> ReadAxisMap()
        {
            var map = new ConcurrentDictionary<string, AxisLimits>();
            string fileName;
            if (!GetFileName(out fileName))
            {
                return map;
            }
            if (!File.Exists(fileName))
            {
                return map;
            }
            XDocument doc;
            try
            {
                doc = XDocument.Load(fileName);
            }
            catch (Exception)
            {
                return map;
            }
            // The null-conditionals let a document with no root fall through to the empty map
            // instead of throwing.
            if (!DocumentRootName.Equals(doc.Root?.Name?.LocalName))
            {
                return map;
            }
            foreach (XElement axis in doc.Root.Elements("Axis"))
            {
                XAttribute axisName = axis.Attribute("name");
                if (!string.IsNullOrEmpty(axisName?.Value))
                {
                    // Takes the first child node's XML text, or null for an empty Axis element;
                    // this matches WriteMap adding the TryToXml element as the only child.
                    var value = AxisLimits.CreateFromXml(axis.FirstNode?.ToString());
                    // On duplicate names TryAdd keeps the first entry and ignores the rest.
                    map.TryAdd(axisName.Value, value);
                }
            }
            return map;
        }

        public static bool WriteMap(IDictionary<string, AxisLimits> map)
        {
            // Returns before touching the file, so an existing file is left as it was.
            if (map == null || !map.Any())
            {
                return false;
            }
            string fileName;
            if (!GetFileName(out fileName))
            {
                return false;
            }

            string moduleName = Process.GetCurrentProcess().ProcessName;
            // Written as version "0.1"; ReadAxisMap does not check this attribute.
            var version = new Version(0, 1);
            var doc = new XDocument(
                new XComment("Resent last used axis settings"),
                new XComment($"Last modified by {moduleName} {DateTime.Now}"),
                new XElement(DocumentRootName,
                    new XAttribute("version", version)
                    )
                );

            foreach (var pair in map)
            {
                var axis = new XElement("Axis");
                axis.Add(new XAttribute("name", pair.Key));
                XElement value;
                // When TryToXml fails, the Axis element is still written with just its name, and
                // reading it back passes null to CreateFromXml.
                if (pair.Value.TryToXml(out value))
                {
                    axis.Add(value);
                }
                doc.Root.Add(axis);
            }

            try
            {
                doc.Save(fileName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
