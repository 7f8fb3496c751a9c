/*
 * Sets up the shared keys-properties form for display cursor keys. It sets the load and save
 * dialog titles and the file filter, puts a key container in the first panel of the split
 * container and a key properties control in the second, then hands both to the base form through
 * its base fields.
 */
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>Setup of the display cursor keys: the base keys properties form on a DisplayCursorKeyContainer with the DisplayCursorKeyPropertiesControl.</summary>
    public class DisplayCursorKeysPropertiesForm : BaseKeysPropertiesForm
    {
        private readonly DisplayCursorKeyContainer m_KeyContainer = new DisplayCursorKeyContainer();
        private readonly DisplayCursorKeyPropertiesControl m_KeyPropertiesControl = new DisplayCursorKeyPropertiesControl();

        public DisplayCursorKeysPropertiesForm()
        {
            m_OpenFileDialogTitle = "Load Display Cursor Keys Setup";
            m_SaveFileDialogTitle = "Save Display Cursor Keys Setup";
            // A filter is made of description|pattern pairs; the first pair lists .CKS files only,
            // the second lists all files.
            m_OpenSaveFileDialogFilter = "Display Cursor Keys Setup File (.CKS)|*.CKS|All Files (*.*)|*.*";
            m_KeyContainer.Dock = DockStyle.Fill;
            // Docked to the top rather than filled, so the properties control keeps its own height
            // inside the second panel.
            m_KeyPropertiesControl.Dock = DockStyle.Top;
            splitContainer1.Panel1.Controls.Add(m_KeyContainer);
            splitContainer1.Panel2.Controls.Add(m_KeyPropertiesControl);
            // The base fields point at the same instances that were added to the panels, so the
            // base form works on the visible controls.
            m_BaseKeyContainer = m_KeyContainer;
            m_BaseKeyContainer.DesignerMode = true;
            m_BaseKeyPropertiesControl = m_KeyPropertiesControl;
        }
    }
}
