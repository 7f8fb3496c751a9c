using System;
using System.Reflection;
using System.Windows.Forms;

namespace Perception.Win32
{
    /// <summary>The program's native dialogs: the about box shows the program, its version and application id.</summary>
    public static class NicUI
    {
        public static void nicAboutDlg(IntPtr owner, string appId)
        {
            string text = Application.ProductName + " " + Application.ProductVersion + Environment.NewLine + appId;
            using (var dialog = new Perception.Dialogs.SimpleDialog("About " + Application.ProductName, text))
                dialog.ShowDialog(Control.FromHandle(owner));
        }
    }
}
