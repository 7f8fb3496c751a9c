using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public partial class DisplayCursorKeyPropertiesControl : BaseKeyPropertiesControl
    {
        public DisplayCursorKeyPropertiesControl() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the cursor reading list and selects the key's current type, with m_bBusy set so
        /// the selection change is not written back to the key.
        /// </summary>
        protected override void UpdateUI()
        {
            base.UpdateUI();

            try
            {
                m_bBusy = true;

                cbxKeyType.Items.Clear();

                // The order of these entries must match DisplayCursorKeyType, because the selected
                // index is cast to and from that enum.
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

                if (m_baseKeyButton != null)
                {
                    if (m_baseKeyButton is DisplayCursorKeyButton)
                    {
                        DisplayCursorKeyButton cursorKeyButton = m_baseKeyButton as DisplayCursorKeyButton;
                        // Throws if CursorKeyType lies outside the 17 entries above.
                        cbxKeyType.SelectedIndex = (int)cursorKeyButton.CursorKeyType;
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

            // Writes the combo choice to the key before the picture is reset and the UI rebuilt,
            // so the choice is kept.
            UpdateDisplayCursorKeyButtonType();

            if (m_baseKeyButton.Image != null)
            {
                m_baseKeyButton.Image.Dispose();
                m_baseKeyButton.Image = null;
            }

            m_baseKeyButton.UseDefaultKeyImage = false;

            UpdateUI();
        }

        /// <summary>
        /// Nothing to reset here; the cursor type stays as set.
        /// </summary>
        internal override void SetToDefaults()
        {
        }

        private void cbxKeyType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateDisplayCursorKeyButtonType();
        }

        /// <summary>
        /// Copies the selected reading into the key, but only for a user change (m_bBusy clear), a
        /// valid index and a cursor key.
        /// </summary>
        private void UpdateDisplayCursorKeyButtonType()
        {
            if (m_bBusy == true)
            {
                return;
            }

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
