/*
 * Hosts a single display cursor key container inside a base key control and passes defaults, the
 * relative-time setting and XML persistence on to it. Editing works on a copy: the container is
 * saved to an XML string and loaded into a properties form. Only on OK are pool names compared and
 * rebound and the edited XML loaded back, so cancelling leaves the keys untouched. Saved layouts
 * nest the container under its own child node, and loading skips input that lacks that node.
 */
using Perception.XmlTools;
using System;
using System.Windows.Forms;
using System.Xml;

namespace Perception.UserKeys
{
    public partial class DisplayCursorKeysControl : BaseKeyControl
    {
        #region Public Properties
        [System.ComponentModel.Browsable(false)]
        public override bool UseRelativeTimeToTrigger
        {
            get { return this.DisplayCursorKeyContainer1.UseRelativeTimeToTrigger; }
            set { this.DisplayCursorKeyContainer1.UseRelativeTimeToTrigger = value; }
        }
        #endregion

        public DisplayCursorKeysControl()
        {
            InitializeComponent();
            // Registers the designer-created container with the base class; this has to come after
            // InitializeComponent, which creates it.
            m_KeyContainer = DisplayCursorKeyContainer1;  
        }

        #region Public Methods
        public override void BackToDefaults()
        {
            this.DisplayCursorKeyContainer1.BackToDefaults();
        }

        
        /// <summary>
        /// Edit properties of the control, active key etc.
        /// </summary>
        public override void EditProperties()
        {
            base.EditProperties();
            // Shows the dialog over this control; the overload below also hands back the form's
            // result.
            EditProperties(this);
        }

        /// <summary>
        /// Edits the keys in their properties form shown over the owner; the form's answer.
        /// </summary>
        internal DialogResult EditProperties(IWin32Window owner)
        {
            DisplayCursorKeysPropertiesForm KeysPropertiesForm = new DisplayCursorKeysPropertiesForm();

            // Copy information from our DisplayCursorKeyContainer1 to the KeysPropertiesForm
            String KeyContainerAsText = DisplayCursorKeyContainer1.SaveToXMLString();
            KeysPropertiesForm.KeyContainer.LoadFromXMLString(KeyContainerAsText);
            // Opens the form with the key that is currently selected in this control.
            KeysPropertiesForm.InitialSelectedKey(m_SelectedControl);
            
            // Edit properties
            DialogResult result = KeysPropertiesForm.ShowDialog(owner);
            if (result == DialogResult.OK)
            {
                // Check for Datasource pool change
                string[] cNewDatasourcePoolNames = KeysPropertiesForm.KeyContainer.GetDatasourcePoolNames();
                // The old names are read here, before the edited XML is loaded back below, because
                // that load replaces them.
                string[] cOldDatasourcePoolNames = this.DisplayCursorKeyContainer1.GetDatasourcePoolNames();

                // Re-Bind pool variables if changed
                UpdatePoolVariables(cNewDatasourcePoolNames, cOldDatasourcePoolNames);
                            

                // Copy information from the KeysPropertiesForm to our DisplayCursorKeyContainer1
                String NewKeyContainerAsText = KeysPropertiesForm.KeyContainer.SaveToXMLString();
                this.DisplayCursorKeyContainer1.LoadFromXMLString(NewKeyContainerAsText);
            }            
            // Runs on both OK and cancel; the result has already been captured.
            KeysPropertiesForm.Dispose();
            return result;
        }

        public override void SaveToXml(XmlDocument xmlDoc, XmlNode xmlNode)
        {
            XmlNode cSubNode;

            cSubNode = XmlHelper.CreateNode(xmlDoc, xmlNode, "DisplayCursorKeyContainer");
            DisplayCursorKeyContainer1.SaveToXml(xmlDoc, cSubNode);
        }
        public override void LoadFromXml(XmlNode xmlNode)
        {
            XmlNode subNode;

            if (xmlNode == null) return;
            
            // When the child node is missing, the container keeps its current keys, so older files
            // without this element still load.
            subNode = XmlHelper.GetNode(xmlNode, "DisplayCursorKeyContainer");
            // We need to make a test to know if the container exists in the
            // xml file. This is to be downward compatible with previous format
            if(subNode != null)
                DisplayCursorKeyContainer1.LoadFromXml(subNode);
        }
        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayCursorKeysControl));
            this.DisplayCursorKeyContainer1 = new Perception.UserKeys.DisplayCursorKeyContainer();
            this.SuspendLayout();
            // 
            // DisplayCursorKeyContainer1
            // 
            this.DisplayCursorKeyContainer1.ContextMenuStrip = this.contextMenuStrip1;
            this.DisplayCursorKeyContainer1.DesignerMode = false;
            resources.ApplyResources(this.DisplayCursorKeyContainer1, "DisplayCursorKeyContainer1");
            this.DisplayCursorKeyContainer1.HelpBackColor = System.Drawing.SystemColors.Control;
            this.DisplayCursorKeyContainer1.Name = "DisplayCursorKeyContainer1";
            this.DisplayCursorKeyContainer1.YOffset = 5;
            // 
            // DisplayCursorKeysControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.DisplayCursorKeyContainer1);
            this.Name = "DisplayCursorKeysControl";
            this.ResumeLayout(false);

        }
    }
}
