/*
 * Reads and writes the XML files behind the colour schemes. Scheme definitions come from a file
 * beside the assembly and are turned into CompositeGraphColors through XmlColor. The last-used
 * scheme per group lives in a file in the SharedLocation directory; it is read whole as a
 * dictionary and updated one group at a time. Every read goes through Load, which turns a missing
 * file, malformed XML or an IO error into null, so callers fall back to null or an empty result.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// The colour configuration: the colour schemes in "ContourColors.xml" beside the assembly
    /// (CompositeGraphColors elements, each with a name and a GraphColors element), and the
    /// scheme last used per group in "LastUsedColors.xml" in the shared Contour folder.
    /// </summary>
    internal static class ConfigDocument
    {
        private const string ColorsFileName = "ContourColors.xml";
        private const string LastUsedFileName = "LastUsedColors.xml";

        private static string ColorsPath
        {
            // The directory comes from the assembly's load location.
            get { return Path.Combine(Path.GetDirectoryName(typeof(ConfigDocument).Assembly.Location), ColorsFileName); }
        }

        /// <summary>
        /// The configured schemes; null when the file is missing or cannot be read.
        /// </summary>
        public static IEnumerable<CompositeGraphColors> CompositeGraphColors
        {
            get
            {
                var document = Load(ColorsPath);
                if (document == null)
                    return null;

                var schemes = new List<CompositeGraphColors>();
                // GetElementsByTagName matches at any depth. An element is skipped when its name
                // is empty or its first GraphColors child cannot be turned into colours.
                foreach (XmlElement element in document.GetElementsByTagName("CompositeGraphColors").OfType<XmlElement>())
                {
                    string name = element.GetAttribute("name");
                    var colors = XmlColor.GraphColorsFromXmlElement(element.ChildNodes.OfType<XmlElement>().FirstOrDefault(x => x.Name == "GraphColors"));
                    if (!string.IsNullOrEmpty(name) && colors != null)
                        schemes.Add(new CompositeGraphColors(name, colors));
                }
                // An existing file with no usable elements gives an empty list, unlike the null
                // for a missing or unreadable file.
                return schemes;
            }
        }

        /// <summary>
        /// Group to scheme name; empty when nothing was stored yet.
        /// </summary>
        public static IDictionary<string, string> ReadLastUsedColors()
        {
            var lastUsed = new Dictionary<string, string>();
            // No directory gives an empty result; the read passes false here and the write passes
            // true.
            string directory = SharedLocation.GetDirectory(false);
            if (string.IsNullOrEmpty(directory))
                return lastUsed;

            var document = Load(Path.Combine(directory, LastUsedFileName));
            if (document == null)
                return lastUsed;

            foreach (XmlElement element in document.GetElementsByTagName("LastUsed").OfType<XmlElement>())
                lastUsed[element.GetAttribute("group")] = element.GetAttribute("name");
            return lastUsed;
        }

        public static void WriteLastUsedColors(string group, string name)
        {
            string directory = SharedLocation.GetDirectory(true);
            if (string.IsNullOrEmpty(directory))
                return;

            string path = Path.Combine(directory, LastUsedFileName);
            var document = Load(path);
            if (document == null)
            {
                document = new XmlDocument();
                document.AppendChild(document.CreateElement("LastUsedColors"));
            }

            // The first element of the group is updated in place; otherwise a new one is appended
            // under the root.
            var element = document.GetElementsByTagName("LastUsed").OfType<XmlElement>().FirstOrDefault(x => x.GetAttribute("group") == group);
            if (element == null)
            {
                element = document.CreateElement("LastUsed");
                element.SetAttribute("group", group);
                document.DocumentElement.AppendChild(element);
            }
            element.SetAttribute("name", name);

            // IO and access errors on save are dropped, so the choice simply stays unstored.
            try
            {
                document.Save(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private static XmlDocument Load(string path)
        {
            // Missing files return null before parsing is attempted.
            if (!File.Exists(path))
                return null;
            try
            {
                var document = new XmlDocument();
                document.Load(path);
                return document;
            }
            catch (XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
