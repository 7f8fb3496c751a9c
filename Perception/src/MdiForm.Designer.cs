using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Perception.Common;
using Perception.Controls;
using Perception.Controls.Generic;
using Perception.Core.ExtensionMethods;
using Perception.Dialogs;
using Perception.DXperience;

namespace Perception
{
	internal class MdiForm : PerceptionForm
	{
		private ISheet m_Sheet;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Properties
		internal ISheet Sheet
		{
			get { return m_Sheet; }
			set { m_Sheet = value; }
		}
		#endregion
		private bool m_bShowCloseConfirmation = true;
		#region Methods
		public MdiForm()
		{
			InitializeComponent();
		}

		public void InitializeForm(ISheet Sheet)
		{
			m_Sheet = Sheet;
			Text = m_Sheet.UserName;
			Icon = m_Sheet.Icon;
			Size = SystemInformation.PrimaryMonitorMaximizedWindowSize;
			UserControl c = m_Sheet as UserControl;
			Controls.Add(c);

			m_Sheet.UserNameChanged += Sheet_UserNameChanged;
			c.Disposed += OnSheetDisposed;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			this.QueueOnUI(() => UpdateSize());
		}

		private void UpdateSize()
		{
			UserControl sheet = Sheet as UserControl;
			if (sheet == null)
				return;
			if (sheet.Left != 0 || sheet.Top != 0)
				sheet.Location = new Point(0, 0);
			sheet.Size = ClientSize;
		}

		void OnSheetDisposed(object sender, EventArgs e)
		{
			UnhookSheet();
			m_Sheet = null;
		}

		void UnhookSheet()
		{
			if (Sheet != null)
			{
				Sheet.UserNameChanged -= Sheet_UserNameChanged;
			}
		}

		public void Close(bool AskConfirmation)
		{
			m_bShowCloseConfirmation = AskConfirmation;
			Close();
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (Disposing || IsDisposed)
				return;

			FormBorderStyle borderStyle = FormBorderStyle;
			if (borderStyle != FormBorderStyle.None)
				FormBorderStyle = FormBorderStyle.None;
		}
#endregion

		#region Event handlers
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			var sheet = m_Sheet;
			if (sheet == null)
				return;

			if (m_bShowCloseConfirmation && e.CloseReason != CloseReason.ApplicationExitCall && e.CloseReason != CloseReason.MdiFormClosing)
			{
				Type t = sheet.GetType();
				bool isRemovable = typeof(IRemovableSheet).IsAssignableFrom(t);
				ManuallyCreateType createType = Misc.IsManuallyCreatableSheet(t);
				if (createType == ManuallyCreateType.Close || isRemovable)
				{
					string name = Regex.Replace(sheet.UserName, "&", "&&");
					string strMessage = string.Format(Properties.Resources.IDS_CONFIRM_DELETE_SHEET, name, Environment.NewLine);
					DialogResult dr = PerceptionMessageBox.Show(this, strMessage, Application.ProductName,
						PerceptionMessageBoxButtons.RetryCancel, PerceptionMessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					e.Cancel = dr == DialogResult.Cancel;
				}
				else
				{
					e.Cancel = true;
				}
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			ISheet sheet = m_Sheet;
			if (sheet != null)
			{
				SheetManager.Instance.Destroy(sheet);
			}
			base.OnFormClosed(e);
		}

		void Sheet_UserNameChanged(object Sender, EventArgs E)
		{
			if (InvokeRequired)
			{
				Invoke(new EventHandler(Sheet_UserNameChanged), new object[] { Sender, E });
				return;
			}
			ISheet sheet = Sender as ISheet;
			if (sheet == null)
				return;
			Text = sheet.UserName;
			if (Icon != sheet.Icon)
			{
				Icon = sheet.Icon;
				Workbook wb = MdiParent as Workbook;
				var tab = wb?.DXperience?.TabbedMdi?.FindTab(sheet);
				if (tab != null)
				{
					tab.Image?.Dispose();
					tab.Image = Common.ImageHelper.GetResizedImageFromIcon(tab.MdiChild.Icon, 16, 16);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();

				UnhookSheet();
				m_Sheet = null;
			}
			if (IsHandleCreated)
				this.DestroyHandle();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MdiForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(460, 400);
			this.Name = "MdiForm";
			this.Text = "MdiForm";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
