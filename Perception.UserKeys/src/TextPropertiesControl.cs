/*
 * Edits the text, help text, font and alignment of one ITextProperties target, and can push its
 * font or alignment to all title panes or all buttons of the target's key container.
 * ConnectTextProperties sets the target and fills the controls. While they are filled m_bBusy is
 * raised, so the change handlers do not write the values back. Otherwise every handler writes
 * straight to the target, with no apply or cancel step here. Alignment is converted between combo
 * index and value by the BaseKeyPropertiesControl helpers.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Perception.UserKeys
{
    public class TextPropertiesControl : UserControl
    {
        private ITextProperties m_TextProperties;
        /// <summary>
        /// True only while UpdateUI fills the controls; each change handler returns early while it
        /// is set.
        /// </summary>
        protected bool m_bBusy;
        private IContainer components;
        private Button btnSetFontToAll;
        private Button btnSetTextAlignmentToAll;
        private ComboBox cbxTextAlignment;
        private Label label7;
        private TextBox txtKeyText;
        private Label label5;
        private TextBox txtHelpText;
        private Label label2;
        private FontSelectorSimple fontSelector;

        public TextPropertiesControl()
        {
            InitializeComponent();

            // Shows the first alignment entry before any target is connected; the handler this
            // raises does nothing because the target is still null.
            cbxTextAlignment.SelectedIndex = 0;
        }

        /// <summary>
        /// Passing null leaves the controls showing their previous values, because UpdateUI returns
        /// early.
        /// </summary>
        internal void ConnectTextProperties(ITextProperties aTextProperties)
        {
            m_TextProperties = aTextProperties;
            UpdateUI();
        }

        private void UpdateUI()
        {
            if (m_TextProperties == null)
            {
                return;
            }

            // The finally clears the flag even if a getter throws, so later user edits are not
            // ignored.
            try
            {
                m_bBusy = true;

                fontSelector.SelectedFont = m_TextProperties.Font;
                txtKeyText.Text = m_TextProperties.Text;
                txtHelpText.Text = m_TextProperties.HelpText;

                // Setting the index raises SelectedIndexChanged; m_bBusy keeps that from writing
                // back to the target.
                cbxTextAlignment.SelectedIndex = BaseKeyPropertiesControl.AlignmentToIndex(m_TextProperties.TextAlign);
            }
            finally
            {
                m_bBusy = false;
            }
        }

        /// <summary>
        /// Writes on every keystroke, so the target always matches the box.
        /// </summary>
        private void txtKeyText_TextChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                m_TextProperties.Text = txtKeyText.Text;
            }
        }

        private void cbxTextAlignment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                m_TextProperties.TextAlign = BaseKeyPropertiesControl.IndexToAlignment(cbxTextAlignment.SelectedIndex);
            }
        }

        private void fontSelector_OnFontChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                m_TextProperties.Font = fontSelector.SelectedFont;
            }
        }

        private void txtHelpText_TextChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                m_TextProperties.HelpText = txtHelpText.Text;
            }
        }

        /// <summary>
        /// Copies the target's current alignment to every title pane of its container when the
        /// target is a title pane, and to every button otherwise; for example, a centered button in
        /// a container of four buttons makes all four centered.
        /// </summary>
        private void btnSetTextAlignmentToAll_Click(object sender, EventArgs e)
        {
            if (m_TextProperties == null)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                ITextProperties props = m_TextProperties;
                // A target without a container has nothing to copy to.
                if (props.KeyContainer == null)
                {
                    return;
                }

                var pane = m_TextProperties as ITitlePane;
                if (pane != null)
                {
                    for (int i = 0; i < props.KeyContainer.TitlePanes.Count; i++)
                    {
                        props.KeyContainer.TitlePanes[i].TextAlign = props.TextAlign;
                    }
                }
                else
                {
                    for (int i = 0; i < props.KeyContainer.Buttons.Count; i++)
                    {
                        props.KeyContainer.Buttons[i].TextAlign = props.TextAlign;
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as alignment, but for the target's Font, assigned to each title pane or
        /// each button.
        /// </summary>
        private void btnSetFontToAll_Click(object sender, EventArgs e)
        {
            if (m_TextProperties == null)
            {
                return;
            }

            if (m_TextProperties != null)
            {
                ITextProperties props = m_TextProperties;
                if (props.KeyContainer == null)
                {
                    return;
                }

                var pane = m_TextProperties as ITitlePane;
                if (pane != null)
                {
                    for (int i = 0; i < props.KeyContainer.TitlePanes.Count; i++)
                    {
                        props.KeyContainer.TitlePanes[i].Font = props.Font;
                    }
                }
                else
                {
                    for (int i = 0; i < props.KeyContainer.Buttons.Count; i++)
                    {
                        props.KeyContainer.Buttons[i].Font = props.Font;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The default font set here is replaced as soon as a target is connected.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (TextPropertiesControl));
            btnSetFontToAll = new Button();
            btnSetTextAlignmentToAll = new Button();
            cbxTextAlignment = new ComboBox();
            label7 = new Label();
            txtKeyText = new TextBox();
            label5 = new Label();
            txtHelpText = new TextBox();
            label2 = new Label();
            fontSelector = new FontSelectorSimple();
            SuspendLayout();
            // 
            // btnSetFontToAll
            // 
            resources.ApplyResources(btnSetFontToAll, "btnSetFontToAll");
            btnSetFontToAll.Name = "btnSetFontToAll";
            btnSetFontToAll.UseVisualStyleBackColor = true;
            btnSetFontToAll.Click += btnSetFontToAll_Click;
            // 
            // btnSetTextAlignmentToAll
            // 
            resources.ApplyResources(btnSetTextAlignmentToAll, "btnSetTextAlignmentToAll");
            btnSetTextAlignmentToAll.Name = "btnSetTextAlignmentToAll";
            btnSetTextAlignmentToAll.UseVisualStyleBackColor = true;
            btnSetTextAlignmentToAll.Click += btnSetTextAlignmentToAll_Click;
            // 
            // cbxTextAlignment
            // 
            cbxTextAlignment.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxTextAlignment.FormattingEnabled = true;
            cbxTextAlignment.Items.AddRange(new object[]
                                                {
                                                    resources.GetString("cbxTextAlignment.Items"),
                                                    resources.GetString("cbxTextAlignment.Items1"),
                                                    resources.GetString("cbxTextAlignment.Items2"),
                                                    resources.GetString("cbxTextAlignment.Items3"),
                                                    resources.GetString("cbxTextAlignment.Items4"),
                                                    resources.GetString("cbxTextAlignment.Items5"),
                                                    resources.GetString("cbxTextAlignment.Items6"),
                                                    resources.GetString("cbxTextAlignment.Items7"),
                                                    resources.GetString("cbxTextAlignment.Items8")
                                                });
            resources.ApplyResources(cbxTextAlignment, "cbxTextAlignment");
            cbxTextAlignment.Name = "cbxTextAlignment";
            cbxTextAlignment.SelectedIndexChanged += cbxTextAlignment_SelectedIndexChanged;
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // txtKeyText
            // 
            resources.ApplyResources(txtKeyText, "txtKeyText");
            txtKeyText.Name = "txtKeyText";
            txtKeyText.TextChanged += txtKeyText_TextChanged;
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // txtHelpText
            // 
            resources.ApplyResources(txtHelpText, "txtHelpText");
            txtHelpText.Name = "txtHelpText";
            txtHelpText.TextChanged += txtHelpText_TextChanged;
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // fontSelector
            // 
            fontSelector.FontLabel = "Font:";
            fontSelector.LblFontLeftPosition = 135;
            resources.ApplyResources(fontSelector, "fontSelector");
            fontSelector.Name = "fontSelector";
            fontSelector.SelectedButtonText = "&Select...";
            fontSelector.SelectedFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            fontSelector.OnFontChanged += fontSelector_OnFontChanged;
            // 
            // TextPropertiesControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(btnSetFontToAll);
            Controls.Add(btnSetTextAlignmentToAll);
            Controls.Add(cbxTextAlignment);
            Controls.Add(label7);
            Controls.Add(txtKeyText);
            Controls.Add(label5);
            Controls.Add(txtHelpText);
            Controls.Add(label2);
            Controls.Add(fontSelector);
            Name = "TextPropertiesControl";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
