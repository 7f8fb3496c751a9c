/*
 * Provides a WinForms user control with five check boxes, each bound to one of five abstract
 * boolean properties, and leaves derived classes to decide where each value is stored. The
 * constructor creates the controls, sets localized tooltips and copies the current property values
 * into the check boxes. Only after that does it attach the CheckedChanged handlers, which write a
 * box's new state back to its property. PreferencesPropertyChanged is the reverse path: derived
 * classes call it with a property name, and it pushes that property's current value into the
 * matching check box. Disposal detaches the handlers and disposes the designer container.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;
using Perception.PowerWizard.Properties;

namespace Perception.PowerWizard
{
	public abstract class SetupUIBehaviorBase : UserControl
	{
		#region Construction & Destruction

		public SetupUIBehaviorBase()
		{
			// The controls must exist before InitUI and SetupUI touch them.
			InitializeComponent();

			InitUI();

			// SetupUI reads the abstract properties from inside the base constructor, so a derived
			// override runs before the derived constructor body has run. SetupUIBehaviorDefault's
			// fields are still false at this point, and it calls SetupUI again through
			// LoadDefaults.
			SetupUI();

			// Hooking after SetupUI means the initial Checked assignments do not run the handlers
			// that write back into the properties.
			HookUIControls();

			Disposed += OnDisposed;
		}

		private void OnDisposed(object sender, System.EventArgs e)
		{
			UnhookUIControls();
		}

		#endregion

		#region Fields

		private System.ComponentModel.IContainer components;
		private CheckBox cbShowSetupOnDoubleClick;
		private ToolTip toolTip;
		private CheckBox cbUseColoredMeters;
		private CheckBox cbShowResourceUsage;
		private CheckBox cbUseDigitalMeters;
		private CheckBox cbUseShortenedMeterNames;

		#endregion

		#region Properties

		protected abstract bool ShowSetupOnDoubleClick { get; set; }
		protected abstract bool ShowResourceUsage { get; set; }
		protected abstract bool UseColoredMeters { get; set; }
		protected abstract bool UseDigitalMeters { get; set; }
		protected abstract bool UseShortenedMeterNames { get; set; }

		#endregion

		#region Methods

		private void InitUI()
		{
			this.InvokeOnUI(() =>
			{
				// Environment.NewLine is passed as the format argument, so any {0} in this
				// resource becomes a line break.
				string tipValue = string.Format(Properties.Resources.IDS_TOOLTIP_SHOW_PROPERTIES_WINDOW, Environment.NewLine);
				toolTip.SetToolTip(cbShowSetupOnDoubleClick, tipValue);

				tipValue = Properties.Resources.IDS_TOOLTIP_SHOW_RESOURCE_USAGE;
				toolTip.SetToolTip(cbShowResourceUsage, tipValue);

				tipValue = Properties.Resources.IDS_TOOLTIP_USE_COLORED_METERS;
				toolTip.SetToolTip(cbUseColoredMeters, tipValue);

                tipValue = Properties.Resources.IDS_TOOLTIP_USE_DIGITAL_METERS;
                toolTip.SetToolTip(cbUseDigitalMeters, tipValue);

                tipValue = Properties.Resources.IDS_TOOLTIP_USE_SHORTENED_METER_NAMES;
                toolTip.SetToolTip(cbUseShortenedMeterNames, tipValue);
            });
        }

		/// <summary>
		/// Copies each abstract property into its check box. Once the handlers are hooked, setting
		/// Checked to a different value raises CheckedChanged, which writes that same value back to
		/// the property.
		/// </summary>
		protected virtual void SetupUI()
        {
            cbShowSetupOnDoubleClick.Checked = ShowSetupOnDoubleClick;
            cbShowResourceUsage.Checked = ShowResourceUsage;
			cbUseColoredMeters.Checked = UseColoredMeters;
			cbUseDigitalMeters.Checked = UseDigitalMeters;
			cbUseShortenedMeterNames.Checked = UseShortenedMeterNames;
        }

		private void HookUIControls()
		{
			// Removing first keeps each handler attached at most once if this method is called
			// again. Removing a handler that was never added has no effect.
			UnhookUIControls();

			cbShowSetupOnDoubleClick.CheckedChanged += new EventHandler(cbShowSetupOnDoubleClick_CheckedChanged);
			cbShowResourceUsage.CheckedChanged += new EventHandler(cbShowResourceUsage_CheckedChanged);
			cbUseColoredMeters.CheckedChanged += new EventHandler(cbUseColoredMeters_CheckedChanged);
            cbUseDigitalMeters.CheckedChanged += new EventHandler(cbUseDigitalMeters_CheckedChanged);
            cbUseShortenedMeterNames.CheckedChanged += new EventHandler(cbUseShortenedMeterNames_CheckedChanged);
        }

		private void UnhookUIControls()
		{
			cbShowSetupOnDoubleClick.CheckedChanged -= new EventHandler(cbShowSetupOnDoubleClick_CheckedChanged);
			cbShowResourceUsage.CheckedChanged -= new EventHandler(cbShowResourceUsage_CheckedChanged);
			cbUseColoredMeters.CheckedChanged -= new EventHandler(cbUseColoredMeters_CheckedChanged);
            cbUseDigitalMeters.CheckedChanged -= new EventHandler(cbUseDigitalMeters_CheckedChanged);
            cbUseShortenedMeterNames.CheckedChanged -= new EventHandler(cbUseShortenedMeterNames_CheckedChanged);
        }

        private void cbShowSetupOnDoubleClick_CheckedChanged(object sender, EventArgs e)
		{
			ShowSetupOnDoubleClick = cbShowSetupOnDoubleClick.Checked;
		}

		private void cbShowResourceUsage_CheckedChanged(object sender, EventArgs e)
		{
			ShowResourceUsage = cbShowResourceUsage.Checked;
		}

		private void cbUseColoredMeters_CheckedChanged(object sender, EventArgs e)
		{
			UseColoredMeters = cbUseColoredMeters.Checked;
		}

        private void cbUseDigitalMeters_CheckedChanged(object sender, EventArgs e)
        {
            UseDigitalMeters = cbUseDigitalMeters.Checked;
        }

        private void cbUseShortenedMeterNames_CheckedChanged(object sender, EventArgs e)
        {
            UseShortenedMeterNames = cbUseShortenedMeterNames.Checked;
        }

        /// <summary>
        /// Derived classes call this with a local property name; unknown names are ignored. The
        /// ShowSetupOnDoubleClick handler is detached while its box is updated, so the assignment
        /// cannot write the value back. For the other four boxes, a change of Checked does run the
        /// handler, which stores the value the property just returned.
        /// </summary>
        protected void PreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ShowSetupOnDoubleClick):
					cbShowSetupOnDoubleClick.CheckedChanged -= new EventHandler(cbShowSetupOnDoubleClick_CheckedChanged);
					cbShowSetupOnDoubleClick.Checked = ShowSetupOnDoubleClick;
					cbShowSetupOnDoubleClick.CheckedChanged += new EventHandler(cbShowSetupOnDoubleClick_CheckedChanged);
					break;
				case nameof(ShowResourceUsage):
					cbShowResourceUsage.Checked = ShowResourceUsage;
					break;
				case nameof(UseColoredMeters):
					cbUseColoredMeters.Checked = UseColoredMeters;
					break;
                case nameof(UseDigitalMeters):
                    cbUseDigitalMeters.Checked = UseDigitalMeters;
                    break;
                case nameof(UseShortenedMeterNames):
                    cbUseShortenedMeterNames.Checked = UseShortenedMeterNames;
                    break;
			}
		}

		/// <summary>
		/// components owns the ToolTip created in InitializeComponent, so disposing the container
		/// also releases the tooltip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Each control's text, size and position come from the resource file through
		/// ApplyResources. The key is the string passed, and "$this" stands for the control itself.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetupUIBehaviorBase));
			this.cbShowSetupOnDoubleClick = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.cbUseColoredMeters = new System.Windows.Forms.CheckBox();
			this.cbShowResourceUsage = new System.Windows.Forms.CheckBox();
			this.cbUseDigitalMeters = new System.Windows.Forms.CheckBox();
			this.cbUseShortenedMeterNames = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			resources.ApplyResources(this.cbShowSetupOnDoubleClick, "cbShowSetupOnDoubleClick");
			this.cbShowSetupOnDoubleClick.Name = "cbShowSetupOnDoubleClick";
			resources.ApplyResources(this.cbUseColoredMeters, "cbUseColoredMeters");
			this.cbUseColoredMeters.Name = "cbUseColoredMeters";
			resources.ApplyResources(this.cbShowResourceUsage, "cbShowResourceUsage");
			this.cbShowResourceUsage.Name = "cbShowResourceUsage";
			resources.ApplyResources(this.cbUseDigitalMeters, "cbUseDigitalMeters");
			this.cbUseDigitalMeters.Name = "cbUseDigitalMeters";
			resources.ApplyResources(this.cbUseShortenedMeterNames, "cbUseShortenedMeterNames");
			this.cbUseShortenedMeterNames.Name = "cbUseShortenedMeterNames";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbUseColoredMeters);
			this.Controls.Add(this.cbShowResourceUsage);
			this.Controls.Add(this.cbUseDigitalMeters);
			this.Controls.Add(this.cbUseShortenedMeterNames);
			this.Controls.Add(this.cbShowSetupOnDoubleClick);
			this.Name = "SetupUIBehaviorBase";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
    }
}
