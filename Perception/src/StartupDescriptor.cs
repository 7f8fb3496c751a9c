/*
 * Holds a sheet type with its startup behavior and round-trips both through XML: Save writes a
 * named element with Behavior (enum as integer) and Type (assembly-qualified name) children, which
 * the XmlNode constructor reads back.
 */
using System;
using System.Xml;

namespace Perception
{
    class StartupDescriptor
    {
        private SheetStartupBehavior m_StartupBehavior;
        internal SheetStartupBehavior StartupBehavior
        {
            get { return m_StartupBehavior; }
            set { m_StartupBehavior = value; }
        }

        private Type m_SheetType;
        public Type SheetType
        {
            get { return m_SheetType; }
            set { m_SheetType = value; }
        }

        public StartupDescriptor(Type sheetType, SheetStartupBehavior behavior)
        {
            m_SheetType = sheetType;
            m_StartupBehavior = behavior;
        }

        public StartupDescriptor(XmlNode node)
        {
            XmlNode behaviorNode = node.SelectSingleNode("Behavior");

            // Without a Behavior child both fields keep their defaults, and Type is never read.
            if( behaviorNode == null )
                return;

            long nResult;
            // Unparsable text keeps the default behavior but still reads Type.
            if (long.TryParse(behaviorNode.InnerText, out nResult))
            {
                m_StartupBehavior = (SheetStartupBehavior)nResult;
            }

            XmlNode typeNode = node.SelectSingleNode("Type");

            if (typeNode == null)
                return;

            // Type.GetType returns null for an unresolvable name, leaving SheetType null.
            m_SheetType = Type.GetType(typeNode.InnerText);

        }

        internal XmlElement Save(XmlDocument xmlDoc, string name)
        {
            XmlElement elm = xmlDoc.CreateElement(name);

            XmlElement behaviorNode = xmlDoc.CreateElement("Behavior");
            // Saved as an integer so the constructor's long parse and cast restore it.
            behaviorNode.InnerText = ((int)m_StartupBehavior).ToString();
            elm.AppendChild(behaviorNode);

            XmlElement typeNode = xmlDoc.CreateElement("Type");
            // SheetType must be set; the assembly-qualified name lets Type.GetType resolve types
            // from other assemblies.
            typeNode.InnerText = m_SheetType.AssemblyQualifiedName;
            elm.AppendChild(typeNode);

            return elm;
        }
    }
}
