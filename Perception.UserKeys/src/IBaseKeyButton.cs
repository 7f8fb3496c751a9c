/*
 * Defines what every key button offers on top of its text properties: its index, data source and
 * visibility, plus execution, reset and persistence as XML or as a string.
 */
using System;
using System.Xml;

namespace Perception.UserKeys
{
    public interface IBaseKeyButton : ITextProperties
    {
        
        int     KeyIndex        { set; get; }
        string  DatasourceName  { set; get; }
        bool    Hidden          { set; get; }

        bool Execute();
        void BackToDefaults();

        string SaveToXMLString();
        void LoadFromXMLString(String cXMLString);

        bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode);
        bool LoadFromXml(XmlNode xmlNode);
    }
}
