using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Perception.Driver.Base
{
    /// <summary>
    /// The connection XML by which the engine names a mainframe:
    /// &lt;Mainframe DriverID=".." Type=".." Name=".." Address=".." UUID=".."/&gt;.
    /// </summary>
    public static class XMLHelper
    {
        public static string CreateConnectionXML(string driverID, string type, string name, string address, string uuid)
        {
            return new XElement("Mainframe",
                new XAttribute("DriverID", driverID ?? string.Empty),
                new XAttribute("Type", type ?? string.Empty),
                new XAttribute("Name", name ?? string.Empty),
                new XAttribute("Address", address ?? string.Empty),
                new XAttribute("UUID", uuid ?? string.Empty)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// False when the text is no connection XML or names no UUID.
        /// </summary>
        public static bool GetAddressFromXML(string xml, out string address, out string uuid)
        {
            address = string.Empty;
            uuid = string.Empty;
            XElement element = Parse(xml);
            if (element == null || string.IsNullOrEmpty((string)element.Attribute("UUID")))
            {
                return false;
            }
            address = (string)element.Attribute("Address") ?? string.Empty;
            uuid = (string)element.Attribute("UUID");
            return true;
        }

        /// <summary>
        /// The module type the XML names, or an empty string.
        /// </summary>
        public static string GetMainframeTypeFromXML(string xml)
        {
            XElement element = Parse(xml);
            return element == null ? string.Empty : ((string)element.Attribute("Type") ?? string.Empty);
        }

        /// <summary>
        /// A MAC address such as 00-09-E5-01-02-03 or 00:09:e5:01:02:03 gives the UUID
        /// 0009E5010203.
        /// </summary>
        public static bool ConvertMACtoUUID(string mac, out string uuid)
        {
            uuid = string.Empty;
            if (mac == null || !Regex.IsMatch(mac, "^([0-9A-Fa-f]{2}[-:]?){5}[0-9A-Fa-f]{2}$"))
            {
                return false;
            }
            uuid = mac.Replace("-", "").Replace(":", "").ToUpperInvariant();
            return true;
        }

        private static XElement Parse(string xml)
        {
            if (string.IsNullOrEmpty(xml) || !xml.TrimStart().StartsWith("<"))
            {
                return null;
            }
            try
            {
                return XElement.Parse(xml);
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}
