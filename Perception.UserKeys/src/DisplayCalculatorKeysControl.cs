/*
 * Puts one calculator key container inside the base key control, attaches it to the inherited
 * context menu and registers it as m_KeyContainer so the base menu actions work on it. Property
 * editing works on a copy: the container is serialized to an XML string and loaded into a dialog's
 * container. Only on OK are the pool variables reconciled and the edited XML loaded back.
 * Persistence nests the container under a "calculatorKeyContainer" child node.
 */
#region

using Perception.XmlTools;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Perception.Controls;

#endregion

namespace Perception.UserKeys
{
    /// <summary>
    /// Provides access to the custom calculator keys.
    /// </summary>
    public class DisplayCalculatorKeysControl : BaseKeyControl
    {
        private IContainer components;
        private CalculatorKeyContainer calculatorKeyContainer1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayCalculatorKeysControl"/> class.
        /// </summary>
        public DisplayCalculatorKeysControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the container.
            m_KeyContainer = calculatorKeyContainer1;
        }

        /// <summary>
        /// Gets or sets whether the calculator keys use relative time to trigger.
        /// </summary>
        public override bool UseRelativeTimeToTrigger
        {
            get { return calculatorKeyContainer1.UseRelativeTimeToTrigger; }
            set { calculatorKeyContainer1.UseRelativeTimeToTrigger = value; }
        }

        /// <summary>
        /// Transfers the default button states.
        /// </summary>
        public override void BackToDefaults()
        {
            calculatorKeyContainer1.BackToDefaults();
        }

        /// <summary>
        /// Because the dialog edits a copy, cancelling leaves the live keys unchanged.
        /// </summary>
        public override void EditProperties()
        {
            base.EditProperties();

            var dlg = new CalcKeysPropertiesForm();

            string xml = calculatorKeyContainer1.SaveToXMLString();
            dlg.KeyContainer.LoadFromXMLString(xml);
            // Preselects the key that was right-clicked when the menu opened.
            dlg.InitialSelectedKey(m_SelectedControl);

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                string[] aNewDataPoolNames = dlg.KeyContainer.GetDatasourcePoolNames();
                // Old names must be read before the edited XML is loaded, since that load replaces
                // the live container's pool names.
                string[] aOldDataPoolNames = calculatorKeyContainer1.GetDatasourcePoolNames();
                UpdatePoolVariables(aNewDataPoolNames, aOldDataPoolNames);

                string newXml = dlg.KeyContainer.SaveToXMLString();
                calculatorKeyContainer1.LoadFromXMLString(newXml);
            }
        }

        /// <summary>
        /// Saves to form to an xml format
        /// </summary>
        /// <param name="xmlDoc">The XML doc.</param>
        /// <param name="xmlNode">The XML node.</param>
        public override void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode node = XmlHelper.CreateNode(xmlDoc,
                                                xmlNode,
                                                "calculatorKeyContainer");
            calculatorKeyContainer1.SaveToXml(xmlDoc, node);
        }

        /// <summary>
        /// Loads the form from an xml format
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        public override void LoadFromXml(XmlNode xmlNode)
        {
            // A null node or a missing child node leaves the container in its current state.
            if (xmlNode == null)
            {
                return;
            }

            XmlNode node = XmlHelper.GetNode(xmlNode,
                                             "calculatorKeyContainer");
            if (node != null)
            {
                calculatorKeyContainer1.LoadFromXml(node);
            }
        }

        /// <summary>
        /// The base Dispose then runs the cleanup hook and disposes the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// contextMenuStrip1 already exists here because the base constructor has run, so the
        /// container shares the base menu.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (DisplayCalculatorKeysControl));
            calculatorKeyContainer1 = new CalculatorKeyContainer();
            SuspendLayout();
            // 
            // calculatorKeyContainer1
            // 
            calculatorKeyContainer1.ContextMenuStrip = contextMenuStrip1;
            calculatorKeyContainer1.DesignerMode = false;
            resources.ApplyResources(calculatorKeyContainer1, "calculatorKeyContainer1");
            calculatorKeyContainer1.HelpBackColor = SystemColors.Control;
            calculatorKeyContainer1.Name = "calculatorKeyContainer1";
            calculatorKeyContainer1.YOffset = 5;
            // 
            // DisplayCalculatorKeysControl
            // 
            resources.ApplyResources(this, "$this");
            Controls.Add(calculatorKeyContainer1);
            Name = "DisplayCalculatorKeysControl";
            ResumeLayout(false);
        }
    }
}
