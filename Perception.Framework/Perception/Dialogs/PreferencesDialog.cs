/*
 * Gathers the pages of several settings containers into one list and shows the chosen page's
 * editor in the panel beside it. Init fills the list and selects the first page, and through
 * SelectedIndexChanged that selection calls ShowPage. Each page that is shown is remembered in a
 * set. ApplyAll walks the pages in list order, applies only the remembered ones and stops at the
 * first that refuses, so OK closes the dialog only when all of them applied.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>
    /// The preferences: the pages of every settings container in a list; the chosen page's editor beside it.
    /// OK and Apply apply every page opened; Default puts the shown page back to its defaults.
    /// </summary>
    public class PreferencesDialog : Form
    {
        private readonly ListBox _pages = new ListBox();
        private readonly Panel _editor = new Panel();
        private readonly List<KeyValuePair<string, ISettingsControl>> _controls = new List<KeyValuePair<string, ISettingsControl>>();
        /// <summary>
        /// Holds the pages whose editor has been created. ApplyAll applies only these, so pages
        /// never looked at are left alone.
        /// </summary>
        private readonly HashSet<ISettingsControl> _opened = new HashSet<ISettingsControl>();

        public PreferencesDialog()
        {
            Text = "Preferences";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 420);
            _pages.Dock = DockStyle.Left;
            _pages.Width = 180;
            // Selecting a list item builds that page's editor afresh. Init's selection of item 0
            // is what shows the first page.
            _pages.SelectedIndexChanged += (s, e) => ShowPage(_pages.SelectedIndex);
            _editor.Dock = DockStyle.Fill;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            // OK closes with DialogResult.OK only when every opened page applied; if one refuses,
            // the dialog stays open.
            ok.Click += (s, e) => { if (ApplyAll()) { DialogResult = DialogResult.OK; Close(); } };
            var apply = new Button { Text = "Apply", Name = "Apply" };
            apply.Click += (s, e) => ApplyAll();
            var defaults = new Button { Text = "Default", Name = "Default" };
            defaults.Click += (s, e) => DefaultShown();
            buttons.Controls.AddRange(new Control[] { cancel, ok, apply, defaults });
            Controls.Add(_editor);
            Controls.Add(_pages);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The pages, by name, in the order shown.</summary>
        public IList<KeyValuePair<string, ISettingsControl>> Pages
        {
            get { return _controls; }
        }

        public ISettingsControl ShownPage { get; private set; }

        public void Init(ISettings[] settings)
        {
            // Both lists are cleared and filled together, so a list index always equals the page
            // index that ShowPage looks up.
            _controls.Clear();
            _pages.Items.Clear();
            foreach (ISettings container in settings)
            {
                if (container == null || container.SettingControls == null)
                    continue;
                foreach (KeyValuePair<string, ISettingsControl> page in container.SettingControls)
                {
                    _controls.Add(page);
                    _pages.Items.Add(page.Key);
                }
            }
            if (_pages.Items.Count > 0)
                _pages.SelectedIndex = 0;
        }

        /// <summary>Shows the editor of the page at the index.</summary>
        public void ShowPage(int index)
        {
            // The old editor is removed before the range check. An out-of-range index such as -1
            // therefore leaves the panel empty, while ShownPage still holds the previous page.
            _editor.Controls.Clear();
            if (index < 0 || index >= _controls.Count)
                return;
            ShownPage = _controls[index].Value;
            UserControl control = ShownPage.CreateUserControl();
            // The page counts as opened even when it creates no control, so ApplyAll will still
            // apply it.
            _opened.Add(ShownPage);
            if (control == null)
                return;
            control.Dock = DockStyle.Fill;
            _editor.Controls.Add(control);
            var help = ShownPage as ISettingsControlHelp;
            if (help != null)
                _editor.Controls.Add(new Label { Text = help.HelpText, Dock = DockStyle.Bottom, Height = 40 });
        }

        /// <summary>Applies every page whose editor was made; false when a page refuses.</summary>
        public bool ApplyAll()
        {
            foreach (KeyValuePair<string, ISettingsControl> page in _controls)
                if (_opened.Contains(page.Value) && !page.Value.Apply())
                    return false;
            return true;
        }

        public void DefaultShown()
        {
            if (ShownPage != null)
                ShownPage.Default();
        }
    }
}
