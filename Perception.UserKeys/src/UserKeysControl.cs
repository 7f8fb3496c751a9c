using System.Windows.Forms;
using System.Xml;
using Perception.UserKeys.Properties;

namespace Perception.UserKeys
{
    /// <summary>
    /// The keys of a user key pane: the formula, calculator and display cursor key controls, one tab each. Their
    /// keys are edited through each control's context menu (Properties) and kept as the controls write them to XML.
    /// </summary>
    public class UserKeysControl : TabControl
    {
        private readonly BaseKeyControl[] _keyControls =
        {
            new FormulaKeysControl(), new DisplayCalculatorKeysControl(), new DisplayCursorKeysControl(),
        };

        public UserKeysControl()
        {
            string[] titles = { Resources.TXT_FORMULA_KEYS, Resources.TXT_CALCULATOR_KEYS, Resources.TXT_DISPLAY_KEYS };
            for (int i = 0; i < _keyControls.Length; i++)
            {
                var page = new TabPage(titles[i]);
                _keyControls[i].Dock = DockStyle.Fill;
                page.Controls.Add(_keyControls[i]);
                TabPages.Add(page);
            }
        }

        /// <summary>The display cursor keys, which also navigate the display cursor.</summary>
        internal DisplayCursorKeysControl DisplayCursorKeys
        {
            get { return (DisplayCursorKeysControl)_keyControls[2]; }
        }

        /// <summary>The keys of the three controls as XML; each control writes its own node under one root.</summary>
        public string Keys
        {
            get
            {
                var doc = new XmlDocument();
                XmlNode root = doc.AppendChild(doc.CreateElement("USERKEYS"));
                foreach (BaseKeyControl keyControl in _keyControls)
                    keyControl.SaveToXml(doc, root);
                return doc.OuterXml;
            }
            set
            {
                var doc = new XmlDocument();
                doc.LoadXml(value);
                foreach (BaseKeyControl keyControl in _keyControls)
                    keyControl.LoadFromXml(doc.DocumentElement);
            }
        }
    }
}
