/*
 * Writes a display's pane and trace layout, and a table's cells, into a sheet's XML under a named
 * child node, and reads them back. A display is saved as counts plus numbered PANE and TRACE
 * entries and rebuilt through DisplayHelper, so loading replaces whatever panes and traces it had.
 * Tables use their own SaveToXml and LoadFromXml.
 */
using System.Xml;
using Perception.XmlTools;
using TimeView;

namespace Perception.Components.Helpers
{
    /// <summary>Keeps displays and tables of a sheet in the sheet's XML, each under a node of its own name.</summary>
    public static class PersistencyHelperFunctions
    {
        /// <summary>The display's panes (PANE&lt;n&gt;, with SIZE) and their traces (TRACE&lt;m&gt; holding the source name).</summary>
        public static XmlNode AddDisplayToXmlDoc(string nodeName, Display display, XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode node = XmlHelper.CreateNode(xmlDoc, xmlNode, nodeName);
            // The count is written ahead of the numbered PANE nodes so that loading knows how many
            // to look for.
            XmlHelper.CreateAndFillElement(xmlDoc, node, "PANES", display.TimeDisplay.Panes.Count);
            for (int p = 0; p < display.TimeDisplay.Panes.Count; p++)
            {
                DPane pane = display.TimeDisplay.Panes[p];
                XmlNode paneNode = XmlHelper.CreateNode(xmlDoc, node, "PANE" + p);
                XmlHelper.CreateAndFillElement(xmlDoc, paneNode, "SIZE", pane.Size);
                XmlHelper.CreateAndFillElement(xmlDoc, paneNode, "TRACES", pane.Traces.Count);
                for (int t = 0; t < pane.Traces.Count; t++)
                    XmlHelper.CreateAndFillElement(xmlDoc, paneNode, "TRACE" + t, pane.Traces[t].Name);
            }
            return node;
        }

        public static bool LoadDisplayFromXmlNode(string nodeName, Display display, XmlNode xmlNode)
        {
            XmlNode node = XmlHelper.GetNode(xmlNode, nodeName);
            if (node == null)
                return false;
            // The display is emptied only after the node has been found, so a missing node leaves
            // the display unchanged.
            DisplayHelper.ClearDisplay(display);
            int panes = XmlHelper.GetElement(node, "PANES", 0);
            for (int p = 0; p < panes; p++)
            {
                XmlNode paneNode = XmlHelper.GetNode(node, "PANE" + p);
                // A missing SIZE reads as 1. After this call the display has p + 1 panes, so
                // AddTrace below, given pane number p + 1, puts each trace into this pane instead
                // of adding another one.
                DPane pane = DisplayHelper.AddPane(display, XmlHelper.GetElement(paneNode, "SIZE", 1));
                int traces = XmlHelper.GetElement(paneNode, "TRACES", 0);
                for (int t = 0; t < traces; t++)
                    DisplayHelper.AddTrace(display, p + 1, pane.Size, XmlHelper.GetElement(paneNode, "TRACE" + t, string.Empty));
            }
            return true;
        }

        public static XmlNode AddTableToXmlDoc(string nodeName, Table table, XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode node = XmlHelper.CreateNode(xmlDoc, xmlNode, nodeName);
            table.SaveToXml(xmlDoc, node);
            return node;
        }

        public static bool LoadTableFromXml(Table table, XmlNode xmlNode)
        {
            // A null node, such as a name that was not found, gives false without touching the
            // table.
            return xmlNode != null && table.LoadFromXml(xmlNode);
        }

        public static bool LoadTableFromXmlNode(string nodeName, Table table, XmlNode xmlNode)
        {
            return LoadTableFromXml(table, XmlHelper.GetNode(xmlNode, nodeName));
        }
    }
}
