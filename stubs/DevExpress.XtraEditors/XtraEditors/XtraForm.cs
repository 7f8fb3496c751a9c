// Stand-in for DevExpress.XtraEditors.XtraForm (DevExpress.XtraEditors library): a plain form with a look and feel.
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        private readonly UserLookAndFeel _lookAndFeel = new UserLookAndFeel();

        public UserLookAndFeel LookAndFeel { get { return _lookAndFeel; } }
    }
}
