/*
 * Hosts a formula key container inside a base key control and passes defaults, the relative-time
 * setting and XML persistence on to it. Editing loads an XML copy of the container into a
 * properties form. On OK, pool names are compared and rebound before the edited XML replaces the
 * container's contents. The control also holds the custom key action manager instance, which it
 * takes in the constructor and releases in CleaningUp.
 */
using Perception.XmlTools;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Perception.UserKeys
{
    public partial class FormulaKeysControl : BaseKeyControl
    {
        private CustomKeyActionManager m_CustomKeyActionManager;

        #region Public Properties
        public override bool UseRelativeTimeToTrigger
        {
            get { return this.FormulaKeyContainer1.UseRelativeTimeToTrigger; }
            set { this.FormulaKeyContainer1.UseRelativeTimeToTrigger = value; }
        }
        #endregion

        #region Methods

        #region Public Methods
        public override void BackToDefaults()
        {
            this.FormulaKeyContainer1.BackToDefaults();
        }

        public FormulaKeysControl()
        {
            this.m_CustomKeyActionManager = CustomKeyActionManager.Instance;

            InitializeComponent();
            // Set after InitializeComponent, which creates the container that the base class works
            // through.
            m_KeyContainer = FormulaKeyContainer1;
        }

        /// <summary>
        /// Edit properties of the control, active key etc.
        /// </summary>
        public override void EditProperties()
        {
            base.EditProperties();

            FormulaKeysPropertiesForm KeysPropertiesForm = new FormulaKeysPropertiesForm();

            // Copy information from our FormulaKeyContainer1 to the KeysPropertiesForm
            String KeyContainerAsText = FormulaKeyContainer1.SaveToXMLString();
            KeysPropertiesForm.KeyContainer.LoadFromXMLString(KeyContainerAsText);
            // Opens the form with the key currently selected in this control.
            KeysPropertiesForm.InitialSelectedKey(m_SelectedControl);
            
            // Edit properties
            if (KeysPropertiesForm.ShowDialog(this) == DialogResult.OK)
            {
                // Check for Datasource pool change
                string[] cNewDatasourcePoolNames = KeysPropertiesForm.KeyContainer.GetDatasourcePoolNames();
                // Read before the load below, which overwrites the container and the old names
                // along with it.
                string[] cOldDatasourcePoolNames = this.FormulaKeyContainer1.GetDatasourcePoolNames();

                // Re-Bind pool variables if changed
                UpdatePoolVariables(cNewDatasourcePoolNames, cOldDatasourcePoolNames);
                            

                // Copy information from the KeysPropertiesForm to our FormulaKeyContainer1
                String NewKeyContainerAsText = KeysPropertiesForm.KeyContainer.SaveToXMLString();
                this.FormulaKeyContainer1.LoadFromXMLString(NewKeyContainerAsText);
            }
        }
        #endregion
        #region Protected Methods

        protected override void CleaningUp()
        {
            // The field is cleared after disposing, so the released manager cannot be reached
            // through this control again.
            m_CustomKeyActionManager.Dispose();
            m_CustomKeyActionManager = null;
        }
        #endregion
        #endregion

        public override void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode subNode;

            // Nests the container's data under its own child node, which LoadFromXml looks up by
            // the same name.
            subNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "FormulaKeyContainer");
            FormulaKeyContainer1.SaveToXml(xmlDoc, subNode);
        }
        public override void LoadFromXml(XmlNode xmlNode)
        {
            XmlNode subNode;

            // A null node leaves the keys unchanged.
            if (xmlNode == null) return;
           
            subNode = XmlHelper.GetNode(xmlNode, "FormulaKeyContainer");
            // We need to make a test to know if the container exists in the
            // xml file. This is to be retrocompatible with previous format
            if (subNode != null)
                FormulaKeyContainer1.LoadFromXml(subNode);
        }

        /// <summary>
        /// Builds the container, attaches the base control's context menu, applies localised
        /// resources and adds the container to this control's children.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormulaKeysControl));
            this.FormulaKeyContainer1 = new Perception.UserKeys.FormulaKeyContainer();
            this.SuspendLayout();
            // 
            // FormulaKeyContainer1
            // 
            this.FormulaKeyContainer1.ContextMenuStrip = this.contextMenuStrip1;
            this.FormulaKeyContainer1.DesignerMode = false;
            resources.ApplyResources(this.FormulaKeyContainer1, "FormulaKeyContainer1");
            this.FormulaKeyContainer1.HelpBackColor = System.Drawing.SystemColors.Control;
            this.FormulaKeyContainer1.Name = "FormulaKeyContainer1";
            this.FormulaKeyContainer1.YOffset = 5;
            // 
            // FormulaKeysControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.FormulaKeyContainer1);
            this.Name = "FormulaKeysControl";
            this.ResumeLayout(false);

        }
    }
}
