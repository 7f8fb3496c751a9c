/*
 * Defines a container of key buttons and title panes. It covers designer and execution switches,
 * layout and help-area settings, serialisation to XML or to a string, reset to defaults and
 * collection of data source pool names.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;

namespace Perception.UserKeys
{
    public interface IBaseKeyContainer
    {			
        // Basic properties        
        bool DesignerMode { set; get; }
        bool ButtonExecuteDisabled { set; get; }

        bool UseRelativeTimeToTrigger { set; get; }

        // Container layout
        int NumberOfButtons { set; get; }
        int XOffset { set; get; }
        int YOffset { set; get; }

        // Help Info
        bool      HelpInfoShow   { set; get; }
        int       HelpInfoHeight { set; get; }
        Color HelpBackColor  { set; get; }

        // Button layout        
        int ButtonHeight { set; get; }
        int ButtonHorizontalSpacing { set; get; }

        int ButtonWidth { set; get; }
        int ButtonVerticalSpacing { set; get; }
        int MaxButtonsVertical { set; get; }
        
        bool ShowIcons { set; get; }

        List<BaseKeyButton> Buttons { get; }        
        List<TitlePane> TitlePanes { get; }

        // Serialization
        String SaveToXMLString();
        /// <summary>
        /// Paired with SaveToXMLString; the key controls copy a container by loading one
        /// container's string into another.
        /// </summary>
        void LoadFromXMLString(String cXMLString);

        /// <summary>
        /// Writes into a node the caller supplies; the key controls create a named child node first
        /// and pass that in.
        /// </summary>
        bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode);
        bool LoadFromXml(XmlNode xmlNode);

        // Resets the keys to the defualt information
        void BackToDefaults();
        
        // Inspect button to get all datasource pool references
        string[] GetDatasourcePoolNames();
    }
}
