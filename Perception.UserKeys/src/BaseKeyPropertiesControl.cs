/*
 * Edits one key button or one title pane of a key container at a time. ConnectKeyButton and
 * ConnectTitle store the new target and clear the other kind of target, then call UpdateUI.
 * UpdateUI copies the target's values into the controls and swaps the tab pages to suit. Change
 * and click handlers write edits back to whichever target is connected. m_bBusy is set while
 * UpdateUI fills the controls, so those handlers do not write the values straight back. The
 * set-to-all buttons copy the current button's image or alignment, or the current title's height,
 * to every item in the same container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common;

namespace Perception.UserKeys
{
	public class BaseKeyPropertiesControl : UserControl
	{
        #region Member Variables

        #region Generic Member Variables
        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// True only while UpdateUI is filling the controls. The change handlers return early while
        /// it is set, so values copied from the target are not written back into it.
        /// </summary>
        protected bool m_bBusy = false;
        /// <summary>
        /// After any Connect call, at most one of this field and m_TitlePane is non-null. UpdateUI
        /// and the handlers use whichever one is set.
        /// </summary>
        protected BaseKeyButton m_baseKeyButton;
        protected TitlePane m_TitlePane;
        /// <summary>
        /// Static, so the filter the user last confirmed in the image dialog is shared by every
        /// instance. It stays -1 until a dialog has been confirmed with OK.
        /// </summary>
        private static int m_nFilterIndex = -1;
		private TextBox txtDataSource;
		private TextBox txtKeyButtonIndex;
		private Label label4;
		private TabControl tabControl1;
		private Label label8;
		private ComboBox cbxImageAlignment;
		private Label label6;
		private Button btnClearPicture;
		private PictureBox pictureBox1;
		private Button btnLoadImage;
		protected internal TabPage tabPageFunction;
		protected internal TabPage tabPageLayout;
		private Label label3;
		protected Label lblFunction;
		private Button btnSetImageAlignmentToAll;
		private CheckBox chkHide;
		protected internal TabPage tabPageText;
		private TextPropertiesControl textPropertiesControlButton;
        private TabPage tabPageTitle;
        private TextPropertiesControl textPropertiesControlTitle;
        private Label lblTitleHeight;
        private NumericUpDown nupTitleHeight;
        private Button btnRemoveTitle;
        private Button btnSetHeightToAllTitlePanes;
		private Button btnLoadDefaultBitmap;
        private Button btnImageSetToAll;
        
        #endregion

        #endregion        

        #region Constructor
		
        /// <summary>
		/// Constructor.
		/// </summary>
		public BaseKeyPropertiesControl()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

            // Starts with the first entry so the combo box is never left with no selection. No
            // button is connected yet, so the change handler does nothing.
            cbxImageAlignment.SelectedIndex = 0;
		}
		
        #endregion

		#region Properties

        /// <summary>
        /// DesignMode.
        /// </summary>
        protected bool DesignMode
        {
            // LicenseManager.UsageMode also reports design time in cases where base.DesignMode is
            // still false, such as while the control is being constructed.
            get
            {
                if (base.DesignMode == true)
                    return true;

                return System.ComponentModel.LicenseManager.UsageMode ==
                    System.ComponentModel.LicenseUsageMode.Designtime;
            }
        }
        

		#endregion // properties

		#region static methods
        
		/// <summary>
		/// Maps the nine alignments to combo positions row by row, top to bottom and left to right.
		/// For example, BottomLeft gives 6. Any value outside the nine gives 4, the MiddleCenter
		/// position.
		/// </summary>
		internal static int AlignmentToIndex(ContentAlignment aAlignment)
		{
			switch ( aAlignment)
			{
				case ContentAlignment.TopLeft:
					return 0;
				case ContentAlignment.TopCenter:
					return 1;
				case ContentAlignment.TopRight:
					return 2;
				case ContentAlignment.MiddleLeft:
					return 3;
				case ContentAlignment.MiddleCenter:
					return 4;
				case ContentAlignment.MiddleRight:
					return 5;
				case ContentAlignment.BottomLeft:
					return 6;
				case ContentAlignment.BottomCenter:
					return 7;
				case ContentAlignment.BottomRight:
					return 8;
				default:
					return 4;
			}

		}

		/// <summary>
		/// This is the inverse of AlignmentToIndex, so all nine values round-trip. Any index
		/// outside 0..8, including -1 for no selection, falls back to MiddleCenter.
		/// </summary>
		internal static ContentAlignment IndexToAlignment(int nIndex)
		{
			if (nIndex == 0)
				return ContentAlignment.TopLeft;
			if (nIndex == 1)
				return ContentAlignment.TopCenter;
			if (nIndex == 2)
				return ContentAlignment.TopRight;
			if (nIndex == 3)
				return ContentAlignment.MiddleLeft;
			if (nIndex == 4)
				return ContentAlignment.MiddleCenter;
			if (nIndex == 5)
				return ContentAlignment.MiddleRight;
			if (nIndex == 6)
				return ContentAlignment.BottomLeft;
			if (nIndex == 7)
				return ContentAlignment.BottomCenter;
			if (nIndex == 8)
				return ContentAlignment.BottomRight;

			return ContentAlignment.MiddleCenter;
		}

		#endregion

		#region Connect + UpdateUI methods

		// These are the external interface methods.
		internal void ConnectKeyButton(BaseKeyButton kButton)
		{
			// remember for UpdateUI method
			if (kButton != null)
			{
				// A null argument keeps the previously connected button, and UpdateUI below still
				// runs.
				m_baseKeyButton = kButton;
			}
			// inform child controls
			if (kButton != null)
				textPropertiesControlButton.ConnectTextProperties(kButton);
			
			// With the title pane cleared, UpdateTabPages shows the button pages and hides the
			// Title page.
			if (m_baseKeyButton != null)
				m_TitlePane = null;

			UpdateUI();
		}

		/// <summary>
		/// A null sender means the chosen row has no title yet. After a Yes, the container creates
		/// a pane at nRow. A No returns without changing or refreshing anything.
		/// </summary>
		internal void ConnectTitle(BaseKeyContainer KeyContainer, TitlePane sender, int nRow)
		{
			if (sender == null)
			{
				// must add new title!!!

				// ask for confirmation
				DialogResult dlr = PerceptionMessageBox.Show(this,
					String.Format("Do you want to add a title pane at this position (row {0})", nRow),
					this.Name, 
					MessageBoxButtons.YesNo, 
					MessageBoxIcon.Asterisk, 
					MessageBoxDefaultButton.Button2);

				if (dlr != DialogResult.Yes)
					return;

				// add title pane + connect
				m_TitlePane = KeyContainer.AddTitlePane(nRow);
			}
			else
				m_TitlePane = sender;
			// inform child controls
			if (m_TitlePane != null)
				textPropertiesControlTitle.ConnectTextProperties(m_TitlePane);
			// If AddTitlePane returns null, m_TitlePane ends up null and the previously connected
			// button is kept.
			if (m_TitlePane != null)
				m_baseKeyButton = null;
			UpdateUI();

		}

		protected virtual void UpdateUI()
		{

            try
            {
                // The finally block clears the flag even if reading the target throws, so later
                // user edits are not ignored.
                m_bBusy = true;

                if (m_baseKeyButton != null)
                {
                    chkHide.Visible = true;
                    this.txtKeyButtonIndex.Text = this.m_baseKeyButton.KeyIndex.ToString();
                    this.label4.Text = "Key#:";
                    this.txtDataSource.Text = m_baseKeyButton.DatasourceName;

                    this.pictureBox1.Image = m_baseKeyButton.Image;
                    this.cbxImageAlignment.SelectedIndex = AlignmentToIndex(m_baseKeyButton.ImageAlign);
                    chkHide.Checked = m_baseKeyButton.Hidden;
                }
                // This check is separate from the button block above, but the Connect methods
                // never leave both references set, so at most one block runs.
                if (m_TitlePane != null)
                {
                    chkHide.Visible = false;
                    this.nupTitleHeight.Value = m_TitlePane.Height;
                    this.txtKeyButtonIndex.Text = m_TitlePane.TitleRow.ToString();
                    label4.Text = "Title#:";
                }


                UpdateTabPages();
            }
            finally
            {
               m_bBusy = false;
            }
		}
        

		/// <summary>
		/// Pages are removed and re-added instead of hidden. Each Contains check makes a repeated
		/// call a no-op. When switching back from a title, the pages are re-added in the order
		/// Function, Text, Layout.
		/// </summary>
		private void UpdateTabPages()
		{
			// show / hide tab pages depending on whether a title pane is selected

			if (this.m_TitlePane == null)
			{
				if(this.tabControl1.TabPages.Contains(tabPageTitle))
					this.tabControl1.TabPages.Remove(tabPageTitle);
				if(this.tabControl1.TabPages.Contains(tabPageFunction) == false)
					this.tabControl1.TabPages.Add(tabPageFunction);
				if(this.tabControl1.TabPages.Contains(tabPageText) == false)
					this.tabControl1.TabPages.Add(tabPageText);
				if(this.tabControl1.TabPages.Contains(tabPageLayout) == false)
					this.tabControl1.TabPages.Add(tabPageLayout);
			}
			else
			{
				if(tabControl1.TabPages.Contains(tabPageTitle) == false)
					this.tabControl1.TabPages.Add(tabPageTitle);				
				if(this.tabControl1.TabPages.Contains(tabPageFunction) == true)
					this.tabControl1.TabPages.Remove(tabPageFunction);
				if(this.tabControl1.TabPages.Contains(tabPageText) == true)
					this.tabControl1.TabPages.Remove(tabPageText);
				if(this.tabControl1.TabPages.Contains(tabPageLayout) == true)
					this.tabControl1.TabPages.Remove(tabPageLayout);
			}
		}

		#endregion

		#region Child control events

		/// <summary>
		/// Every keystroke updates the button's DatasourceName, except while UpdateUI is filling
		/// the box.
		/// </summary>
		private void txtDataSource_TextChanged(object sender, System.EventArgs e)
		{
			if (m_bBusy)
				return;

			if (m_baseKeyButton != null)
				m_baseKeyButton.DatasourceName = this.txtDataSource.Text;
		}

        private void nupTitleHeight_ValueChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
                return;

            if (m_TitlePane != null)
            {
                // The new height is stored first, then the controls are refreshed. After that the
                // container relayouts so the neighbouring panes and buttons account for the new
                // height.
                m_TitlePane.Height = (int) nupTitleHeight.Value;
                UpdateUI();
                
                if ( m_TitlePane.KeyContainer != null)
                {
                    m_TitlePane.KeyContainer.ReLayout();
                }
            }            
        }

        private void cbxImageAlignment_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bBusy)
				return;

			// The combo position is converted through IndexToAlignment. For example, position 8
			// stores BottomRight.
			if (m_baseKeyButton != null)
				m_baseKeyButton.ImageAlign = IndexToAlignment(
					this.cbxImageAlignment.SelectedIndex);
		}

		/// <summary>
		/// The file filter is built from the GDI+ encoders installed on the machine, plus an
		/// all-files entry.
		/// </summary>
		private void btnLoadImage_Click(object sender, System.EventArgs e)
		{
			// show dialog to open images
			OpenFileDialog oDlg = new OpenFileDialog();

			oDlg.Filter = "";
			System.Drawing.Imaging.ImageCodecInfo[] info =
				System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();

			// show only REAL image files! ( supported by GDI+);
			// exclude all Mime types!
			// built filter on the fly
			string strSep = String.Empty;
			foreach ( System.Drawing.Imaging.ImageCodecInfo iif in info)
			{
				// The first eight characters are dropped and "Codec" becomes "Files". For example,
				// "Built-in PNG Codec" becomes " PNG Files", which Trim turns into "PNG Files".
				string strName = iif.CodecName.Substring(8).Replace("Codec", "Files").Trim();
				// Each entry has the form "Name (patterns)|patterns". strSep is empty only on the
				// first pass, so the filter never starts with a separator.
				oDlg.Filter = String.Format("{0}{1}{2} ({3})|{3}", 
                    oDlg.Filter, 
                    strSep, 
                    strName, 
                    iif.FilenameExtension);
				
                strSep = "|";
            }
			// The all-files entry comes last. Since FilterIndex is 1-based, its index is the
			// encoder count plus one.
			oDlg.Filter = String.Format("{0}{1}{2} ({3})|{3}", 
                oDlg.Filter, 
                strSep, 
                Properties.Resources.TXT_ALL_FILES, 
                "*.*");

			oDlg.DefaultExt = ".png";
			if (m_nFilterIndex > -1)
				oDlg.FilterIndex = m_nFilterIndex;

			if (oDlg.ShowDialog() != DialogResult.OK)
				return;

			m_nFilterIndex = oDlg.FilterIndex;
			string strFile = oDlg.FileName;

			try
			{
				// Image.FromFile throws OutOfMemoryException for files GDI+ cannot decode. In that
				// case the method returns and the preview keeps its previous image.
				this.pictureBox1.Image = Image.FromFile(strFile);
			}
			catch (OutOfMemoryException)
			{
				return;
			}

			// When busy, the preview already shows the new image, but the button is left
			// unchanged.
			if (m_bBusy)
				return;

            if (m_baseKeyButton != null)
            {
                // The button and the preview hold the same Image object. UseDefaultKeyImage is
                // turned off, the opposite of what SetDefaultImage does.
                m_baseKeyButton.Image = this.pictureBox1.Image;
                m_baseKeyButton.UseDefaultKeyImage = false;
            }
		}

		/// <summary>
		/// Disposes the button's image unless another button was given the same object through
		/// Set to all.
		/// </summary>
		protected virtual void btnClearPicture_Click(object sender, System.EventArgs e)
		{
            this.pictureBox1.Image = null;
            if (m_baseKeyButton != null)
            {
                if (m_baseKeyButton.Image != null)
                {
                    Image oldImage = m_baseKeyButton.Image;
                    // The image is detached before it is disposed, so the button never holds a
                    // disposed image.
                    m_baseKeyButton.Image = null;
                    if (!IsImageShared(oldImage))
                        oldImage.Dispose();
                }
                m_baseKeyButton.UseDefaultKeyImage = false;
            }
		}

		/// <summary>
		/// Compares references with every other button in the same container and returns on the
		/// first match. A button with no container counts as unshared.
		/// </summary>
		private bool IsImageShared(Image img)
		{
			if (m_baseKeyButton == null || m_baseKeyButton.KeyContainer == null)
				return false;
			for (int i = 0; i < m_baseKeyButton.KeyContainer.Buttons.Count; i++)
			{
				if (!object.ReferenceEquals(m_baseKeyButton.KeyContainer.Buttons[i], m_baseKeyButton) &&
					object.ReferenceEquals(m_baseKeyButton.KeyContainer.Buttons[i].Image, img))
					return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Only sets the flag and refreshes. UpdateUI then previews whatever Image the button
		/// reports.
		/// </summary>
		protected virtual  void SetDefaultImage()
		{
            // Does nothing when no button is connected.
            if (m_baseKeyButton == null)
                return;
            m_baseKeyButton.UseDefaultKeyImage = true;
            UpdateUI();
		}
        /// <summary>
        /// Empty here. Derived controls can override it.
        /// </summary>
        internal virtual void SetToDefaults()
        {
        }

        /// <summary>
        /// If the current button has an image, every button, including this one, receives that same
        /// Image object, which IsImageShared detects later. If it has none, each other button's
        /// image is disposed and cleared.
        /// </summary>
        private void btnImageSetToAll_Click(object sender, EventArgs e)
        {
            if (m_baseKeyButton == null) return;
            if (m_baseKeyButton.KeyContainer == null) return; 
            for(int i=0;i<m_baseKeyButton.KeyContainer.Buttons.Count;i++)
            {
                if (m_baseKeyButton.Image == null)
                {
                    if (m_baseKeyButton.KeyContainer.Buttons[i].Image != null)
                    {
                        m_baseKeyButton.KeyContainer.Buttons[i].Image.Dispose();
                        m_baseKeyButton.KeyContainer.Buttons[i].Image = null;
                    }
                }
                else
                {
                    m_baseKeyButton.KeyContainer.Buttons[i].Image = m_baseKeyButton.Image;
                }
            }
        }

        private void btnSetImageAlignmentToAll_Click(object sender, EventArgs e)
        {
            if (m_baseKeyButton == null) return;
            if (m_baseKeyButton.KeyContainer == null) return;
            for (int i = 0; i < m_baseKeyButton.KeyContainer.Buttons.Count; i++)
            {
                // Copies the current button's alignment to every button in its container,
                // including the current one.
                m_baseKeyButton.KeyContainer.Buttons[i].ImageAlign=m_baseKeyButton.ImageAlign;
            }
        }

        private void chkHide_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bBusy)
                return;

            // Skipped while UpdateUI is setting the checkbox from the button's Hidden value.
            if (m_baseKeyButton != null)
                m_baseKeyButton.Hidden = chkHide.Checked;
            
        }

        /// <summary>
        /// The container is kept in Kcon because m_TitlePane is cleared before reconnecting. The
        /// pane is removed by row before it is disposed. If buttons exist, connecting the first one
        /// also swaps the tab pages back. Otherwise no target is connected and the Title page stays
        /// showing.
        /// </summary>
        private void btnRemoveTitle_Click(object sender, EventArgs e)
        {
            if (m_TitlePane == null) return;
            if (m_TitlePane.KeyContainer == null) return;
            BaseKeyContainer Kcon = m_TitlePane.KeyContainer;

            m_TitlePane.KeyContainer.RemoveTitlePane(m_TitlePane.TitleRow);
            m_TitlePane.Dispose() ;
            m_TitlePane = null;
            if (Kcon.Buttons.Count > 0)
            {
                this.ConnectKeyButton(Kcon.Buttons[0]);
                Kcon.SetFocusToKey(1);
            }
        }

        private void btnSetHeightToAllTitlePanes_Click(object sender, EventArgs e)
        {
            if (m_TitlePane == null) return;
            if (m_TitlePane.KeyContainer == null) return;
            for ( int i=0;i< m_TitlePane.KeyContainer.TitlePanes.Count;i++)
            {
                // Includes the current pane. The single ReLayout runs only after every height has
                // been set.
                m_TitlePane.KeyContainer.TitlePanes[i].Height = m_TitlePane.Height;
            }
            m_TitlePane.KeyContainer.ReLayout();
        }

        private void btnLoadDefaultBitmap_Click(object sender, EventArgs e)
        {
            SetDefaultImage();
        }


        /// <summary>
        /// Only the designer container's components are disposed here. The connected button and
        /// title pane are left alone.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
        
        /// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseKeyPropertiesControl));
			this.lblFunction = new System.Windows.Forms.Label();
			this.txtKeyButtonIndex = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtDataSource = new System.Windows.Forms.TextBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageFunction = new System.Windows.Forms.TabPage();
			this.label3 = new System.Windows.Forms.Label();
			this.tabPageText = new System.Windows.Forms.TabPage();
			this.textPropertiesControlButton = new Perception.UserKeys.TextPropertiesControl();
			this.tabPageLayout = new System.Windows.Forms.TabPage();
			this.btnImageSetToAll = new System.Windows.Forms.Button();
			this.btnLoadDefaultBitmap = new System.Windows.Forms.Button();
			this.btnSetImageAlignmentToAll = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.cbxImageAlignment = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.btnClearPicture = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnLoadImage = new System.Windows.Forms.Button();
			this.tabPageTitle = new System.Windows.Forms.TabPage();
			this.btnSetHeightToAllTitlePanes = new System.Windows.Forms.Button();
			this.lblTitleHeight = new System.Windows.Forms.Label();
			this.nupTitleHeight = new System.Windows.Forms.NumericUpDown();
			this.btnRemoveTitle = new System.Windows.Forms.Button();
			this.textPropertiesControlTitle = new Perception.UserKeys.TextPropertiesControl();
			this.chkHide = new System.Windows.Forms.CheckBox();
			this.tabControl1.SuspendLayout();
			this.tabPageFunction.SuspendLayout();
			this.tabPageText.SuspendLayout();
			this.tabPageLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tabPageTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupTitleHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// lblFunction
			// 
			resources.ApplyResources(this.lblFunction, "lblFunction");
			this.lblFunction.Name = "lblFunction";
			// 
			// txtKeyButtonIndex
			// 
			resources.ApplyResources(this.txtKeyButtonIndex, "txtKeyButtonIndex");
			this.txtKeyButtonIndex.Name = "txtKeyButtonIndex";
			this.txtKeyButtonIndex.ReadOnly = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// txtDataSource
			// 
			resources.ApplyResources(this.txtDataSource, "txtDataSource");
			this.txtDataSource.Name = "txtDataSource";
			this.txtDataSource.TextChanged += new System.EventHandler(this.txtDataSource_TextChanged);
			// 
			// tabControl1
			// 
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Controls.Add(this.tabPageFunction);
			this.tabControl1.Controls.Add(this.tabPageText);
			this.tabControl1.Controls.Add(this.tabPageLayout);
			this.tabControl1.Controls.Add(this.tabPageTitle);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPageFunction
			// 
			this.tabPageFunction.Controls.Add(this.label3);
			this.tabPageFunction.Controls.Add(this.txtDataSource);
			this.tabPageFunction.Controls.Add(this.lblFunction);
			resources.ApplyResources(this.tabPageFunction, "tabPageFunction");
			this.tabPageFunction.Name = "tabPageFunction";
			this.tabPageFunction.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// tabPageText
			// 
			this.tabPageText.Controls.Add(this.textPropertiesControlButton);
			resources.ApplyResources(this.tabPageText, "tabPageText");
			this.tabPageText.Name = "tabPageText";
			this.tabPageText.UseVisualStyleBackColor = true;
			// 
			// textPropertiesControlButton
			// 
			resources.ApplyResources(this.textPropertiesControlButton, "textPropertiesControlButton");
			this.textPropertiesControlButton.Name = "textPropertiesControlButton";
			// 
			// tabPageLayout
			// 
			this.tabPageLayout.Controls.Add(this.btnImageSetToAll);
			this.tabPageLayout.Controls.Add(this.btnLoadDefaultBitmap);
			this.tabPageLayout.Controls.Add(this.btnSetImageAlignmentToAll);
			this.tabPageLayout.Controls.Add(this.label8);
			this.tabPageLayout.Controls.Add(this.cbxImageAlignment);
			this.tabPageLayout.Controls.Add(this.label6);
			this.tabPageLayout.Controls.Add(this.btnClearPicture);
			this.tabPageLayout.Controls.Add(this.pictureBox1);
			this.tabPageLayout.Controls.Add(this.btnLoadImage);
			resources.ApplyResources(this.tabPageLayout, "tabPageLayout");
			this.tabPageLayout.Name = "tabPageLayout";
			this.tabPageLayout.UseVisualStyleBackColor = true;
			// 
			// btnImageSetToAll
			// 
			resources.ApplyResources(this.btnImageSetToAll, "btnImageSetToAll");
			this.btnImageSetToAll.Name = "btnImageSetToAll";
			this.btnImageSetToAll.UseVisualStyleBackColor = true;
			this.btnImageSetToAll.Click += new System.EventHandler(this.btnImageSetToAll_Click);
			// 
			// btnLoadDefaultBitmap
			// 
			resources.ApplyResources(this.btnLoadDefaultBitmap, "btnLoadDefaultBitmap");
			this.btnLoadDefaultBitmap.Name = "btnLoadDefaultBitmap";
			this.btnLoadDefaultBitmap.UseVisualStyleBackColor = true;
			this.btnLoadDefaultBitmap.Click += new System.EventHandler(this.btnLoadDefaultBitmap_Click);
			// 
			// btnSetImageAlignmentToAll
			// 
			resources.ApplyResources(this.btnSetImageAlignmentToAll, "btnSetImageAlignmentToAll");
			this.btnSetImageAlignmentToAll.Name = "btnSetImageAlignmentToAll";
			this.btnSetImageAlignmentToAll.UseVisualStyleBackColor = true;
			this.btnSetImageAlignmentToAll.Click += new System.EventHandler(this.btnSetImageAlignmentToAll_Click);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// cbxImageAlignment
			// 
			this.cbxImageAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxImageAlignment.FormattingEnabled = true;
			this.cbxImageAlignment.Items.AddRange(new object[] {
            resources.GetString("cbxImageAlignment.Items"),
            resources.GetString("cbxImageAlignment.Items1"),
            resources.GetString("cbxImageAlignment.Items2"),
            resources.GetString("cbxImageAlignment.Items3"),
            resources.GetString("cbxImageAlignment.Items4"),
            resources.GetString("cbxImageAlignment.Items5"),
            resources.GetString("cbxImageAlignment.Items6"),
            resources.GetString("cbxImageAlignment.Items7"),
            resources.GetString("cbxImageAlignment.Items8")});
			resources.ApplyResources(this.cbxImageAlignment, "cbxImageAlignment");
			this.cbxImageAlignment.Name = "cbxImageAlignment";
			this.cbxImageAlignment.SelectedIndexChanged += new System.EventHandler(this.cbxImageAlignment_SelectedIndexChanged);
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// btnClearPicture
			// 
			resources.ApplyResources(this.btnClearPicture, "btnClearPicture");
			this.btnClearPicture.Name = "btnClearPicture";
			this.btnClearPicture.UseVisualStyleBackColor = true;
			this.btnClearPicture.Click += new System.EventHandler(this.btnClearPicture_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// btnLoadImage
			// 
			resources.ApplyResources(this.btnLoadImage, "btnLoadImage");
			this.btnLoadImage.Name = "btnLoadImage";
			this.btnLoadImage.UseVisualStyleBackColor = true;
			this.btnLoadImage.Click += new System.EventHandler(this.btnLoadImage_Click);
			// 
			// tabPageTitle
			// 
			this.tabPageTitle.Controls.Add(this.btnSetHeightToAllTitlePanes);
			this.tabPageTitle.Controls.Add(this.lblTitleHeight);
			this.tabPageTitle.Controls.Add(this.nupTitleHeight);
			this.tabPageTitle.Controls.Add(this.btnRemoveTitle);
			this.tabPageTitle.Controls.Add(this.textPropertiesControlTitle);
			resources.ApplyResources(this.tabPageTitle, "tabPageTitle");
			this.tabPageTitle.Name = "tabPageTitle";
			this.tabPageTitle.UseVisualStyleBackColor = true;
			// 
			// btnSetHeightToAllTitlePanes
			// 
			resources.ApplyResources(this.btnSetHeightToAllTitlePanes, "btnSetHeightToAllTitlePanes");
			this.btnSetHeightToAllTitlePanes.Name = "btnSetHeightToAllTitlePanes";
			this.btnSetHeightToAllTitlePanes.UseVisualStyleBackColor = true;
			this.btnSetHeightToAllTitlePanes.Click += new System.EventHandler(this.btnSetHeightToAllTitlePanes_Click);
			// 
			// lblTitleHeight
			// 
			resources.ApplyResources(this.lblTitleHeight, "lblTitleHeight");
			this.lblTitleHeight.Name = "lblTitleHeight";
			// 
			// nupTitleHeight
			// 
			resources.ApplyResources(this.nupTitleHeight, "nupTitleHeight");
			this.nupTitleHeight.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.nupTitleHeight.Name = "nupTitleHeight";
			this.nupTitleHeight.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.nupTitleHeight.ValueChanged += new System.EventHandler(this.nupTitleHeight_ValueChanged);
			// 
			// btnRemoveTitle
			// 
			resources.ApplyResources(this.btnRemoveTitle, "btnRemoveTitle");
			this.btnRemoveTitle.Name = "btnRemoveTitle";
			this.btnRemoveTitle.UseVisualStyleBackColor = true;
			this.btnRemoveTitle.Click += new System.EventHandler(this.btnRemoveTitle_Click);
			// 
			// textPropertiesControlTitle
			// 
			resources.ApplyResources(this.textPropertiesControlTitle, "textPropertiesControlTitle");
			this.textPropertiesControlTitle.Name = "textPropertiesControlTitle";
			// 
			// chkHide
			// 
			resources.ApplyResources(this.chkHide, "chkHide");
			this.chkHide.Name = "chkHide";
			this.chkHide.UseVisualStyleBackColor = true;
			this.chkHide.CheckedChanged += new System.EventHandler(this.chkHide_CheckedChanged);
			// 
			// BaseKeyPropertiesControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkHide);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.txtKeyButtonIndex);
			this.Controls.Add(this.label4);
			this.Name = "BaseKeyPropertiesControl";
			this.tabControl1.ResumeLayout(false);
			this.tabPageFunction.ResumeLayout(false);
			this.tabPageFunction.PerformLayout();
			this.tabPageText.ResumeLayout(false);
			this.tabPageLayout.ResumeLayout(false);
			this.tabPageLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tabPageTitle.ResumeLayout(false);
			this.tabPageTitle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nupTitleHeight)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	
	}
}
