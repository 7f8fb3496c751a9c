/*
 * Builds and maintains the mechanical settings page: it hands the current mechanical setup and the
 * wider setup to its sub-panels, then lays out torque and speed transducer tables from the setup's
 * channels. SetupControl is the entry point. It swaps the stored setup, channel lists and hardware
 * manager, moving event subscriptions from the old objects to the new ones, and then rebuilds the
 * UI through SetupUI. Each transducer table keeps a designer-made row 0 for a combined selection
 * and gets one generated row per channel, and the UseUniqueTransducers preference decides which of
 * the two is visible. Events from the setup, its channels, the hardware manager and the
 * preferences singleton feed back into the same UI methods, and OnDisposed releases those
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Common.ExtensionMethods;
using Perception.Common.Helpers;
using Perception.Controls;
using Perception.Controls.Extended_Controls;
using Perception.Controls.Search;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.PowerWizard.Data;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Properties;
using Perception.Core.ExtensionMethods;

namespace Perception.PowerWizard
{
	/// <summary>
	/// This is the mechanical settings page. It hosts span, filter, reference, motor and invert
	/// sub-panels plus torque and speed transducer tables, each with a combined row 0 and optional
	/// per-channel rows.
	/// </summary>
	public class MechanicalConfigSetupProperties : UserControl
	{
		#region Constructors

		/// <summary>
		/// The order matters: the designer controls must exist before InitUI and SetupControl touch
		/// them, and the empty-state SetupControl runs before any external events are hooked.
		/// </summary>
		public MechanicalConfigSetupProperties()
		{
			// This creates every child control, including row 0 of both transducer tables, which
			// the fill methods later keep.
			InitializeComponent();

			// Double buffering and painting everything in WM_PAINT reduce flicker. ResizeRedraw is
			// turned off so a resize does not force a full repaint.
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.ResizeRedraw, false);

			InitUI();
			// This starts the panel in its empty state, with no channels, transducer panels hidden
			// and editing disabled, until a real setup is supplied.
			SetupControl(null, null);

			// Preferences.Instance outlives this control, so its handler is removed in OnDisposed.
			// Otherwise the singleton would keep the disposed control reachable and keep calling
			// it.
			this.Disposed += OnDisposed;
			Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);
			// Only the three expand/collapse buttons are wired here; their handlers flip the
			// collapse properties, and UnHookUIControls in OnDisposed removes them.
			HookUIControls();
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Runs after disposal and drops each subscription this control made: the preferences
		/// singleton, the collapse buttons, the hardware manager, the channels and the setup, in
		/// that order.
		/// </summary>
		private void OnDisposed(object sender, EventArgs e)
		{
			Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
			UnHookUIControls();
			// Passing null unhooks the current object and hooks nothing, because the hook methods'
			// type tests fail on null.
			SetPowerWizardHardwareManager(null);
			// Besides unhooking, this leaves all four stored channel lists null, because the
			// null-conditional calls yield null.
			SetConfigSetupChannels(null);
			SetConfigSetup(null);
		}

		#endregion

		#region Control Operations

		/// <summary>
		/// Either argument may be null, in which case the panel falls back to its empty, disabled
		/// state.
		/// </summary>
		internal void SetupControl(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWSetup powerWizardSetup)
		{
			// The field must be assigned before the child panels are set up, because they receive
			// _mechanicalConfigSetup rather than the parameter.
			SetConfigSetup(mechanicalConfigSetup);
			// The channels are read from the same setup just stored, so the hooked lists and
			// _mechanicalConfigSetup stay in step.
			SetConfigSetupChannels(mechanicalConfigSetup);
			// With no wider setup there is no hardware manager, and SetEnabledUI then disables the
			// transducer tables.
			SetPowerWizardHardwareManager(powerWizardSetup is not null ? powerWizardSetup.PowerWizardHardwareManager : null);
			mechanicalSpanProperties.SetupControl(_mechanicalConfigSetup);
			mechanicalFilterProperties.SetupControl(_mechanicalConfigSetup, powerWizardSetup);
			mechanicalAdditionalProperties.SetupControl(_mechanicalConfigSetup, powerWizardSetup);
			mechanicalTorqueInvertProperties.SetupControl(_mechanicalConfigSetup, powerWizardSetup);
			mechanicalSpeedInvertProperties.SetupControl(_mechanicalConfigSetup, powerWizardSetup);
			motorProperties1.SetupControl(_mechanicalConfigSetup, powerWizardSetup);

			// SetupUI receives the fields rather than the parameters, so it sees exactly the
			// objects that were just hooked.
			SetupUI(_mechanicalConfigSetup, _powerWizardHardwareManager);
		}

		#endregion

		#region Data Handlers

		/// <summary>
		/// Swaps the stored mechanical setup and moves the PropertyChanged and Disposing
		/// subscriptions from the old object to the new one; null on either side is allowed.
		/// </summary>
		private void SetConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			// The old setup is unhooked before replacement, so passing the same object again still
			// leaves exactly one subscription.
			UnhookConfigSetup(_mechanicalConfigSetup);

			_mechanicalConfigSetup = mechanicalConfigSetup;

			HookConfigSetup(_mechanicalConfigSetup);
		}

		/// <summary>
		/// Replaces the four cached channel lists for the given setup and moves the per-channel
		/// Sensor subscriptions to the new channel objects.
		/// </summary>
		private void SetConfigSetupChannels(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			// The stored lists are unhooked rather than re-queried, so exactly the channel objects
			// hooked earlier lose their handlers even if the setup now returns different lists.
			UnhookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels, _digitalTorqueChannels, _analogTorqueChannels);

			// With a null setup every list becomes null, and HookConfigSetupChannels then skips
			// all four.
			_digitalSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalSpeed);
			_analogSpeedChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogSpeed);
			_digitalTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.DigitalTorque);
			_analogTorqueChannels = mechanicalConfigSetup?.GetChannels(PWChannelType.AnalogTorque);

			HookConfigSetupChannels(_digitalSpeedChannels, _analogSpeedChannels, _digitalTorqueChannels, _analogTorqueChannels);
		}

		/// <summary>
		/// Same swap-and-rehook pattern as SetConfigSetup, applied to the hardware manager whose
		/// acquisition state drives the enabled state.
		/// </summary>
		private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);

			_powerWizardHardwareManager = powerWizardHardwareManager;

			HookPowerWizardHardwareManager(_powerWizardHardwareManager);
		}

		#endregion

		#region UI Handlers

		/// <summary>
		/// Recomputes the whole page from the setup's capabilities: sub-panel visibility, which
		/// channel list feeds each table, the table rows, combined versus per-channel mode, and the
		/// enabled state. It is called from SetupControl and again whenever the setup reports a new
		/// ConfigSetupInfo.
		/// </summary>
		private void SetupUI(IPWMechanicalConfigSetup mechanicalSetup, IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				// These are lifted comparisons on a nullable result. A missing setup or
				// ConfigSetupInfo yields false, not an exception.
				bool torqueCapability = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.TorqueReadoutTransducersCount) > 0;
				bool speedCapability = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.SpeedCapablility) > 0;
				bool powerCapability = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.PowerCapability) > 0;
				bool headCapability = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsInt.HeadInstalled) > 0;
				// The filter section is shown if any one of the four capabilities is present.
				mechanicalFilterProperties.Visible = torqueCapability || speedCapability || powerCapability || headCapability;

				// The boolean capability becomes nullable through the ?. chain, so ?? false turns
				// a missing setup into "not installed".
				bool referenceAndPosition = mechanicalSetup?.ConfigSetupInfo?.Requirements.GetCapability(PWCapsBool.ReferenceInstalled) ?? false;
				// The reference/position panel needs both the installed capability and the user
				// preference. The preference handler below applies the same rule and must stay in
				// step with this line.
				mechanicalAdditionalProperties.Visible = referenceAndPosition && ShowReferencePulseAndPosition;

				// This reads _mechanicalConfigSetup, not the mechanicalSetup parameter; both
				// callers pass the field, so the two agree.
				SetMachinePropertiesVisibility();

				IReadOnlyList<IPWChannel> torqueChannels = null;
				// Without the digital torque capability, the analog torque channels are shown.
				// With no setup at all, both lists are null and FillTorqueTransducersUI hides the
				// panel.
				if (torqueCapability)
				{
					// The torque-readout count decides digital versus analog here. For example, a
					// count of 2 selects DigitalTorque, and a count of 0 selects AnalogTorque.
					torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalTorque);
				}
				else
				{
					torqueChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogTorque);
				}

				// Speed follows the same rule, using the speed capability: a value above zero
				// picks the digital speed channels.
				IReadOnlyList<IPWChannel> speedChannels = null;
				if (speedCapability)
				{
					speedChannels = mechanicalSetup?.GetChannels(PWChannelType.DigitalSpeed);
				}
				else
				{
					speedChannels = mechanicalSetup?.GetChannels(PWChannelType.AnalogSpeed);
				}


				FillTorqueTransducersUI(torqueChannels);
				FillSpeedTransducersUI(speedChannels);

				// This must follow the two Fill calls, because the setters toggle the visibility
				// of the rows those calls create and override the visibility given at creation.
				TransducersTorqueAdvanced = UseUniqueTransducers;
				TransducersSpeedAdvanced = UseUniqueTransducers;

				// This runs last, after the tables are rebuilt, so the new rows sit inside tables
				// whose enabled state has just been set.
				SetEnabledUI(mechanicalSetup, powerWizardHardwareManager);
			});
		}

		/// <summary>
		/// One-time setup of cue banners, header colours and tooltips for the designer-made
		/// controls. It runs once from the constructor.
		/// </summary>
		private void InitUI()
		{
			this.InvokeOnUI(() =>
			{
				// The combined boxes get the same cue banner that CreateTransducerRow gives each
				// per-channel box.
				scTransducersTorque.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;
				scTransducersSpeeds.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;

				// These are set through the properties rather than the fields, so the
				// expand/collapse button images and section visibility match the flags from the
				// start.
				SpanCollapsed = false;
				TransducersTorqueCollapsed = false;
				TransducersSpeedCollapsed = false;

				// The combined-row labels use the same silver-gray and white colours as the
				// per-channel labels built in CreateTransducerRow.
				lblTransducersTorques.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
				lblTransducersTorques.ForeColor = Color.White;
				lblTransducersSpeeds.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
				lblTransducersSpeeds.ForeColor = Color.White;

				toolTip.SetToolTip(tllSpan, Resources.IDS_TOOLTIP_SPAN);
				toolTip.SetToolTip(cbSpan, Resources.IDS_TOOLTIP_SPAN_COLLAPSE_EXPAND);
				toolTip.SetToolTip(tllTransducer_Torque, Resources.IDS_TOOLTIP_TRANSDUCER_TORQUES);
				toolTip.SetToolTip(cbTorque, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
				// The resource string is formatted with Environment.NewLine as its argument, so
				// the same text serves both the label and the combined box.
				toolTip.SetToolTip(lblTransducersTorques, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE_ALL, Environment.NewLine));
				toolTip.SetToolTip(scTransducersTorque, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE_ALL, Environment.NewLine));
				toolTip.SetToolTip(tllTransducer_Speed, Resources.IDS_TOOLTIP_TRANSDUCER_SPEEDS);
				toolTip.SetToolTip(cbSpeed, Resources.IDS_TOOLTIP_TRANSDUCER_COLLAPSE_EXPAND);
				toolTip.SetToolTip(lblTransducersSpeeds, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED_ALL, Environment.NewLine));
				toolTip.SetToolTip(scTransducersSpeeds, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED_ALL, Environment.NewLine));
			});
		}

		/// <summary>
		/// Rebuilds the torque table for the given channel list, or hides it when the list is null,
		/// and gives the combined box a new search provider over the same list.
		/// </summary>
		private void FillTorqueTransducersUI(IReadOnlyList<IPWChannel> torqueChannels)
		{
			this.InvokeOnUI(() =>
			{
				// A null list hides the panel. An empty, non-null list keeps it visible with only
				// row 0.
				pnlTransducer_Torque.Visible = (torqueChannels is not null);

				// Row 0 holds the designer-placed combined label and search box and is kept; only
				// the per-channel rows 1 to RowCount-1 from the previous fill are torn down. This
				// must run before RowCount is reset below, because it reads the old row count.
				for (int i = 1; i < tlpTransducer_Torque.RowCount; i++)
				{
					var label = tlpTransducer_Torque.GetControlFromPosition(0, i) as Label;
					var searchControl = tlpTransducer_Torque.GetControlFromPosition(1, i) as SearchControl;
					// The row's search provider is disposed before its controls are removed, so
					// each refill releases the providers it replaces.
					searchControl?.SearchControlInfoProvider?.Dispose();
					tlpTransducer_Torque.Controls.Remove(label);
					tlpTransducer_Torque.Controls.Remove(searchControl);
				}

				// The combined box's old provider is disposed here because a new one is assigned
				// below, even when the channel list is null.
				scTransducersTorque.SearchControlInfoProvider?.Dispose();

				if (torqueChannels is not null)
				{
					// One extra row is needed for the combined row 0. For example, 3 channels give
					// RowCount 4, with channels in rows 1 to 3.
					tlpTransducer_Torque.RowCount = torqueChannels.Count + 1;

					// Channel i goes into table row i + 1, so row 0 is never overwritten.
					for (int i = 0; i < torqueChannels.Count; i++)
					{
						var torqueChannel = torqueChannels[i];
						// The index maps to a letter, so channels 0, 1, 2 become "M_A (...)", "M_B
						// (...)", "M_C (...)". A lone channel drops the suffix and becomes "M
						// (...)".
						string torqueChannelName = $"M_{(Char)(i + 65)} ({torqueChannel?.Name})"; //65 is A
						if (torqueChannels.Count == 1)
						{
							torqueChannelName = $"M ({torqueChannel?.Name})";
						}

						Label torqueChannelLabel = null;
						SearchControl torqueChannelSearchControl = null;
						// The per-row channel type comes from the channel object's own interface.
						// The combined provider below picks its type from the capability instead.
						if (torqueChannel is IPWDigitalTorqueChannel)
						{
							// The initial visibility follows the collapse flag. The
							// TransducersTorqueAdvanced setter in SetupUI then sets these rows
							// again for the current mode.
							CreateTransducerRow(tlpTransducer_Torque, torqueChannel, PWChannelType.DigitalTorque, (i + 1), torqueChannelName, !TransducersTorqueCollapsed, out torqueChannelLabel, out torqueChannelSearchControl);
						}
						else
						{
							CreateTransducerRow(tlpTransducer_Torque, torqueChannel, PWChannelType.AnalogTorque, (i + 1), torqueChannelName, !TransducersTorqueCollapsed, out torqueChannelLabel, out torqueChannelSearchControl);
						}

						// Each row's tooltip carries that row's display name, such as "M_B (...)",
						// formatted together with a line break.
						toolTip.SetToolTip(torqueChannelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, torqueChannelName, Environment.NewLine));
						toolTip.SetToolTip(torqueChannelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_TORQUE, torqueChannelName, Environment.NewLine));
					}
				}
				else
				{
					// Only row 0 remains. The removal loop above has already taken out any
					// per-channel controls.
					tlpTransducer_Torque.RowCount = 1;
				}

				// This capability test must match the one SetupUI uses to choose the channel list,
				// so the combined provider is built with the same digital/analog type as the
				// channels it receives.
				bool torqueCapability = _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.TorqueReadoutTransducersCount) > 0;
				if (torqueCapability)
				{
					// The provider is built even when torqueChannels is null, so the combined box
					// always holds a provider that the next refill will dispose.
					scTransducersTorque.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(torqueChannels, PWChannelType.DigitalTorque);
				}
				else
				{
					scTransducersTorque.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(torqueChannels, PWChannelType.AnalogTorque);
				}
			});
		}

		/// <summary>
		/// Speed counterpart of FillTorqueTransducersUI with the same teardown, numbering and
		/// provider rules, naming rows "n_A (...)", "n_B (...)" or a lone "n (...)".
		/// </summary>
		private void FillSpeedTransducersUI(IReadOnlyList<IPWChannel> speedChannels)
		{
			this.InvokeOnUI(() =>
			{
				// As with torque, only a null list hides the speed panel.
				pnlTransducer_Speed.Visible = (speedChannels is not null);

				// The old per-channel rows are torn down before RowCount changes, because the loop
				// bound is the previous count.
				for (int i = 1; i < tlpTransducer_Speed.RowCount; i++)
				{
					var label = tlpTransducer_Speed.GetControlFromPosition(0, i) as Label;
					var searchControl = tlpTransducer_Speed.GetControlFromPosition(1, i) as SearchControl;
					searchControl?.SearchControlInfoProvider?.Dispose();
					tlpTransducer_Speed.Controls.Remove(label);
					tlpTransducer_Speed.Controls.Remove(searchControl);
				}

				// The combined speed box's provider is always replaced below, so the old one is
				// disposed here.
				scTransducersSpeeds.SearchControlInfoProvider?.Dispose();

				if (speedChannels is not null)
				{
					// For example, 2 speed channels give RowCount 3, with the channels in rows 1
					// and 2.
					tlpTransducer_Speed.RowCount = speedChannels.Count + 1;

					for (int i = 0; i < speedChannels.Count; i++)
					{
						var speedChannel = speedChannels[i];
						string speedChannelName = $"n_{(Char)(i + 65)} ({speedChannel?.Name})"; //65 is A
						if (speedChannels.Count == 1)
						{
							speedChannelName = $"n ({speedChannel?.Name})";
						}

						Label speedChannelLabel = null;
						SearchControl speedChannelSearchControl = null;
						// The row type comes from the channel object. A channel that is not an
						// IPWDigitalSpeedChannel is treated as analog.
						if (speedChannel is IPWDigitalSpeedChannel)
						{
							CreateTransducerRow(tlpTransducer_Speed, speedChannel, PWChannelType.DigitalSpeed, (i + 1), speedChannelName, !TransducersSpeedCollapsed, out speedChannelLabel, out speedChannelSearchControl);
						}
						else
						{
							CreateTransducerRow(tlpTransducer_Speed, speedChannel, PWChannelType.AnalogSpeed, (i + 1), speedChannelName, !TransducersSpeedCollapsed, out speedChannelLabel, out speedChannelSearchControl);
						}

						toolTip.SetToolTip(speedChannelLabel, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, speedChannelName, Environment.NewLine));
						toolTip.SetToolTip(speedChannelSearchControl, string.Format(Resources.IDS_TOOLTIP_TRANSDUCER_SPEED, speedChannelName, Environment.NewLine));
					}
				}
				else
				{
					// Resetting to 1 keeps the designer row 0 and drops the rows of the previous
					// fill.
					tlpTransducer_Speed.RowCount = 1;
				}

				// This uses the same capability test as SetupUI's list choice, so the combined
				// provider's type matches the channels it receives.
				bool speedCapability = _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.SpeedCapablility) > 0;
				if (speedCapability)
				{
					scTransducersSpeeds.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(speedChannels, PWChannelType.DigitalSpeed);
				}
				else
				{
					scTransducersSpeeds.SearchControlInfoProvider = new PowerWizardChannelsSearchControlProvider(speedChannels, PWChannelType.AnalogSpeed);
				}
			});
		}

		/// <summary>
		/// Pushes a channel's new sensor into the search boxes of one table after a Sensor change.
		/// It is called from the torque and speed channel handlers with UseUniqueTransducers as the
		/// mode flag.
		/// </summary>
		private void SetSearchControlTextUI(IPWChannel sender, TableLayoutPanel transducerPanel, bool transducersAdvanced)
		{
			this.InvokeOnUI(() =>
			{
				// In per-channel mode only the row whose search control is tagged with the changed
				// channel is updated, and row 0 (the combined row) is skipped. In combined mode
				// every row from 0 up gets the sender's sensor text, so the combined box and all
				// per-channel boxes show the same transducer.
				int startPoint = transducersAdvanced ? 1 : 0;
				for (int i = startPoint; i < transducerPanel.RowCount; i++)
				{
					// Column 1 holds the search boxes: row 0 has the designer-made combined box,
					// and later rows have the boxes built by CreateTransducerRow.
					SearchControl searchControl = transducerPanel.GetControlFromPosition(1, i) as SearchControl;
					// Generated rows carry their channel in Tag, which CreateTransducerRow sets.
					// That Tag is what links a row to a channel.
					IPWChannel torqueChannel = searchControl?.Tag as IPWChannel;

					if (ReferenceEquals(torqueChannel, sender) || !transducersAdvanced)
					{
						searchControl.SetText(sender.Sensor);
					}
				}
			});
		}

		/// <summary>
		/// Adds one per-channel row to the given table: a bold label in column 0 and a search box
		/// in column 1, both placed at rowIndex and returned through the out parameters for tooltip
		/// setup.
		/// </summary>
		private static void CreateTransducerRow(DoubleBufferedTableLayoutPanel tableLayoutPanel,
												IPWChannel channel,
												PWChannelType channelType,
												int rowIndex,
												string channelName,
												bool visible,
												out Label channelLabel,
												out SearchControl channelSearchControl)
		{
			//create channel label
			channelLabel = new SingleLineLabel();
			channelLabel.Dock = DockStyle.Top;
			// The fixed height of 21 keeps every label row the same size regardless of its text.
			channelLabel.Height = 21;
			channelLabel.Margin = new Padding(3, 0, 3, 3);
			// The bold font is derived from the label's current font, so only the style changes.
			channelLabel.Font = new Font(channelLabel.Font, FontStyle.Bold);
			channelLabel.TextAlign = ContentAlignment.MiddleLeft;
			channelLabel.BackColor = ColorHelper.SELDAVIK_SILVER_GRAY;
			channelLabel.ForeColor = Color.White;
			// The colon is appended here, so "M_A (Name)" appears as "M_A (Name):" while the
			// tooltip keeps the plain name.
			channelLabel.Text = $"{channelName}:";
			tableLayoutPanel.Controls.Add(channelLabel, 0, rowIndex);

			//create channel search control
			channelSearchControl = new SearchControl();
			// The channel stored in Tag is what SetSearchControlTextUI matches by reference to
			// find the row for a changed channel.
			channelSearchControl.Tag = channel;
			channelSearchControl.Dock = DockStyle.Top;
			channelSearchControl.Margin = new Padding(3, 0, 3, 3);
			channelSearchControl.SearchText = Resources.IDS_TRANSDUCER_CUEBANNER;
			// Each row gets its own provider over just its channel and type.
			// FillTorqueTransducersUI and FillSpeedTransducersUI dispose these providers on the
			// next refill.
			channelSearchControl.SearchControlInfoProvider = new PowerWizardChannelSearchControlProvider(channel, channelType);
			// The box starts out showing the channel's current sensor. Later changes arrive
			// through SetSearchControlTextUI.
			channelSearchControl.SetText(channel.Sensor);
			tableLayoutPanel.Controls.Add(channelSearchControl, 1, rowIndex);

			//set the visibility
			channelLabel.Visible = visible;
			channelSearchControl.Visible = visible;
		}

		/// <summary>
		/// Locks or unlocks both transducer tables from the setup and the acquisition state. It
		/// runs at the end of SetupUI and on every AcquisitionState change.
		/// </summary>
		private void SetEnabledUI(IPWMechanicalConfigSetup mechanicalConfigSetup, IPWHardwareManager powerWizardHardwareManager)
		{
			this.InvokeOnUI(() =>
			{
				bool enabled = (mechanicalConfigSetup is not null);
				// The lifted equality gives false when there is no hardware manager, so the
				// transducer tables are enabled only with both a setup and a manager that reports
				// NotAcquiring.
				enabled = enabled & (powerWizardHardwareManager?.AcquisitionState == PWAcquisitionState.NotAcquiring);
				// Only the two tables are switched here. The span, filter, invert and motor
				// sub-panels are left as they are.
				tlpTransducer_Speed.Enabled = enabled;
				tlpTransducer_Torque.Enabled = enabled;
			});
		}

		/// <summary>
		/// Shows the motor sub-panel from the preference and the setup's measurement method. It has
		/// no InvokeOnUI of its own, and both callers call it inside one.
		/// </summary>
		private void SetMachinePropertiesVisibility()
		{
			// A missing setup gives a null method, which fails the type test and hides the motor
			// panel.
			IPWMeasurementMethod measurementMethod = _mechanicalConfigSetup?.MeasurementMethod;
			// Motor properties are shown only when the preference is on and the measurement method
			// is the digital-speed kind.
			motorProperties1.Visible = ShowMotorProperties && (measurementMethod is IPWMechanicalMeasurementMethodDigitalSpeed);
		}

		/// <summary>
		/// The setter keeps the button image and the span sub-panel in step with the flag:
		/// collapsed shows the expand image and hides the panel.
		/// </summary>
		private bool SpanCollapsed
		{
			get => _spanCollapsed;
			set
			{
				_spanCollapsed = value;
				cbSpan.Image = SpanCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
				mechanicalSpanProperties.Visible = !SpanCollapsed;
			}
		}

		/// <summary>
		/// These preference properties are read live on every access rather than cached, so each
		/// check uses the current preference value.
		/// </summary>
		private bool ShowReferencePulseAndPosition => Preferences.Instance.ShowReferencePulseAndPositionSettings;
		private bool ShowMotorProperties => Preferences.Instance.ShowMotorProperties;
		/// <summary>
		/// Collapsing hides tlpTransducer_Speed_Setup, which holds both the speed table and the
		/// speed invert panel. The header with its button stays visible.
		/// </summary>
		private bool TransducersSpeedCollapsed
		{
			get => _transducersSpeedCollapsed;
			set
			{
				_transducersSpeedCollapsed = value;
				cbSpeed.Image = TransducersSpeedCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
				tlpTransducer_Speed_Setup.Visible = !TransducersSpeedCollapsed;
			}
		}

		/// <summary>
		/// Set-only switch between the combined speed row (false) and the per-channel speed rows
		/// (true).
		/// </summary>
		private bool TransducersSpeedAdvanced
		{
			set
			{
				// Combining runs only when switching to the single-transducer mode. Switching to
				// per-channel mode only changes visibility.
				if (value == false)
				{
					// The channel type is chosen with the same capability rule as SetupUI, so the
					// combined box works on the list shown in the table.
					bool speedCapability = _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.SpeedCapablility) > 0;

					IReadOnlyList<IPWChannel> channels = null;
					PWChannelType channelType = PWChannelType.AnalogSpeed;
					if (speedCapability)
					{
						channelType = PWChannelType.DigitalSpeed;
					}
					channels = _mechanicalConfigSetup?.GetChannels(channelType);

					// The bool result of CombineTransducers is not used here. Only its effect on
					// the combined search box matters.
					CombineTransducers(channelType, channels, scTransducersSpeeds);
				}

				// Layout is suspended so the many visibility changes cause one layout pass instead
				// of one per control.
				this.SuspendLayout();

				// Row 0 (combined) and rows 1 and up (per channel) are mutually exclusive: value
				// true shows the per-channel rows, value false shows the combined row.
				lblTransducersSpeeds.Visible = !value;
				scTransducersSpeeds.Visible = !value;
				// All columns of every generated row are visited, and empty cells return null and
				// are skipped.
				for (int i = 1; i < tlpTransducer_Speed.RowCount; i++)
				{
					for (int j = 0; j < tlpTransducer_Speed.ColumnCount; j++)
					{
						Control control = tlpTransducer_Speed.GetControlFromPosition(j, i);
						if (control is not null)
						{
							control.Visible = value;
						}
					}
				}

				// Resuming layout applies the pending layout once, after all visibility changes.
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Torque counterpart of TransducersSpeedCollapsed. It hides tlpTransducer_Torque_Setup,
		/// which holds the torque table and the torque invert panel.
		/// </summary>
		private bool TransducersTorqueCollapsed
		{
			get => _transducersTorqueCollapsed;
			set
			{
				_transducersTorqueCollapsed = value;
				cbTorque.Image = TransducersTorqueCollapsed ? Resources.expand_simple_blue_16x16 : Resources.collapse_simple_blue_16x16;
				tlpTransducer_Torque_Setup.Visible = !TransducersTorqueCollapsed;
			}
		}

		/// <summary>
		/// Torque counterpart of TransducersSpeedAdvanced: false combines the torque channels into
		/// row 0 and shows it, and true shows the per-channel rows instead.
		/// </summary>
		private bool TransducersTorqueAdvanced
		{
			set
			{
				if (value == false)
				{
					// The channel type comes from the torque-readout count, as in SetupUI and
					// FillTorqueTransducersUI.
					bool torqueCapability = _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsInt.TorqueReadoutTransducersCount) > 0;

					IReadOnlyList<IPWChannel> channels = null;
					PWChannelType channelType = PWChannelType.AnalogTorque;
					if (torqueCapability)
					{
						channelType = PWChannelType.DigitalTorque;
					}
					channels = _mechanicalConfigSetup?.GetChannels(channelType);

					CombineTransducers(channelType, channels, scTransducersTorque);
				}

				this.SuspendLayout();

				lblTransducersTorques.Visible = !value;
				scTransducersTorque.Visible = !value;
				// Rows 1 and up only exist after FillTorqueTransducersUI, which is why SetupUI
				// sets this property after filling.
				for (int i = 1; i < tlpTransducer_Torque.RowCount; i++)
				{
					for (int j = 0; j < tlpTransducer_Torque.ColumnCount; j++)
					{
						Control control = tlpTransducer_Torque.GetControlFromPosition(j, i);
						if (control is not null)
						{
							control.Visible = value;
						}
					}
				}

				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Selects the combo item whose boolean value equals advanced. Items that are not
		/// ComboBoxBooleanFormatter are ignored, if several match the last one wins, and if none
		/// match the selection is left as it is.
		/// </summary>
		private void SetSelectedTransducersModeUI(ComboBox comboTransducersMode, bool advanced)
		{
			foreach (var item in comboTransducersMode.Items)
			{
				if (item is ComboBoxBooleanFormatter formatter)
				{
					if (formatter.Value == advanced)
					{
						comboTransducersMode.SelectedItem = item;
					}
				}
			}
		}

		/// <summary>
		/// Forwards to the static CombineTransducers on ElectricalConfigSetupProperties, so this
		/// page and that one use the same combining code.
		/// </summary>
		private bool CombineTransducers(PWChannelType channelType, IReadOnlyList<IPWChannel> channels, SearchControl combinedSearchControl)
		{
			return ElectricalConfigSetupProperties.CombineTransducers(channelType, channels, combinedSearchControl);
		}

		/// <summary>
		/// This preference decides per-channel (true) or combined (false) mode for both tables,
		/// both when they are filled and when a channel's sensor changes.
		/// </summary>
		private bool UseUniqueTransducers => Preferences.Instance.UseUniqueTransducers;

		#endregion

		#region Data Operations

		/// <summary>
		/// Subscribes only to the interfaces the object implements. A null argument fails both type
		/// tests, so nothing is hooked.
		/// </summary>
		private void HookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			if (mechanicalConfigSetup is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += OnMechanicalConfigSetupPropertyChanged;
			}

			if (mechanicalConfigSetup is IPWDisposing disposing)
			{
				disposing.Disposing += OnConfigSetupDisposing;
			}
		}

		/// <summary>
		/// This mirrors HookConfigSetup handler for handler, so unhooking with the same object
		/// removes exactly what was added.
		/// </summary>
		private void UnhookConfigSetup(IPWMechanicalConfigSetup mechanicalConfigSetup)
		{
			if (mechanicalConfigSetup is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= OnMechanicalConfigSetupPropertyChanged;
			}

			if (mechanicalConfigSetup is IPWDisposing disposing)
			{
				disposing.Disposing -= OnConfigSetupDisposing;
			}
		}

		/// <summary>
		/// Each list gets its own handler, so a Sensor event carries its channel type and is routed
		/// to the right table. Null lists and channels without INotifyPropertyChanged are skipped.
		/// </summary>
		private void HookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
		{
			if (digitalSpeedChannels is not null)
			{
				foreach (IPWChannel ch in digitalSpeedChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += OnDigitalSpeedChannelPropertyChanged;
					}
				}
			}

			if (analogSpeedChannels is not null)
			{
				foreach (IPWChannel ch in analogSpeedChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += OnAnalogSpeedChannelPropertyChanged;
					}
				}
			}

			if (digitalTorqueChannels is not null)
			{
				foreach (IPWChannel ch in digitalTorqueChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += OnDigitalTorqueChannelPropertyChanged;
					}
				}
			}

			if (analogTorqueChannels is not null)
			{
				foreach (IPWChannel ch in analogTorqueChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged += OnAnalogTorqueChannelPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Removes the handlers that HookConfigSetupChannels added, list by list, using the same
		/// null and type checks.
		/// </summary>
		private void UnhookConfigSetupChannels(IReadOnlyList<IPWChannel> digitalSpeedChannels, IReadOnlyList<IPWChannel> analogSpeedChannels, IReadOnlyList<IPWChannel> digitalTorqueChannels, IReadOnlyList<IPWChannel> analogTorqueChannels)
		{
			if (digitalSpeedChannels is not null)
			{
				foreach (IPWChannel ch in digitalSpeedChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= OnDigitalSpeedChannelPropertyChanged;
					}
				}
			}

			if (analogSpeedChannels is not null)
			{
				foreach (IPWChannel ch in analogSpeedChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= OnAnalogSpeedChannelPropertyChanged;
					}
				}
			}

			if (digitalTorqueChannels is not null)
			{
				foreach (IPWChannel ch in digitalTorqueChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= OnDigitalTorqueChannelPropertyChanged;
					}
				}
			}

			if (analogTorqueChannels is not null)
			{
				foreach (IPWChannel ch in analogTorqueChannels)
				{
					if (ch is INotifyPropertyChanged notifyPropertyChanged)
					{
						notifyPropertyChanged.PropertyChanged -= OnAnalogTorqueChannelPropertyChanged;
					}
				}
			}
		}

		/// <summary>
		/// Subscribes to AcquisitionState changes and to disposal when the manager implements those
		/// interfaces. A null manager hooks nothing.
		/// </summary>
		private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
			}

			if (powerWizardHardwareManager is IPWDisposing disposing)
			{
				disposing.Disposing += OnPowerWizardHardwareManagerDisposing;
			}
		}

		/// <summary>
		/// Removes both manager subscriptions. It is called on swap, on disposal of the manager and
		/// through OnDisposed.
		/// </summary>
		private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
		{
			if (powerWizardHardwareManager is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
			}

			if (powerWizardHardwareManager is IPWDisposing disposing)
			{
				disposing.Disposing -= OnPowerWizardHardwareManagerDisposing;
			}
		}

		#endregion

		#region Hook Management

		/// <summary>
		/// Called once from the constructor and paired with UnHookUIControls in OnDisposed.
		/// </summary>
		private void HookUIControls()
		{
			cbSpan.Click += cbSpan_Click;
			cbTorque.Click += cbTorque_Click;
			cbSpeed.Click += cbSpeed_Click;
		}

		private void UnHookUIControls()
		{
			cbSpan.Click -= cbSpan_Click;
			cbTorque.Click -= cbTorque_Click;
			cbSpeed.Click -= cbSpeed_Click;
		}

		#endregion

		#region Data Event Handlers

		/// <summary>
		/// Only ConfigSetupInfo changes are handled. Other property changes on the setup leave the
		/// page untouched.
		/// </summary>
		private void OnMechanicalConfigSetupPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWMechanicalConfigSetup.ConfigSetupInfo):
					{
						// A new ConfigSetupInfo can change which channels exist, so the four
						// channel lists are re-read and re-hooked.
						SetConfigSetupChannels(_mechanicalConfigSetup);
						// SetupUI runs after the channel refresh, so the tables are rebuilt from
						// the newly hooked lists.
						SetupUI(_mechanicalConfigSetup, _powerWizardHardwareManager);
						break;
					}
			}
		}

		/// <summary>
		/// The setup stays in _mechanicalConfigSetup after this. Only its events are dropped, and
		/// the next SetConfigSetup finds nothing left to unhook.
		/// </summary>
		private void OnConfigSetupDisposing(object sender, EventArgs e)
		{
			// This detaches from the setup being disposed so its events no longer reach this
			// control.
			UnhookConfigSetup(sender as IPWMechanicalConfigSetup);
		}

		/// <summary>
		/// The analog and digital speed handlers both route into OnSpeedChannelPropertyChanged and
		/// pass their own channel type.
		/// </summary>
		private void OnAnalogSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnSpeedChannelPropertyChanged(sender, e, PWChannelType.AnalogSpeed);
		}

		private void OnDigitalSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnSpeedChannelPropertyChanged(sender, e, PWChannelType.DigitalSpeed);
		}

		/// <summary>
		/// Only Sensor changes update the UI, and they update the speed table only.
		/// </summary>
		private void OnSpeedChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWChannel.Sensor):
					{
						// The preference is read at event time, so a sensor change follows
						// whichever mode is active when it happens.
						SetSearchControlTextUI(sender as IPWChannel, tlpTransducer_Speed, UseUniqueTransducers);
						break;
					}
			}
		}

		private void OnAnalogTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnTorqueChannelPropertyChanged(sender, e, PWChannelType.AnalogTorque);
		}

		private void OnDigitalTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnTorqueChannelPropertyChanged(sender, e, PWChannelType.DigitalTorque);
		}

		/// <summary>
		/// Torque counterpart of OnSpeedChannelPropertyChanged: a Sensor change updates the torque
		/// table's search boxes.
		/// </summary>
		private void OnTorqueChannelPropertyChanged(object sender, PropertyChangedEventArgs e, PWChannelType channelType)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWChannel.Sensor):
					{
						SetSearchControlTextUI(sender as IPWChannel, tlpTransducer_Torque, UseUniqueTransducers);
						break;
					}
			}
		}

		/// <summary>
		/// Only AcquisitionState is handled, and the stored setup and manager fields are passed to
		/// SetEnabledUI.
		/// </summary>
		private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(IPWHardwareManager.AcquisitionState):
					{
						// A change in acquisition state re-applies the edit lock on the transducer
						// tables.
						SetEnabledUI(_mechanicalConfigSetup, _powerWizardHardwareManager);
						break;
					}
			}
		}

		/// <summary>
		/// As with the setup, the manager reference is kept in the field and only its subscriptions
		/// are removed.
		/// </summary>
		private void OnPowerWizardHardwareManagerDisposing(object sender, EventArgs e)
		{
			UnhookPowerWizardHardwareManager(sender as IPWHardwareManager);
		}

		#endregion

		#region Preferences Changed Handlers

		/// <summary>
		/// Reacts to three preference names. Each case does its UI work inside InvokeOnUI, and
		/// every other preference change is ignored.
		/// </summary>
		private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Preferences.UseUniqueTransducers):
					{
						// Both axes follow the same preference, so torque and speed always switch
						// between combined and per-channel mode together.
						this.InvokeOnUI(() =>
						{
							// Re-applying the mode combines the channels again when switching to
							// combined, and it toggles row visibility in both tables without
							// rebuilding them.
							TransducersTorqueAdvanced = UseUniqueTransducers;
							TransducersSpeedAdvanced = UseUniqueTransducers;
						});
						break;
					}
				case nameof(Preferences.ShowReferencePulseAndPositionSettings):
					{
						this.InvokeOnUI(() =>
						{
							bool referenceAndPosition = _mechanicalConfigSetup?.ConfigSetupInfo?.Requirements?.GetCapability(PWCapsBool.ReferenceInstalled) ?? false;
							// This uses the same rule as SetupUI; keep the two in step.
							mechanicalAdditionalProperties.Visible = referenceAndPosition && ShowReferencePulseAndPosition;
						});
						break;
					}
				case nameof(Preferences.ShowMotorProperties):
					{
						this.InvokeOnUI(() =>
						{
							// The motor panel visibility is recomputed from the new preference and
							// the stored setup's measurement method.
							SetMachinePropertiesVisibility();
						});
						break;
					}
			}
		}

		#endregion

		#region UI Event Handlers

		/// <summary>
		/// Each click inverts the span flag. The property setter then updates the button image and
		/// the panel visibility.
		/// </summary>
		private void cbSpan_Click(object sender, EventArgs e)
		{
			SpanCollapsed = !SpanCollapsed;
		}

		private void cbSpeed_Click(object sender, EventArgs e)
		{
			TransducersSpeedCollapsed = !TransducersSpeedCollapsed;
		}

		private void cbTorque_Click(object sender, EventArgs e)
		{
			TransducersTorqueCollapsed = !TransducersTorqueCollapsed;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// This disposes the designer container, which owns the tooltip. base.Dispose raises the
		/// Disposed event, which runs OnDisposed and releases the external subscriptions.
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
		/// Designer layout: it creates the controls, nests the span, torque and speed sections with
		/// their header panels, and places the combined label and search box in row 0 of each
		/// transducer table.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MechanicalConfigSetupProperties));
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pnlSpan = new System.Windows.Forms.Panel();
			this.pnlHeaderSpan = new System.Windows.Forms.Panel();
			this.cbSpan = new System.Windows.Forms.Button();
			this.tllSpan = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.pnlTransducer_Torque = new System.Windows.Forms.Panel();
			this.tlpTransducer_Torque_Setup = new System.Windows.Forms.TableLayoutPanel();
			this.tlpTransducer_Torque = new Perception.Controls.DoubleBufferedTableLayoutPanel();
			this.scTransducersTorque = new Perception.Controls.Search.SearchControl();
			this.lblTransducersTorques = new System.Windows.Forms.Label();
			this.pnlHeaderTorqueTransducer = new System.Windows.Forms.Panel();
			this.tllTransducer_Torque = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.cbTorque = new System.Windows.Forms.Button();
			this.pnlTransducer_Speed = new System.Windows.Forms.Panel();
			this.tlpTransducer_Speed_Setup = new System.Windows.Forms.TableLayoutPanel();
			this.tlpTransducer_Speed = new Perception.Controls.DoubleBufferedTableLayoutPanel();
			this.scTransducersSpeeds = new Perception.Controls.Search.SearchControl();
			this.lblTransducersSpeeds = new System.Windows.Forms.Label();
			this.pnlHeaderSpeedTransducer = new System.Windows.Forms.Panel();
			this.tllTransducer_Speed = new Perception.Controls.Extended_Controls.TransparentLinedLabel();
			this.cbSpeed = new System.Windows.Forms.Button();
			this.motorProperties1 = new Perception.PowerWizard.MotorProperties();
			this.mechanicalAdditionalProperties = new Perception.PowerWizard.MechanicalAdditionalProperties();
			this.mechanicalFilterProperties = new Perception.PowerWizard.MechanicalFilterProperties();
			this.mechanicalSpeedInvertProperties = new Perception.PowerWizard.MechanicalSpeedInvertProperties();
			this.mechanicalTorqueInvertProperties = new Perception.PowerWizard.MechanicalTorqueInvertProperties();
			this.mechanicalSpanProperties = new Perception.PowerWizard.MechanicalSpanProperties();
			this.pnlSpan.SuspendLayout();
			this.pnlHeaderSpan.SuspendLayout();
			this.pnlTransducer_Torque.SuspendLayout();
			this.tlpTransducer_Torque_Setup.SuspendLayout();
			this.tlpTransducer_Torque.SuspendLayout();
			this.pnlHeaderTorqueTransducer.SuspendLayout();
			this.pnlTransducer_Speed.SuspendLayout();
			this.tlpTransducer_Speed_Setup.SuspendLayout();
			this.tlpTransducer_Speed.SuspendLayout();
			this.pnlHeaderSpeedTransducer.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlSpan
			// 
			resources.ApplyResources(this.pnlSpan, "pnlSpan");
			this.pnlSpan.Controls.Add(this.mechanicalSpanProperties);
			this.pnlSpan.Controls.Add(this.pnlHeaderSpan);
			this.pnlSpan.Name = "pnlSpan";
			// 
			// pnlHeaderSpan
			// 
			this.pnlHeaderSpan.Controls.Add(this.cbSpan);
			this.pnlHeaderSpan.Controls.Add(this.tllSpan);
			resources.ApplyResources(this.pnlHeaderSpan, "pnlHeaderSpan");
			this.pnlHeaderSpan.Name = "pnlHeaderSpan";
			// 
			// cbSpan
			// 
			resources.ApplyResources(this.cbSpan, "cbSpan");
			this.cbSpan.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
			this.cbSpan.Name = "cbSpan";
			// 
			// tllSpan
			// 
			resources.ApplyResources(this.tllSpan, "tllSpan");
			this.tllSpan.LineColor = System.Drawing.Color.LightGray;
			this.tllSpan.Name = "tllSpan";
			// 
			// pnlTransducer_Torque
			// 
			resources.ApplyResources(this.pnlTransducer_Torque, "pnlTransducer_Torque");
			this.pnlTransducer_Torque.Controls.Add(this.tlpTransducer_Torque_Setup);
			this.pnlTransducer_Torque.Controls.Add(this.pnlHeaderTorqueTransducer);
			this.pnlTransducer_Torque.Name = "pnlTransducer_Torque";
			// 
			// tlpTransducer_Torque_Setup
			// 
			resources.ApplyResources(this.tlpTransducer_Torque_Setup, "tlpTransducer_Torque_Setup");
			this.tlpTransducer_Torque_Setup.Controls.Add(this.tlpTransducer_Torque, 0, 0);
			this.tlpTransducer_Torque_Setup.Controls.Add(this.mechanicalTorqueInvertProperties, 0, 2);
			this.tlpTransducer_Torque_Setup.Name = "tlpTransducer_Torque_Setup";
			// 
			// tlpTransducer_Torque
			// 
			resources.ApplyResources(this.tlpTransducer_Torque, "tlpTransducer_Torque");
			this.tlpTransducer_Torque.Controls.Add(this.scTransducersTorque, 1, 0);
			this.tlpTransducer_Torque.Controls.Add(this.lblTransducersTorques, 0, 0);
			this.tlpTransducer_Torque.Name = "tlpTransducer_Torque";
			// 
			// scTransducersTorque
			// 
			this.scTransducersTorque.CategorySeperator = '\0';
			resources.ApplyResources(this.scTransducersTorque, "scTransducersTorque");
			this.scTransducersTorque.Name = "scTransducersTorque";
			this.scTransducersTorque.SearchControlInfoProvider = null;
			this.scTransducersTorque.SearchText = "Search";
			this.scTransducersTorque.ShowDropDown = true;
			this.scTransducersTorque.SortContent = true;
			// 
			// lblTransducersTorques
			// 
			resources.ApplyResources(this.lblTransducersTorques, "lblTransducersTorques");
			this.lblTransducersTorques.Name = "lblTransducersTorques";
			// 
			// pnlHeaderTorqueTransducer
			// 
			this.pnlHeaderTorqueTransducer.Controls.Add(this.tllTransducer_Torque);
			this.pnlHeaderTorqueTransducer.Controls.Add(this.cbTorque);
			resources.ApplyResources(this.pnlHeaderTorqueTransducer, "pnlHeaderTorqueTransducer");
			this.pnlHeaderTorqueTransducer.Name = "pnlHeaderTorqueTransducer";
			// 
			// tllTransducer_Torque
			// 
			resources.ApplyResources(this.tllTransducer_Torque, "tllTransducer_Torque");
			this.tllTransducer_Torque.ForeColor = System.Drawing.Color.Black;
			this.tllTransducer_Torque.LineColor = System.Drawing.Color.LightGray;
			this.tllTransducer_Torque.Name = "tllTransducer_Torque";
			// 
			// cbTorque
			// 
			resources.ApplyResources(this.cbTorque, "cbTorque");
			this.cbTorque.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
			this.cbTorque.Name = "cbTorque";
			// 
			// pnlTransducer_Speed
			// 
			resources.ApplyResources(this.pnlTransducer_Speed, "pnlTransducer_Speed");
			this.pnlTransducer_Speed.Controls.Add(this.tlpTransducer_Speed_Setup);
			this.pnlTransducer_Speed.Controls.Add(this.pnlHeaderSpeedTransducer);
			this.pnlTransducer_Speed.Name = "pnlTransducer_Speed";
			// 
			// tlpTransducer_Speed_Setup
			// 
			resources.ApplyResources(this.tlpTransducer_Speed_Setup, "tlpTransducer_Speed_Setup");
			this.tlpTransducer_Speed_Setup.Controls.Add(this.mechanicalSpeedInvertProperties, 0, 2);
			this.tlpTransducer_Speed_Setup.Controls.Add(this.tlpTransducer_Speed, 0, 0);
			this.tlpTransducer_Speed_Setup.Name = "tlpTransducer_Speed_Setup";
			// 
			// tlpTransducer_Speed
			// 
			resources.ApplyResources(this.tlpTransducer_Speed, "tlpTransducer_Speed");
			this.tlpTransducer_Speed.Controls.Add(this.scTransducersSpeeds, 1, 0);
			this.tlpTransducer_Speed.Controls.Add(this.lblTransducersSpeeds, 0, 0);
			this.tlpTransducer_Speed.Name = "tlpTransducer_Speed";
			// 
			// scTransducersSpeeds
			// 
			this.scTransducersSpeeds.CategorySeperator = '\0';
			resources.ApplyResources(this.scTransducersSpeeds, "scTransducersSpeeds");
			this.scTransducersSpeeds.Name = "scTransducersSpeeds";
			this.scTransducersSpeeds.SearchControlInfoProvider = null;
			this.scTransducersSpeeds.SearchText = "Search";
			this.scTransducersSpeeds.ShowDropDown = true;
			this.scTransducersSpeeds.SortContent = true;
			// 
			// lblTransducersSpeeds
			// 
			resources.ApplyResources(this.lblTransducersSpeeds, "lblTransducersSpeeds");
			this.lblTransducersSpeeds.Name = "lblTransducersSpeeds";
			// 
			// pnlHeaderSpeedTransducer
			// 
			this.pnlHeaderSpeedTransducer.Controls.Add(this.tllTransducer_Speed);
			this.pnlHeaderSpeedTransducer.Controls.Add(this.cbSpeed);
			resources.ApplyResources(this.pnlHeaderSpeedTransducer, "pnlHeaderSpeedTransducer");
			this.pnlHeaderSpeedTransducer.Name = "pnlHeaderSpeedTransducer";
			// 
			// tllTransducer_Speed
			// 
			resources.ApplyResources(this.tllTransducer_Speed, "tllTransducer_Speed");
			this.tllTransducer_Speed.ForeColor = System.Drawing.Color.Black;
			this.tllTransducer_Speed.LineColor = System.Drawing.Color.LightGray;
			this.tllTransducer_Speed.Name = "tllTransducer_Speed";
			// 
			// cbSpeed
			// 
			resources.ApplyResources(this.cbSpeed, "cbSpeed");
			this.cbSpeed.Image = global::Perception.PowerWizard.Properties.Resources.collapse_simple_blue_16x16;
			this.cbSpeed.Name = "cbSpeed";
			// 
			// motorProperties1
			// 
			resources.ApplyResources(this.motorProperties1, "motorProperties1");
			this.motorProperties1.Name = "motorProperties1";
			// 
			// mechanicalAdditionalProperties
			// 
			resources.ApplyResources(this.mechanicalAdditionalProperties, "mechanicalAdditionalProperties");
			this.mechanicalAdditionalProperties.Name = "mechanicalAdditionalProperties";
			// 
			// mechanicalFilterProperties
			// 
			resources.ApplyResources(this.mechanicalFilterProperties, "mechanicalFilterProperties");
			this.mechanicalFilterProperties.Name = "mechanicalFilterProperties";
			// 
			// mechanicalSpeedInvertProperties
			// 
			resources.ApplyResources(this.mechanicalSpeedInvertProperties, "mechanicalSpeedInvertProperties");
			this.mechanicalSpeedInvertProperties.Name = "mechanicalSpeedInvertProperties";
			// 
			// mechanicalTorqueInvertProperties
			// 
			resources.ApplyResources(this.mechanicalTorqueInvertProperties, "mechanicalTorqueInvertProperties");
			this.mechanicalTorqueInvertProperties.Name = "mechanicalTorqueInvertProperties";
			// 
			// mechanicalSpanProperties
			// 
			resources.ApplyResources(this.mechanicalSpanProperties, "mechanicalSpanProperties");
			this.mechanicalSpanProperties.Name = "mechanicalSpanProperties";
			// 
			// MechanicalConfigSetupProperties
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.motorProperties1);
			this.Controls.Add(this.mechanicalAdditionalProperties);
			this.Controls.Add(this.mechanicalFilterProperties);
			this.Controls.Add(this.pnlTransducer_Speed);
			this.Controls.Add(this.pnlTransducer_Torque);
			this.Controls.Add(this.pnlSpan);
			resources.ApplyResources(this, "$this");
			this.Name = "MechanicalConfigSetupProperties";
			this.pnlSpan.ResumeLayout(false);
			this.pnlSpan.PerformLayout();
			this.pnlHeaderSpan.ResumeLayout(false);
			this.pnlTransducer_Torque.ResumeLayout(false);
			this.pnlTransducer_Torque.PerformLayout();
			this.tlpTransducer_Torque_Setup.ResumeLayout(false);
			this.tlpTransducer_Torque_Setup.PerformLayout();
			this.tlpTransducer_Torque.ResumeLayout(false);
			this.tlpTransducer_Torque.PerformLayout();
			this.pnlHeaderTorqueTransducer.ResumeLayout(false);
			this.pnlTransducer_Speed.ResumeLayout(false);
			this.pnlTransducer_Speed.PerformLayout();
			this.tlpTransducer_Speed_Setup.ResumeLayout(false);
			this.tlpTransducer_Speed_Setup.PerformLayout();
			this.tlpTransducer_Speed.ResumeLayout(false);
			this.tlpTransducer_Speed.PerformLayout();
			this.pnlHeaderSpeedTransducer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// This container owns the tooltip, so disposing it in Dispose releases the tooltip too.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.Panel pnlSpan;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel tllSpan;
		private System.Windows.Forms.Panel pnlTransducer_Torque;
		private Perception.Controls.Extended_Controls.TransparentLinedLabel tllTransducer_Torque;
		private System.Windows.Forms.Panel pnlTransducer_Speed;
		protected Perception.Controls.Extended_Controls.TransparentLinedLabel tllTransducer_Speed;
		private MechanicalSpanProperties mechanicalSpanProperties;
		private System.Windows.Forms.Button cbTorque;
		private System.Windows.Forms.Button cbSpeed;
		private MechanicalFilterProperties mechanicalFilterProperties;
		private MechanicalAdditionalProperties mechanicalAdditionalProperties;
		private System.Windows.Forms.TableLayoutPanel tlpTransducer_Torque_Setup;
		/// <summary>
		/// Row 0 of this table comes from the designer. Rows 1 and up are added and removed at
		/// runtime by FillTorqueTransducersUI.
		/// </summary>
		private Perception.Controls.DoubleBufferedTableLayoutPanel tlpTransducer_Torque;
		private Perception.Controls.Search.SearchControl scTransducersTorque;
		private System.Windows.Forms.Label lblTransducersTorques;
		private System.Windows.Forms.TableLayoutPanel tlpTransducer_Speed_Setup;
		/// <summary>
		/// Laid out the same way as the torque table, with rows 1 and up managed by
		/// FillSpeedTransducersUI.
		/// </summary>
		private Perception.Controls.DoubleBufferedTableLayoutPanel tlpTransducer_Speed;
		private Perception.Controls.Search.SearchControl scTransducersSpeeds;
		private System.Windows.Forms.Label lblTransducersSpeeds;
		private MechanicalTorqueInvertProperties mechanicalTorqueInvertProperties;
		private MechanicalSpeedInvertProperties mechanicalSpeedInvertProperties;
		private System.Windows.Forms.Panel pnlHeaderSpan;
		private System.Windows.Forms.Panel pnlHeaderTorqueTransducer;
		private System.Windows.Forms.Panel pnlHeaderSpeedTransducer;
		private System.Windows.Forms.Button cbSpan;
		private MotorProperties motorProperties1;

		#endregion

		#region private variables

		/// <summary>
		/// The setup and manager currently hooked. Each is replaced only through its setter so that
		/// subscriptions follow it.
		/// </summary>
		private IPWMechanicalConfigSetup _mechanicalConfigSetup;
		private IPWHardwareManager _powerWizardHardwareManager;

		/// <summary>
		/// These lists are cached so that unhooking reaches exactly the channel objects that were
		/// hooked, even after the setup starts returning new lists.
		/// </summary>
		private IReadOnlyList<IPWChannel> _digitalSpeedChannels;
		private IReadOnlyList<IPWChannel> _analogSpeedChannels;
		private IReadOnlyList<IPWChannel> _digitalTorqueChannels;
		private IReadOnlyList<IPWChannel> _analogTorqueChannels;

		/// <summary>
		/// These default to false (expanded). InitUI sets them through the properties so the button
		/// images match.
		/// </summary>
		private bool _transducersSpeedCollapsed;
		private bool _transducersTorqueCollapsed;
		private bool _spanCollapsed;

		#endregion
	}
}
