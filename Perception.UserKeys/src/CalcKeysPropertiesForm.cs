/*
 * Sets up the base dialog for calculator keys: it sets the file dialog strings and hands the
 * designer-created container and properties control to the base fields that Load requires.
 */
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public partial class CalcKeysPropertiesForm : BaseKeysPropertiesForm
    {
        public CalcKeysPropertiesForm()
        {
            InitializeComponent();
            m_OpenFileDialogTitle = "Load Calculator Keys Setup";
            m_SaveFileDialogTitle = "Save Calculator Keys Setup";
            m_OpenSaveFileDialogFilter = "Calculator Keys Setup File (.CKS)|*.CKS|All Files (*.*)|*.*";
            m_BaseKeyContainer = calculatorKeyContainer1;
            m_BaseKeyContainer.DesignerMode = true;
            m_BaseKeyPropertiesControl = calcKeyPropertiesControl1;
        }
    }
}
