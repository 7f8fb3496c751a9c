using System.Windows.Forms;
using Perception.Common;
using System.Xml;
using Perception.IEC62271;
using Perception.XmlTools;

namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>The sheet's user-key menu: the tabbed user key containers, sized to the keys the setup shows.</summary>
    internal class MainMenu : UserControl
    {
        private const int KeyRowHeight = 40;
        private readonly TALNORENTabbedUserkeyContainer _userKeys = new TALNORENTabbedUserkeyContainer { Dock = DockStyle.Fill };

        public MainMenu()
        {
            Controls.Add(_userKeys);
            _userKeys.SetParent(this);
        }

        internal TALNORENTabbedUserkeyContainer UserKeys { get { return _userKeys; } }

        internal void Initialize(IProgram iProgram)
        {
            _userKeys.Initialize(iProgram);
        }

        internal void SetSetup(TALNORENSetup talnorenSetup)
        {
            _userKeys.SetSetup(talnorenSetup);
        }

        /// <summary>One row of key height per user key of the larger container, at least one.</summary>
        internal void SetUserkeyPanelSize()
        {
            Height = System.Math.Max(1, _userKeys.NumberOfUserKeys()) * KeyRowHeight;
        }

        /// <summary>The user keys stay usable in every acquisition state.</summary>
        internal void AcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
        }

        /// <summary>The menu has a single panel: no splitter to place.</summary>
        internal void SetSplitContainer()
        {
        }

        internal void LoadFromXml(XmlNode xmlNode)
        {
            XmlNode menuNode = XmlHelper.GetNode(xmlNode, "MAINMENU");
            if (menuNode != null)
                _userKeys.LoadFromXml(menuNode);
        }

        internal void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            _userKeys.SaveToXml(xmlDoc, XmlHelper.CreateNode(xmlDoc, xmlNode, "MAINMENU"));
        }
    }
}
