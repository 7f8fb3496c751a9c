/*
 * Shows a grid of power-wizard meters in a table layout panel, with one control per data source.
 * Header meters span a whole row, and plain meters fill the columns from left to right.
 * AddPowerWizardMeters builds meters from data sources, works out the row count again, and then
 * SetLayout chooses between two layouts: a top-docked grid with percent-width columns, or a
 * fixed-size left-docked grid when ShowAll is on and the meters fit. Drag-drop and the insert
 * methods change the selected data provider list, not the controls. A started flag, guarded by a
 * lock, decides whether meters show live values or review values taken at a cursor time on a
 * linked display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;
using System.Drawing;
using System.ComponentModel;
using CommonTypes;
using Perception.Common;
using Perception.Controls;
using Perception.Core;
using Perception.Core.Diagnostics;
using Perception.Core.Extensions;
using Perception.Controls.DigitalMeter;
using TimeView;


namespace Perception.PowerWizard
{
	internal partial class PowerWizardMeterContainer : DoubleBufferedTableLayoutPanel, INotifyPropertyChanged
	{
		public PowerWizardMeterContainer()
		{
		    // Lets meters dragged within the grid reach OnDragEnter and OnDragDrop.
		    AllowDrop = true;
			Disposed += OnDisposed;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				var cp = base.CreateParams;
				cp.ExStyle |= 0x02000000;  // Turn on WS_EX_COMPOSITED for preventing flashing
				return cp;
			}
		}

		/// <summary>
		/// Asserts that every PropertyChanged subscriber has already unsubscribed, drops the
		/// delegate, and unlinks from any display by passing null to LinkToScope.
		/// </summary>
		private void OnDisposed(object sender, EventArgs e)
		{
			if (_propertyChanged != null)
			{
				DiagnosticsLogger.Assert(_propertyChanged.GetInvocationList().Length == 0, "PowerWizardMeterContainer::DisposeInternal -> Not all propertychanged subscribers have unhooked");
				_propertyChanged = null;
			}
			LinkToScope(null);
		}

		private PropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Explicit interface implementation, so only callers holding the container as
		/// INotifyPropertyChanged can subscribe; handlers collect in _propertyChanged.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { _propertyChanged += value; }
			remove { _propertyChanged -= value; }
		}
		/// <summary>
		/// Raises PropertyChanged with this container as sender, and does nothing when there are no
		/// subscribers.
		/// </summary>
		protected void NotifyPropertyChanged(string name)
		{
			if (_propertyChanged != null)
				_propertyChanged(this, new PropertyChangedEventArgs(name));
		}

	    /// <summary>
	    /// A drop moves the dragged meter's data provider to the end of the selected list, with
	    /// notifications held during the remove and add. Nothing happens when no setup is set or no
	    /// providers are selected.
	    /// </summary>
	    protected override void OnDragDrop(DragEventArgs drgevent)
	    {
			base.OnDragDrop(drgevent);

			var dataProviders = _dataProvidersSetup?.SelectedDataProviders;
			if (dataProviders == null || dataProviders.Count <= 0) return;
			// The data object is keyed by the concrete dragged type, so each of the three meter
			// types is tried in turn.
			if (drgevent.Data.GetDataPresent(typeof(BlankPowerWizardMeter)) ||
			    drgevent.Data.GetDataPresent(typeof(PowerWizardMeter)) ||
			    drgevent.Data.GetDataPresent(typeof(HeaderPowerWizardMeter)))
			{
				var powerWizardMeter = drgevent.Data.GetData(typeof(BlankPowerWizardMeter)) as PowerWizardMeterBase;
				if (powerWizardMeter == null)
					powerWizardMeter = drgevent.Data.GetData(typeof (PowerWizardMeter)) as PowerWizardMeterBase;
				if (powerWizardMeter == null)
					powerWizardMeter = drgevent.Data.GetData(typeof (HeaderPowerWizardMeter)) as PowerWizardMeterBase;

				if (powerWizardMeter != null)
				{
					dataProviders.SuspendNotifications();
					dataProviders.Remove(powerWizardMeter?.DataSource?.DataProvider);
					dataProviders.Add(powerWizardMeter?.DataSource?.DataProvider);
					dataProviders.ResumeNotifications();
				}

			}
	    }

	    protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// The default is no drop; only a payload holding one of the three meter types gets the
			// Move effect.
			drgevent.Effect = DragDropEffects.None;
			if (drgevent.Data.GetDataPresent(typeof (BlankPowerWizardMeter)) ||
				drgevent.Data.GetDataPresent(typeof (PowerWizardMeter)) ||
				drgevent.Data.GetDataPresent(typeof (HeaderPowerWizardMeter)))
			{	
				var powerWizardMeter = drgevent.Data.GetData(typeof (BlankPowerWizardMeter)) as PowerWizardMeterBase;
				if (powerWizardMeter == null)
					powerWizardMeter = drgevent.Data.GetData(typeof (PowerWizardMeter)) as PowerWizardMeterBase;
				if (powerWizardMeter == null)
					powerWizardMeter = drgevent.Data.GetData(typeof (HeaderPowerWizardMeter)) as PowerWizardMeterBase;

				if (powerWizardMeter != null) drgevent.Effect = DragDropEffects.Move;
			}
			base.OnDragEnter(drgevent);
			Invalidate();
		}

		internal void SetDataProvidersSetup(IPWDataProvidersSetup dataProvidersSetup)
		{
			_dataProvidersSetup = dataProvidersSetup;
		}

		/// <summary>
		/// Empties the meter collection and clears the active meter, which raises the ActiveMeter
		/// change if a meter was active. AutoSize stays off during the teardown and is turned back
		/// on afterwards.
		/// </summary>
		internal void CleanupPowerWizardMeters()
		{
			if (this.Controls == null) return;

			SuspendLayout();
			this.AutoSize = false;
			this.Controls.Dispose();
			this.Controls.Clear();
			SetActiveControl(null);
			this.AutoSize = true;
			ResumeLayout();
		}

		/// <summary>
		/// Creates one meter per data source and appends them; returns early when none are created.
		/// The new meters enter review mode and take the cursor time if the container is stopped.
		/// </summary>
		internal void AddPowerWizardMeters(List<DataConsumerMeterDataSource> dataSources, PWMeterStyles meterStyle, Color meterBackColor)
		{
			var newMeters = CreatePowerWizardMeters(_dataProvidersSetup, dataSources, meterStyle, meterBackColor);
			if (newMeters == null || newMeters.Count == 0) return;

			// Records whether an outer call already suspended layout, so only the outermost call
			// resumes it and clears the flag.
			bool updatingLayout = _updatingLayout;
			if(!updatingLayout)
			{
				_updatingLayout = true;
				SuspendLayout();
			}

			Controls.AddRange(newMeters.ToArray());

			// One spare row is added beyond the rows the meters need, e.g. 3 columns holding a
			// header and 4 meters need 3 rows, so RowCount becomes 4.
			RowCount = CalculateRowCount(Controls, ColumnCount)+1;
			SetLayout(meterStyle);
			SetReview(!Started);
			SetReviewTime();

			if (!updatingLayout)
			{
				ResumeLayout();
				_updatingLayout = false;
			}

		}


		/// <summary>
		/// Only while stopped and with cursors present: reads the active cursor's time and pushes
		/// it to the meters.
		/// </summary>
		private void SetReviewTime()
		{
			if (!Started && _verticalCursors != null)
			{
				double reviewTime = _verticalCursors.ActiveItem.time;
				SetReviewTime(reviewTime);
			}
		}

		/// <summary>
		/// Each header takes a row of its own and closes any partly filled row of plain meters, and
		/// plain meters wrap after columnCount. Example with 2 columns and M,M,M,H,M: M,M gives 1;
		/// M leaves 1 pending; H closes it and takes a row, giving 3; the last M gives 4.
		/// </summary>
		private static int CalculateRowCount(TableLayoutControlCollection controls, int columnCount)
		{
			var result = 0;
			var simpleMeterCount = 0;
			foreach (Control control in controls)
			{
				if (control is HeaderPowerWizardMeter)
				{
					result++;
					if (simpleMeterCount > 0) result++;
					simpleMeterCount = 0;
				}
				else
				{
					simpleMeterCount++;
					if (simpleMeterCount >= columnCount)
					{
						result++;
						simpleMeterCount = 0;
					}
				}
			}
			if (simpleMeterCount > 0) result++;

			return result;
		}

		/// <summary>
		/// Only PowerWizardMeter instances cache values; blank and header meters are skipped.
		/// </summary>
		internal void CacheValues()
		{
			foreach (Control control in this.Controls)
			{
				var powerWizardMeter = control as PowerWizardMeter;
				if(powerWizardMeter != null)
				{
					powerWizardMeter.CacheValues();
				}
			}
		}

		/// <summary>
		/// Sets the flag under the lock, then switches the meters to live values before they cache.
		/// </summary>
		internal void Start()
		{
			lock (_lock)
			{
				_started = true;
			}
			SetReview(false);
			CacheValues();
		}

		/// <summary>
		/// The flag is cleared first because SetReviewTime checks Started; the cursor time then
		/// reaches the meters before they enter review.
		/// </summary>
		internal void Stop()
		{
			lock (_lock)
			{
				_started = false;
			}
			SetReviewTime();
			SetReview(true);
			CacheValues();
		}

		/// <summary>
		/// Read under the same lock that Start and Stop use to write _started.
		/// </summary>
		internal bool Started
		{
			get
			{
				lock (_lock)
				{
					return _started;
				}
			}
		}

		internal PowerWizardMeterBase ActiveMeter
		{
			get { return _activePowerWizardMeter; }
		}

		/// <summary>
		/// When false, SetActiveControl still tracks the meter but never marks it Active.
		/// </summary>
		internal bool ShowActiveMeter { get; set; }

		/// <summary>
		/// Always deactivates the previous meter, then marks the new one Active only if
		/// ShowActiveMeter is set. ActiveMeter is announced only when the reference changes.
		/// </summary>
		internal void SetActiveControl(PowerWizardMeterBase powerWizardMeter)
		{
			if (_activePowerWizardMeter != null)
			{
				_activePowerWizardMeter.Active = false;
			}

			var changed = !ReferenceEquals(_activePowerWizardMeter, powerWizardMeter);
			_activePowerWizardMeter = powerWizardMeter;

			if (_activePowerWizardMeter != null && ShowActiveMeter)
			{
				_activePowerWizardMeter.Active = true;
			}
			if (changed)
			{
				NotifyPropertyChanged("ActiveMeter");
			}
		}

		/// <summary>
		/// Inserts a blank provider at the index of the given meter's provider, or at the front
		/// when no meter is given.
		/// </summary>
		internal void InsertEmptyMeterBefore(PowerWizardMeterBase powerWizardMeter)
		{
			int index = 0;
			if (powerWizardMeter != null)
			{
				var currActiveDataProvider = powerWizardMeter.DataSource.DataProvider;
				index = _dataProvidersSetup.SelectedDataProviders.IndexOf(currActiveDataProvider);
			}

			var newDataProvider = new BlankDataProvider();
			_dataProvidersSetup.SelectedDataProviders.Insert(index, newDataProvider);

			// Active meter has now changed due to meters shifting down
			if (Controls.Count > index)
			{
				// Reads Controls at the same index right after the insert and makes that control
				// the active meter.
				SetActiveControl(Controls[index] as PowerWizardMeterBase);
			}
		}

		/// <summary>
		/// Same as InsertEmptyMeterBefore, but inserts a header provider.
		/// </summary>
		internal void InsertHeaderBefore(PowerWizardMeterBase powerWizardMeter)
		{
			int index = 0;
			if (powerWizardMeter != null)
			{
				var currActiveDataProvider = powerWizardMeter.DataSource.DataProvider;
				index = _dataProvidersSetup.SelectedDataProviders.IndexOf(currActiveDataProvider);
			}

			var newDataProvider = new HeaderDataProvider();
			_dataProvidersSetup.SelectedDataProviders.Insert(index, newDataProvider);

			// Active meter has now changed due to meters shifting down
			if (Controls.Count > index)
			{
				SetActiveControl(Controls[index] as PowerWizardMeterBase);
			}
		}

	    /// <summary>
	    /// Acts only on a real change: it recomputes the rows, with the spare row, and applies the
	    /// last stored meter style again.
	    /// </summary>
	    internal int NumberOfColumns
	    {
			get { return ColumnCount; }
			set
			{
				if (value != ColumnCount)
				{
					var updatingLayout = _updatingLayout;
					if (!updatingLayout)
					{
						_updatingLayout = true;
						SuspendLayout();
						AutoSize = false;
					}
					ColumnCount = value;
					RowCount = CalculateRowCount(Controls, ColumnCount) + 1;
					SetLayout(_meterStyle);

					if (!updatingLayout)
					{
						AutoSize = true;
						ResumeLayout();
						_updatingLayout = false;
					}
				}
			}
	    }

		/// <summary>
		/// Switches between trying the left-docked fitted layout and the top-docked grid, and lays
		/// out again only on a change.
		/// </summary>
		internal bool ShowAll
		{
			get { return _showAll; }
			set
			{
				if (_showAll == value) return;

				_showAll = value;
				UpdateLayout();
			}
		}

		/// <summary>
		/// Looks up the display by name; when no program is set or the name matches no display, the
		/// result is null. It relinks and lays out only for a different instance.
		/// </summary>
		internal string LinkedDisplayName
		{
			set
			{
				var newDisplay = GetTimeDisplay(value);
				if (ReferenceEquals(_linkedDisplay, newDisplay))
					return;

				LinkToScope(newDisplay);
				UpdateLayout();
			}
		}

		internal void UpdateLayout()
		{
			var updatingLayout = _updatingLayout;
			if (!updatingLayout)
			{
				_updatingLayout = true;
				SuspendLayout();
				AutoSize = false;
			}
			SetLayout(_meterStyle);

			if (!updatingLayout)
			{
				AutoSize = true;
				ResumeLayout();
				_updatingLayout = false;
			}
		}

		/// <summary>
		/// Passes the flag, under its given name, only to header meters.
		/// </summary>
		internal void SetReadOnly(bool isReadWrite)
		{
			foreach (object control in Controls)
			{
				if (control is HeaderPowerWizardMeter)
				{
					((HeaderPowerWizardMeter)control).SetReadOnly(isReadWrite);
				}
			}
		}

		private Perception.Interfaces.IDisplay GetTimeDisplay(string displayName)
		{
			if (ProgramProvider.Program != null)
				return ProgramProvider.Program.ComponentManager[displayName] as Perception.Interfaces.IDisplay;
			return null;
		}
		/// <summary>
		/// Reacts only to SweepID, taking the review time from the active cursor again.
		/// </summary>
		private void OnDisplayPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "SweepID":
					SetReviewTime();
					break;
			}
		}

		/// <summary>
		/// The flag blocks re-entry. The style is stored even before the handle exists, so a later
		/// UpdateLayout uses it.
		/// </summary>
		private void SetLayout(PWMeterStyles? meterStyle)
		{
			if (_handlingSetLayout) return;
			_handlingSetLayout = true;

			_meterStyle = meterStyle; 

			if (!IsHandleCreated)
			{
				_handlingSetLayout = false;
				return;
			}

			// Fit test: each non-header row gets the parent height minus the header heights,
			// divided evenly. E.g. height 600, RowCount 4 and one 40-high header give 560 / 2 =
			// 280 per row, before the padding is taken off.
			var floatToLeftIfPossible = ShowAll;
			if (floatToLeftIfPossible)
			{
				if (Parent != null)
				{
					var rowCount = Math.Max(0, RowCount - 1);
					var parentWidth = Parent.Width;
					var parentHeight = Parent.Height;

					foreach (Control control in Controls)
					{
						var pwMeterControl = control as PowerWizardMeterBase;
						if (pwMeterControl != null)
						{
							if (pwMeterControl is HeaderPowerWizardMeter)
							{
								parentHeight -= pwMeterControl.Height;
								rowCount--;
							}
						}
					}

					if (rowCount > 0)
					{
						int parentMeterHeight = parentHeight / rowCount;
						var pwMeterAspectRatio =
							DigitalMeter.GetAspectRatio((_meterStyle & PWMeterStyles.MeterStyleAnalog) != PWMeterStyles.MeterStyleAnalog);
						var parentPadding = new Padding(PowerWizardMeterBase.METERPADDING);
						var pwMeterHeight = parentMeterHeight - parentPadding.Vertical;
						var pwMeterWidth = (int) (pwMeterHeight/pwMeterAspectRatio);
						var likelyTotalWidth = (pwMeterWidth + parentPadding.Horizontal)*NumberOfColumns;
						// If the meter width estimated from the aspect ratio, times the columns,
						// is wider than the parent, the top-docked grid is used instead.
						if (likelyTotalWidth > parentWidth) floatToLeftIfPossible = false;
					}
				}
			}

			if (floatToLeftIfPossible)
			{
				Dock = DockStyle.Left;

				RowStyles.Clear();
				ColumnStyles.Clear();

				var rowCount = Math.Max(0, RowCount - 1);
				// With rowCount 0 the division gives infinity, but the loop then adds no rows.
				var rowHeight = 100.0f/rowCount;
				for (int i = 0; i < rowCount; i++)
				{
					RowStyles.Add(new RowStyle(SizeType.Percent, rowHeight));
				}
				if(rowCount < RowCount)
					RowStyles.Add(new RowStyle(SizeType.AutoSize));  // Let the last row be collapsable if empty

				for (int i = 0; i < ColumnCount; i++)
				{
					ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
				}


				foreach (Control control in Controls)
				{
					var pwMeterControl = control as PowerWizardMeterBase;
					if (pwMeterControl != null)
					{
						if (pwMeterControl is HeaderPowerWizardMeter)
						{
							pwMeterControl.Dock = DockStyle.Top;
							this.SetColumnSpan(control, ColumnCount);

							var position = this.GetPositionFromControl(control);
							// Header rows switch to AutoSize so they keep their own height instead
							// of a percent share.
							RowStyles[position.Row].SizeType = SizeType.AutoSize;
						}
						else
						{
							pwMeterControl.Dock = DockStyle.Left;
						}
						pwMeterControl.AutoSizeBehaviour = DigitalMeter.AutoSizeBehaviourStyle.Fixed;
					}
				}
			}
			else
			{
				// Rows auto-size and the columns share the width equally, e.g. 4 columns get 25%
				// each.
				Dock = DockStyle.Top;

				RowStyles.Clear();
				ColumnStyles.Clear();

				for(int i=0;i<RowCount;i++)
				{
					RowStyles.Add(new RowStyle(SizeType.AutoSize));
				}
				var columnWidth = 100.0f/ColumnCount;
				for (int i = 0; i < ColumnCount; i++)
				{
					ColumnStyles.Add(new ColumnStyle(SizeType.Percent, columnWidth));
				}

				foreach (Control control in Controls)
				{
					var pwMeterControl = control as PowerWizardMeterBase;
					if (pwMeterControl != null)
					{
						pwMeterControl.Dock = DockStyle.Top;
						if (pwMeterControl is HeaderPowerWizardMeter)
						{
							this.SetColumnSpan(control, ColumnCount);
						}
						pwMeterControl.AutoSizeBehaviour = DigitalMeter.AutoSizeBehaviourStyle.AutoSize;
					}
				}
			}
			_handlingSetLayout = false;
		}

		/// <summary>
		/// Any provider that is neither blank nor header gets a full PowerWizardMeter.
		/// </summary>
		private List<PowerWizardMeterBase> CreatePowerWizardMeters(IPWDataProvidersSetup dataProvidersSetup, List<DataConsumerMeterDataSource> dataSources, PWMeterStyles meterStyle, Color meterBackColor)
		{
			var dataConsumerMeters = new List<PowerWizardMeterBase>();

			foreach (var dataSource in dataSources)
			{
				PowerWizardMeterBase powerWizardMeter = null;
				if (dataSource.DataProvider is BlankDataProvider)
				{
					powerWizardMeter = new BlankPowerWizardMeter(this, dataProvidersSetup, dataSource, meterStyle);
				}
				else if (dataSource.DataProvider is HeaderDataProvider)
				{
					powerWizardMeter = new HeaderPowerWizardMeter(this, dataProvidersSetup, dataSource, meterStyle);
				}
				else
				{
					powerWizardMeter = new PowerWizardMeter(this, dataProvidersSetup, dataSource, meterStyle);
				}
				powerWizardMeter.Dock = DockStyle.Top;
				powerWizardMeter.MeterBackColor = meterBackColor;

				dataConsumerMeters.Add(powerWizardMeter);

			}
			return dataConsumerMeters;
		}

		/// <summary>
		/// Only PowerWizardMeter instances have a review mode.
		/// </summary>
		private void SetReview(bool review)
		{
			foreach (Control control in Controls)
			{
				var powerWizardMeter = control as PowerWizardMeter;
				if(powerWizardMeter != null)
				{
					powerWizardMeter.Review = review;
				}
			}
		}

		/// <summary>
		/// If the linked display exposes a time-display COM interface, the display time is
		/// converted to time relative to its active trace; otherwise the time is passed on
		/// unchanged.
		/// </summary>
		private void SetReviewTime(double reviewTime)
		{
			var timeDisplay = ((_linkedDisplay as Perception.IComComponent)?.ComInterface as TimeDisplayLib.ITimeDisplay);
			if (timeDisplay != null)
			{
				timeDisplay.ConvertDisplayTimeToRelativeTraceTime(timeDisplay.ActiveTrace, reviewTime, out reviewTime);
			}

			foreach (Control control in Controls)
			{
				var powerWizardMeter = control as PowerWizardMeter;
				if (powerWizardMeter != null)
				{
					powerWizardMeter.ReviewTime = reviewTime;
				}
			}
		}

		/// <summary>
		/// Only moves of the active cursor matter, and only while stopped.
		/// </summary>
		private void Cursors_TimeChanged(int lNo, double time)
		{
			if(!Started && _verticalCursors != null && _verticalCursors.ActiveIndex == lNo)
			{
				SetReviewTime(time);
			}
		}

		/// <summary>
		/// When the active cursor changes, the new cursor's time is read and applied.
		/// </summary>
		private void Cursors_ActiveChanged(int lNo)
		{
			if(!Started && _verticalCursors != null)
			{
				double time = _verticalCursors[lNo].time;
				SetReviewTime(time);
			}

		}

		/// <summary>
		/// With GrowStyle FixedSize the panel adds no rows or columns by itself, so RowCount and
		/// ColumnCount are set in code.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// PowerWizardMeterContainer
			// 
			this.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Guards only _started.
		/// </summary>
		private object _lock = new object();

		private IPWDataProvidersSetup _dataProvidersSetup = null;
		private PowerWizardMeterBase _activePowerWizardMeter = null;
		private PWMeterStyles? _meterStyle = null;

		/// <summary>
		/// Set while SetLayout runs so nested calls return at once.
		/// </summary>
		private bool _handlingSetLayout = false;
		private bool _showAll = false;
		private Perception.Interfaces.IDisplay _linkedDisplay = null;
		private CDCursors _verticalCursors = null;
		private bool _started = false;
		/// <summary>
		/// Shared by the layout methods so nested calls suspend and resume layout only once.
		/// </summary>
		private bool _updatingLayout = false;
	}
}
