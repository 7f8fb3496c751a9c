/*
 * Sets up the shared keys-properties form for formula keys. It sets the dialog titles and filter,
 * puts a formula key container and its properties control into the split container's two panels,
 * and passes both to the base form through its base fields.
 */
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>Setup of the formula keys: the base keys properties form on a FormulaKeyContainer with the FormulaKeyPropertiesControl.</summary>
    public class FormulaKeysPropertiesForm : BaseKeysPropertiesForm
    {
        private readonly FormulaKeyContainer m_KeyContainer = new FormulaKeyContainer();
        private readonly FormulaKeyPropertiesControl m_KeyPropertiesControl = new FormulaKeyPropertiesControl();

        public FormulaKeysPropertiesForm()
        {
            m_OpenFileDialogTitle = "Load Formula Keys Setup";
            m_SaveFileDialogTitle = "Save Formula Keys Setup";
            // Uses the same .CKS extension as the display cursor keys form, so each dialog also
            // lists the other's setup files.
            m_OpenSaveFileDialogFilter = "Formula Keys Setup File (.CKS)|*.CKS|All Files (*.*)|*.*";
            m_KeyContainer.Dock = DockStyle.Fill;
            // Unlike the display cursor keys form, the properties control fills the whole second
            // panel.
            m_KeyPropertiesControl.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(m_KeyContainer);
            splitContainer1.Panel2.Controls.Add(m_KeyPropertiesControl);
            m_BaseKeyContainer = m_KeyContainer;
            m_BaseKeyContainer.DesignerMode = true;
            m_BaseKeyPropertiesControl = m_KeyPropertiesControl;
        }
    }
}
