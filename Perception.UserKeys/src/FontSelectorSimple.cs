/*
 * Shows the chosen font's name and size in a label next to a button that opens a font dialog.
 * OnFontChanged is raised when the user accepts a font, or when the label text changes outside
 * SetFont. The m_bBusy flag suppresses the label-driven event while SetFont rewrites the label
 * itself, so a choice made in the dialog raises the event only once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Perception.UserKeys
{
    public partial class FontSelectorSimple : UserControl
    {
        #region Event delegates
        public event System.EventHandler OnFontChanged;
        #endregion
        
        private Font       m_Font;
        private FontDialog m_FontDialog = new FontDialog();
        /// <summary>
        /// True only while SetFont runs; lblFont_TextChanged reads it.
        /// </summary>
        private bool       m_bBusy = false;

        [Description("Selected font")]
        public Font SelectedFont
        {
            get { return m_Font; }
            set
            {
                m_Font = value;
                SetFont(m_Font);                
            }
        }
        
        [Description("Text at select Button")]
        public string SelectedButtonText
        {
            get { return btnFont.Text; }
            set { btnFont.Text = value; }
        }

        [Description("Label text before font name")]
        public string FontLabel
        {
            get { return lblFontLabel.Text; }
            set { lblFontLabel.Text = value; }
        }

        [Description("Position of the font name text")]
        public int LblFontLeftPosition
        {
            get { return lblFont.Left; }
            // Keeps a 10-pixel gap before the button: with the button at 287 and Left set to 58,
            // Width becomes 219.
            set { lblFont.Left = value;  lblFont.Width = btnFont.Left - lblFont.Left - 10; }
        }

        public FontSelectorSimple()
        {
            InitializeComponent();
            m_Font = Font;
            m_FontDialog.ShowEffects = false;
            m_FontDialog.ShowApply   = false;
            m_FontDialog.ShowColor   = false;
        }

        private void SetFont(Font newFont)
        {
            m_bBusy = true;
            try
            {
                // Display font
                lblFont.Text = newFont.Name + " " + newFont.SizeInPoints.ToString() + "pt";
                // Draws the name in the chosen family and style but at the dialog font's size, so
                // the label's height does not follow the selected size.
                lblFont.Font = new Font(newFont.FontFamily, SystemFonts.DialogFont.SizeInPoints, newFont.Style);
            }
            finally
            {
                m_bBusy = false;
            }
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            m_FontDialog.Font = m_Font;
            DialogResult result = m_FontDialog.ShowDialog(this);
            
            if (result == DialogResult.OK)
            {
                // Goes through the property so the label is refreshed, then raises the event
                // explicitly.
                SelectedFont = m_FontDialog.Font;
                
                // Raise event
                if (OnFontChanged != null) OnFontChanged(this, new EventArgs());
            }
        }

        private void lblFont_TextChanged(object sender, EventArgs e)
        {
            if (!m_bBusy)
            {
                // Raise event
                if (OnFontChanged != null) OnFontChanged(this, new EventArgs());
            }
        }
    }
}
