/*
 * Keeps a process-wide store of axis limits as their XML text, keyed by string. Register turns
 * limits into XML through IXmlPersist and adds or replaces the entry. Create parses the stored XML
 * back through AxisLimits.CreateFromXml. A null or empty key, limits that don't implement
 * IXmlPersist, or empty XML make Register return false, and an unknown key makes Create return
 * null.
 */
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public static class AxisManager
    {
        static readonly IDictionary<string, string> map = new Dictionary<string, string>();


        public static bool Register(string key, AxisLimits axisLimits)
        {
            // Sanity.
            if (axisLimits == null)
                return false;

            if (string.IsNullOrEmpty(key))
                return false;

            var xmler = axisLimits as IXmlPersist;
            if (xmler == null)
                return false;

            // Only this XML is kept, so changes made to the registered object after Register do
            // not show in later Create results.
            var xml = xmler.ToXml();
            if (string.IsNullOrEmpty(xml))
                return false;

            // Add or replace.
            if (!map.Keys.Contains(key))
                map.Add(key, xml);
            else
                map[key] = xml;

            return true;
        }


        public static bool Unregister(string key)
        {
            return true;
        }


        public static AxisLimits Create(string key)
        {
            // Sanity.
            if (string.IsNullOrEmpty(key))
                return null;

            string xml;
            if (!map.TryGetValue(key, out xml))
                return null;
            
            return AxisLimits.CreateFromXml(xml);
        }
    }
}
