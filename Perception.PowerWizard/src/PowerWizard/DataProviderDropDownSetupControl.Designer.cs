using System.ComponentModel;
using System.Windows.Forms;
using Perception.Controls.Extended_Controls;

namespace Perception.PowerWizard
{
	// ReSharper disable once InconsistentNaming
	partial class DataProviderDropDownSetupControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataProviderDropDownSetupControl));
			this.tvDataSources = new Perception.Controls.Extended_Controls.ThreeStateTreeView();
			this.SuspendLayout();
			// 
			// tvDataSources
			// 
			resources.ApplyResources(this.tvDataSources, "tvDataSources");
			this.tvDataSources.Name = "tvDataSources";
			// 
			// DataProviderDropDownSetupControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tvDataSources);
			this.Name = "DataProviderDropDownSetupControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);

		}

		protected ThreeStateTreeView tvDataSources;
		#endregion
	}
}
