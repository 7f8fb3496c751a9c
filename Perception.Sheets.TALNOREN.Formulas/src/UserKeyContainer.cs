/*
 * Wraps one FormulaKeyContainer that fills the tab and holds the parent menu, the program and the
 * setup, each set by its own call. The keys are stored in a child node named USERKEYS followed by
 * ID, so ID must be set before loading or saving and must match between the two.
 */
using System.Windows.Forms;
using Perception.Common;
using System.Xml;
using Perception.IEC62271;
using Perception.UserKeys;
using Perception.XmlTools;

namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>One tab of the sheet's user keys: formula keys kept with the sheet under USERKEYS&lt;ID&gt;.</summary>
    internal class UserKeyContainer : UserControl
    {
        private readonly FormulaKeyContainer _keys = new FormulaKeyContainer { Dock = DockStyle.Fill };
        private MainMenu _mainMenu;
        private IProgram _program;

        public UserKeyContainer()
        {
            Controls.Add(_keys);
        }

        public string GroupName { get; set; }
        public int ID { get; set; }

        internal FormulaKeyContainer Keys { get { return _keys; } }
        internal TALNORENSetup Setup { get; private set; }

        internal void SetParent(MainMenu mainMenu)
        {
            _mainMenu = mainMenu;
        }

        internal void Initialize(IProgram iProgram)
        {
            _program = iProgram;
        }

        internal void SetSetup(TALNORENSetup talnorenSetup)
        {
            Setup = talnorenSetup;
        }

        internal int NumberOfUserKeys()
        {
            // The count the menu uses to size its height.
            return _keys.NumberOfButtons;
        }

        internal void LoadFromXml(XmlNode xmlNode)
        {
            // An ID of 2 reads USERKEYS2; when that node is missing, the keys are left as they
            // were.
            XmlNode node = XmlHelper.GetNode(xmlNode, "USERKEYS" + ID);
            if (node != null)
                _keys.LoadFromXml(node);
        }

        internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            _keys.SaveToXml(xmlDoc, XmlHelper.CreateNode(xmlDoc, xmlNode, "USERKEYS" + ID));
        }
    }
}
