/*
 * A small WinForms strip that shows a link icon, a time icon and the time of the active cursor of
 * a linked time display. Setting LinkedDisplayName looks up the display by name, shows or hides
 * the control, and relinks through LinkToScope only when the looked-up display differs from the
 * current one. The cursor handlers and SetReviewTime format a cursor time against the linked
 * display and write it to the label on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Conversion;
using Perception.Core.ExtensionMethods;
using Perception.Components;
using Perception.Interfaces;
using Perception.PowerWizard.Properties;
using TimeDisplayLib;
using TimeView;

namespace Perception.PowerWizard
{
	public partial class TimeLinkControl : PropertyChangedControl, ILinkedDisplayProvider
	{
		/// <summary>
		/// Compared by reference in the setter; null makes the getter return an empty name.
		/// </summary>
		private ITimeDisplay _linkedDisplay;
		/// <summary>
		/// While null, SetReviewTime() and both cursor handlers return without touching the label.
		/// </summary>
		private CDCursors _verticalCursors;

		private IContainer components;
		private TableLayoutPanel tlpLink;
		private PictureBox pbLink;
		private PictureBox pbTime;
		private ToolTip toolTip;
		private Label lblTime;

		public TimeLinkControl()
		{
			InitializeComponent();
		}

		protected override void OnDisposed(object sender, EventArgs e)
		{
			// Clearing the name runs the setter, which hides the control and passes the lookup
			// result to LinkToScope.
			LinkedDisplayName = string.Empty;
		}

		public string LinkedDisplayName
		{
			set
			{
				ITimeDisplay timeDisplay = DisplayHelper.GetDisplay(value);
				// Visibility is set before the equality check, so it follows the name even when
				// the display stays the same.
				Visible = !string.IsNullOrEmpty(value);
				if (_linkedDisplay == timeDisplay)
				{
					return;
				}
				LinkToScope(timeDisplay);
				// The tooltip uses the name as passed, and it and the notification are skipped
				// when the lookup returns the already linked display.
				this.toolTip.SetToolTip(this.pbLink, string.Format(Resources.IDS_LINKED_TO, value));
				NotifyPropertyChanged("LinkedDisplayName");
			}
			get
			{
				// An unlinked control reports an empty name.
				if (_linkedDisplay == null)
				{
					return string.Empty;
				}
				return _linkedDisplay.UserName;
			}
		}

		private void SetReviewTime()
		{
			if (_verticalCursors == null)
			{
				return;
			}
			double time = _verticalCursors.ActiveItem.time;
			SetReviewTime(time);
		}

		private void SetReviewTime(double reviewTime)
		{
			string strText = FloatingPoint.InvalidValue;
			// A NaN time shows FloatingPoint.InvalidValue instead of a formatted value.
			if (!double.IsNaN(reviewTime))
			{
				strText = DisplayHelper.ConvertDisplayTimeToString(_linkedDisplay, reviewTime, 7);
			}
			// Formatting runs on the calling thread; only the label assignment goes through
			// InvokeOnUI.
			this.InvokeOnUI(delegate
			{
				UpdateTime(strText);
			});
		}

		private void UpdateTime(string strText)
		{
			this.lblTime.Text = strText;
		}

		private void Cursors_TimeChanged(int lNo, double time)
		{
			if (_verticalCursors == null)
			{
				return;
			}
			// Moves of cursors that are not active leave the label unchanged.
			if (_verticalCursors.ActiveIndex == lNo)
			{
				SetReviewTime(time);
			}
		}

		private void Cursors_ActiveChanged(int lNo)
		{
			if (_verticalCursors == null)
			{
				return;
			}
			// Unlike TimeChanged, no ActiveIndex check is made, so the newly activated cursor's
			// time is shown directly.
			double time = _verticalCursors[lNo].time;
			SetReviewTime(time);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// This also disposes the tooltip, which was created with components as its
				// container.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.tlpLink = new TableLayoutPanel();
			this.pbLink = new PictureBox();
			this.pbTime = new PictureBox();
			this.lblTime = new Label();
			this.toolTip = new ToolTip(this.components);
			this.tlpLink.SuspendLayout();
			((ISupportInitialize)this.pbLink).BeginInit();
			((ISupportInitialize)this.pbTime).BeginInit();
			this.SuspendLayout();
			// 
			// tlpLink
			// 
			this.tlpLink.AutoSize = true;
			this.tlpLink.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tlpLink.ColumnCount = 3;
			this.tlpLink.ColumnStyles.Add(new ColumnStyle());
			this.tlpLink.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			this.tlpLink.ColumnStyles.Add(new ColumnStyle());
			this.tlpLink.Controls.Add(this.pbLink, 0, 0);
			this.tlpLink.Controls.Add(this.pbTime, 1, 0);
			this.tlpLink.Controls.Add(this.lblTime, 2, 0);
			this.tlpLink.Dock = DockStyle.Fill;
			this.tlpLink.Location = new Point(0, 0);
			this.tlpLink.Name = "tlpLink";
			this.tlpLink.RowCount = 1;
			this.tlpLink.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tlpLink.Size = new Size(56, 20);
			this.tlpLink.TabIndex = 7;
			// 
			// pbLink
			// 
			this.pbLink.BackColor = SystemColors.Info;
			this.pbLink.BackgroundImage = Resources.LinkSmall_16x16;
			this.pbLink.BackgroundImageLayout = ImageLayout.Center;
			this.pbLink.Dock = DockStyle.Fill;
			this.pbLink.ImeMode = ImeMode.NoControl;
			this.pbLink.Location = new Point(0, 0);
			this.pbLink.Margin = new Padding(0);
			this.pbLink.Name = "pbLink";
			this.pbLink.Size = new Size(30, 20);
			this.pbLink.TabIndex = 0;
			this.pbLink.TabStop = false;
			// 
			// pbTime
			// 
			this.pbTime.BackgroundImage = Resources.time_icon_for_header_16x16;
			this.pbTime.BackgroundImageLayout = ImageLayout.Center;
			this.pbTime.Dock = DockStyle.Fill;
			this.pbTime.ImeMode = ImeMode.NoControl;
			this.pbTime.Location = new Point(30, 0);
			this.pbTime.Margin = new Padding(0);
			this.pbTime.Name = "pbTime";
			this.pbTime.Size = new Size(20, 20);
			this.pbTime.TabIndex = 1;
			this.pbTime.TabStop = false;
			// 
			// lblTime
			// 
			this.lblTime.AutoSize = true;
			this.lblTime.Dock = DockStyle.Fill;
			this.lblTime.Location = new Point(53, 0);
			this.lblTime.Name = "lblTime";
			this.lblTime.Size = new Size(1, 20);
			this.lblTime.TabIndex = 2;
			this.lblTime.TextAlign = ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.lblTime, "Time of the active cursor in the linked display");
			// 
			// TimeLinkControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tlpLink);
			this.Name = "TimeLinkControl";
			this.Size = new Size(56, 20);
			this.tlpLink.ResumeLayout(false);
			this.tlpLink.PerformLayout();
			((ISupportInitialize)this.pbLink).EndInit();
			((ISupportInitialize)this.pbTime).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
