/*
 * Edits a display cursor key: which cursor value the key yields, and which cursor navigation it
 * runs first. UpdateUI fills both drop-down lists and selects the entries matching the key, with
 * m_bBusy raised so that the SelectedIndexChanged handlers it triggers return without writing
 * back. After that, user selections flow from those handlers into the DisplayCursorKeyButton. The
 * key type index is cast straight to DisplayCursorKeyType, while the navigation index encodes a
 * navigationSearchAction and navigationKey pair. The properties button opens a dialog for the
 * extra settings of level-crossing and go-to-position navigations.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.UserKeys.Scripting;

namespace Perception.UserKeys
{
    public partial class DisplayCursorKeyPropertiesControl : BaseKeyPropertiesControl
    {
        public DisplayCursorKeyPropertiesControl() : base()
        {
            InitializeComponent();
        }

        protected override void UpdateUI()
        {
            base.UpdateUI();

            try
            {
                // Raised while the lists are refilled and selected, because setting SelectedIndex
                // raises SelectedIndexChanged; the finally block lowers it even if an assignment
                // throws.
                m_bBusy = true;

                cbxKeyType.Items.Clear();

                // Entries follow DisplayCursorKeyType's numbering: the key's CursorKeyType is used
                // directly as the index below, and each selection is cast back to it.
                cbxKeyType.Items.Add("X - Position Active Cursor");
                cbxKeyType.Items.Add("Y - Position Active Cursor");
                cbxKeyType.Items.Add("X - Position Cursor 1");
                cbxKeyType.Items.Add("Y - Position Cursor 1");
                cbxKeyType.Items.Add("X - Position Cursor 2");
                cbxKeyType.Items.Add("Y - Position Cursor 2");
                cbxKeyType.Items.Add("Horizontal Cursor 1 Value");
                cbxKeyType.Items.Add("Horizontal Cursor 2 Value");
                cbxKeyType.Items.Add("Slope Cursor 1 Value");
                cbxKeyType.Items.Add("Slope Cursor 2 Value");
                cbxKeyType.Items.Add("Slope Cursor 3 Value");
                cbxKeyType.Items.Add("X Value Crossing Slope Cursors 1 and 2");
                cbxKeyType.Items.Add("Y Value Crossing Slope Cursors 1 and 2");
                cbxKeyType.Items.Add("X Value Crossing Slope Cursors 1 and 3");
                cbxKeyType.Items.Add("Y Value Crossing Slope Cursors 1 and 3");
                cbxKeyType.Items.Add("X Value Crossing Slope Cursors 2 and 3");
                cbxKeyType.Items.Add("Y Value Crossing Slope Cursors 2 and 3");

                // The cursor navigation the key runs first. Between "none" and the position, each search of
                // navigationSearchAction comes twice in the enum's order, next (right) then previous (left).
                cbxNavigation.Items.Clear();
                cbxNavigation.Items.AddRange(new object[]
                {
                    "No Cursor Navigation",
                    "Next Local Maximum", "Previous Local Maximum", "Next Local Minimum", "Previous Local Minimum",
                    "Next Level Crossing", "Previous Level Crossing", "Next Trigger", "Previous Trigger",
                    "Next Marker", "Previous Marker", "Next Voice Mark", "Previous Voice Mark",
                    "Go To Position",
                });

                if (m_baseKeyButton != null)
                {
                    if (m_baseKeyButton is DisplayCursorKeyButton)
                    {
                        DisplayCursorKeyButton cursorKeyButton = m_baseKeyButton as DisplayCursorKeyButton;
                        cbxKeyType.SelectedIndex = (int)cursorKeyButton.CursorKeyType;

                        NavigationKeyActionInfo navigation = cursorKeyButton.Navigation;
                        // Go-to-position is tested first and maps to the last entry whatever the
                        // action is. Any other key with no search action maps to entry 0.
                        // Otherwise the index is twice the action value, minus one for
                        // SearchRight: action 4 gives 7 searching right and 8 searching left.
                        if (navigation.NavigationKey == navigationKey.GotoXPosition)
                            cbxNavigation.SelectedIndex = cbxNavigation.Items.Count - 1;
                        else if (navigation.NavigationAction == navigationSearchAction.None)
                            cbxNavigation.SelectedIndex = 0;
                        else
                            cbxNavigation.SelectedIndex = 2 * (int)navigation.NavigationAction - (navigation.NavigationKey == navigationKey.SearchRight ? 1 : 0);
                    }
                }
            }
            finally
            {
                m_bBusy = false;
            }
        }

        protected override void btnClearPicture_Click(object sender, EventArgs e)
        {
            base.btnClearPicture_Click(sender, e);

            // Writes the current key type selection to the key before its picture is discarded;
            // m_baseKeyButton must be set here.
            UpdateDisplayCursorKeyButtonType();

            if (m_baseKeyButton.Image != null)
            {
                m_baseKeyButton.Image.Dispose();
                m_baseKeyButton.Image = null;
            }

            // Turning off the default image as well leaves the key without the stock picture;
            // UpdateUI then refreshes the panel.
            m_baseKeyButton.UseDefaultKeyImage = false;

            UpdateUI();
        }

        internal override void SetToDefaults()
        {
        }

        private void cbxKeyType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDisplayCursorKeyButtonType();
        }

        /// <summary>
        /// Sets the key's navigation to the selected entry (see UpdateUI for their order), for a user change only.
        /// </summary>
        private void cbxNavigation_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplayCursorKeyButton cursorKeyButton = m_baseKeyButton as DisplayCursorKeyButton;
            int index = cbxNavigation.SelectedIndex;
            // Returns while UpdateUI is selecting entries, when the key is not a cursor key, or
            // when nothing is selected (index -1).
            if (m_bBusy || cursorKeyButton == null || index < 0)
            {
                return;
            }

            bool position = index == cbxNavigation.Items.Count - 1;
            // Inverts the mapping in UpdateUI: the action is (index + 1) / 2, and odd indexes
            // search right. Index 7 gives action 4 with SearchRight; index 8 also gives 4, but
            // with SearchLeft. Index 0 gives action value 0 with SearchLeft, and the last index
            // gives None with GotoXPosition.
            cursorKeyButton.Navigation.NavigationAction = position ? navigationSearchAction.None : (navigationSearchAction)((index + 1) / 2);
            cursorKeyButton.Navigation.NavigationKey = position ? navigationKey.GotoXPosition
                : index % 2 == 1 ? navigationKey.SearchRight : navigationKey.SearchLeft;
        }

        /// <summary>
        /// Sets the level and crossing direction of a level-crossing navigation, or the position of a go-to-position
        /// one (and whether the display centres on it), in the forms of those navigation actions; changed on OK only.
        /// </summary>
        private void btnNavigationProperties_Click(object sender, EventArgs e)
        {
            DisplayCursorKeyButton cursorKeyButton = m_baseKeyButton as DisplayCursorKeyButton;
            if (cursorKeyButton == null)
            {
                return;
            }

            NavigationKeyActionInfo navigation = cursorKeyButton.Navigation;
            // The level-crossing test comes first and looks at the action only, so it applies
            // whichever direction is stored; a navigation that is neither opens no dialog.
            if (navigation.NavigationAction == navigationSearchAction.FindLevelCrossing)
            {
                // The form receives the selected entry's text, such as Next Level Crossing.
                using (GoToLevelCrossingPropertiesForm propertiesForm = new GoToLevelCrossingPropertiesForm(cbxNavigation.Text))
                {
                    propertiesForm.LevelCrossingLevel = navigation.LevelCrossingLevel;
                    propertiesForm.LevelCrossingType = navigation.LevelCrossingType;
                    // The key keeps its old settings unless the dialog returns OK.
                    if (propertiesForm.ShowDialog(this) == DialogResult.OK)
                    {
                        navigation.LevelCrossingLevel = propertiesForm.LevelCrossingLevel;
                        navigation.LevelCrossingType = propertiesForm.LevelCrossingType;
                    }
                }
            }
            else if (navigation.NavigationKey == navigationKey.GotoXPosition)
            {
                using (GoToSpecifiedPositionPropertiesForm propertiesForm = new GoToSpecifiedPositionPropertiesForm())
                {
                    propertiesForm.XPosition = navigation.Xposition;
                    propertiesForm.CenterDisplayAtCursor = navigation.CenterDisplayOnCursor;
                    if (propertiesForm.ShowDialog(this) == DialogResult.OK)
                    {
                        navigation.Xposition = propertiesForm.XPosition;
                        navigation.CenterDisplayOnCursor = propertiesForm.CenterDisplayAtCursor;
                    }
                }
            }
        }

        private void UpdateDisplayCursorKeyButtonType()
        {
            // Ignores the selection changes made by UpdateUI itself.
            if (m_bBusy == true)
            {
                return;
            }

            // Index -1, as after a list is cleared, is ignored; otherwise the index is cast
            // directly to DisplayCursorKeyType.
            if (m_baseKeyButton != null && cbxKeyType.SelectedIndex > -1)
            {
                if (m_baseKeyButton is DisplayCursorKeyButton)
                {
                    DisplayCursorKeyButton cursorKeyButton = m_baseKeyButton as DisplayCursorKeyButton;
                    cursorKeyButton.CursorKeyType = (DisplayCursorKeyType)cbxKeyType.SelectedIndex;
                }
            }
        }
    }
}
