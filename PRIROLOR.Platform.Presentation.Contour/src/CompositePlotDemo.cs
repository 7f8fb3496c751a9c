/*
 * Hosts a composite plot inside a WPF control template and wires demo behaviour onto it. On load,
 * it registers a readout provider that shows the crosshair position, replaces the plot's cursors
 * with a play cursor and a crosshair, and subscribes to cursor drag and rubberband events.
 * Finishing a rubberband selection replaces a named fixed delta cursor so it spans the selected
 * horizontal indices. Template buttons step the play cursor one index left or right, and a set
 * button writes a parsed scale factor into the composite data's scaling parameters. Axis zoom and
 * pan are turned on once the composite finishes building, and that handler then detaches itself.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Numerics;

namespace PRIROLOR.Platform.Presentation.Contour
{
	public class CompositePlotDemo : Control
	{
		#region Data members
		/// <summary>
		/// Set to true by the drag start handler and back to false by the drag stop handler.
		/// </summary>
		bool dragging = false;
		#endregion Data members

		#region Private nested types
		/// <summary>
		/// A minimal <see cref="IReadoutProvider{TSource}"/> implementation.
		/// </summary>
		private class DemoReadoutProvider : IReadoutProvider<IPlotData>
		{
			/// <summary>
			/// Fixed keys let repeated FormatReadout calls find the group and item they created
			/// earlier instead of adding duplicates.
			/// </summary>
			private static Guid MyGroup = Guid.Parse("{65BAAA90-26BA-4B99-B41E-3D63801505B7}");
			private static Guid KeyDemo = Guid.Parse("{736BA106-F133-433C-A225-08A0ACF50B80}");

			#region IReadoutProvider implementation

			#region Properties
			/// <summary>
			/// Gets the name of the provider.
			/// </summary>
			/// <value>A <see cref="string"/> representing the name.</value>
			string IReadoutProvider<IPlotData>.Name { get { return "Demo readout provider"; } }
			#endregion Properties

			#region Methods
			/// <summary>
			/// Formats the readout.
			/// </summary>
			/// <param name="readoutData">The readout data.</param>
			/// <param name="extra">The optional provider-specific parameters.</param>
			/// <param name="dataChanged">if set to <c>true</c> the data has changed.</param>
			void IReadoutProvider<IPlotData>.FormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
			{
				if (readoutData == null)
					return;

				// The group is looked up first and created only when absent, so it exists once per
				// readout data.
				IReadoutGroup group = readoutData.Groups[MyGroup];
				if (group == null)
				{
					group = readoutData.Groups.Create(MyGroup, "My Group", 10);
				}

				// The group is created before this check, so a hidden group still exists but its
				// item is never filled.
				if (!group.IsVisible)
					return;

				if (extra == null)
					return;

                // With no cursor container, the null-conditional yields null and the method
                // returns without writing a value.
                ICrossHairCursor cursor = extra.CursorContainer?.FindFirstCursorOfType<ICrossHairCursor>();
				if (cursor == null)
					return;

				// The item follows the same lookup-or-create pattern as the group, keyed by
				// KeyDemo.
				IReadoutGroupItem item = group.Items[KeyDemo];
				if (item == null)
				{
					item = group.Items.Create(KeyDemo, "Demo");
				}

				// For example, a cursor at (3, 4.5) gives "(3, 4.5)", with the numbers formatted
				// in the current culture.
				item.Value = string.Format("({0}, {1})", cursor.Point.X, cursor.Point.Y);
			}

			/// <summary>
			/// Invoked right after the readout provider had been added to the <paramref name="readoutData"/>.
			/// </summary>
			/// <param name="readoutData">The readout data.</param>
			void IReadoutProvider<IPlotData>.ProviderAdded(IReadoutData readoutData)
			{
			}

			/// <summary>
			/// Invoked right after the readout provider had been removed from the <paramref name="readoutData"/>.
			/// </summary>
			/// <param name="readoutData">The readout data.</param>
			void IReadoutProvider<IPlotData>.ProviderRemoved(IReadoutData readoutData)
			{
			}
			#endregion Methods

			string IReadoutProvider<IPlotData>.FilterItems { get => string.Empty; set { } }

			#endregion IReadoutProvider implementation
		}
		#endregion Private nested types

		#region Construction
		static CompositePlotDemo()
		{
			// Makes WPF look up the default style keyed by this type, so the template that
			// supplies the named buttons and compositePlot comes from theme resources.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CompositePlotDemo), new FrameworkPropertyMetadata(typeof(CompositePlotDemo)));
		}

		public CompositePlotDemo()
		{
			this.Loaded += new RoutedEventHandler(CompositePlotDemo_Loaded);
		}
		#endregion Construction

		#region Event handling
		private void CompositePlotDemo_Loaded(object sender, RoutedEventArgs e)
		{
			// The plot and the composite must both be in the visual tree, or nothing below is
			// wired up.
			Plot plot = CompositeControl.FindFirstVisualChildOfType<Plot>(this);
			if (plot == null)
				return;

			CompositePlot composite = CompositeControl.FindFirstVisualChildOfType<CompositePlot>(this);
			if (composite == null)
				return;

			composite.ReadoutProviders.Add(new DemoReadoutProvider());

			// Clearing first leaves only the two demo cursors, added in order: play cursor, then
			// crosshair.
			plot.Cursors.Clear();

			// demo cursors
			IPlayCursor play = StockCursors.CreatePlayCursor();
			plot.Cursors.Add(play);

			plot.Cursors.Add(StockCursors.CreateCrossHairCursor());

			plot.RubberbandMode = RubberbandMode.StretchVertical;

			// Looked up by the name Play. If no cursor has that name, or it is not a vertical
			// cursor, the starting index of 10 is skipped.
			IVerticalCursor vlt = plot.Cursors["Play"] as IVerticalCursor;
			if (vlt != null)
				vlt.SetIndex(10, plot, false);

			ICrossHairCursor cross = plot.Cursors.FindFirstOfType<ICrossHairCursor>();

			PlotData data = plot.DataContext as PlotData;

			plot.CursorDragStop += Plot_CursorDragStop;
			plot.CursorDragStart += Plot_CursorDragStart;
			plot.CursorPositionChanged += Plot_CursorPositionChanged;
			plot.RubberbandSelectionStarted += new Plot.RubberbandSelectionStartedEventHandler(Plot_RubberbandSelectionStarted);
			plot.RubberbandSelectionCompleted += new Plot.RubberbandSelectionCompletedEventHandler(Plot_RubberbandSelectionCompleted);
		}

		/// <summary>
		/// Only the horizontal start and stop indices shape the new cursor; the vertical indices
		/// are only traced.
		/// </summary>
		private void Plot_RubberbandSelectionCompleted(object sender, RubberbandSelectionCompletedEventArgs e)
		{
			Trace.WriteLine(string.Format("RubberbandSelectionCompleted({0}, {1}, {2}, {3})", e.NearestHorizontalDataIndexStart, e.NearestVerticalDataIndexStart, e.NearestHorizontalDataIndexStop, e.NearestVerticalDataIndexStop));

			Plot plot = sender as Plot;
			if (plot == null)
				return;

			// Removing any earlier cursor named slangeFixed before inserting keeps this handler
			// from adding more than one of them.
			ICursor cursor = plot.Cursors.FindFirstWithName("slangeFixed");

			if (cursor != null)
			{
				plot.Cursors.Remove(cursor);
			}

			// Inserted at position 0 rather than appended, so it comes before the play and
			// crosshair cursors in the collection.
			plot.Cursors.Insert(0, StockCursors.CreateFixedDeltaCursor("slangeFixed", e.NearestHorizontalDataIndexStart, e.NearestHorizontalDataIndexStop));
		}

		private void Plot_RubberbandSelectionStarted(object sender, RubberbandSelectionStartedEventArgs e)
		{
			Trace.WriteLine(string.Format("RubberbandSelectionStarted({0}, {1})", e.NearestHorizontalDataIndex, e.NearestVerticalDataIndex));
		}

		private void Plot_CursorPositionChanged(object sender, CursorPositionChangedEventArgs e)
		{
			if (dragging)
			{ }
		}

		private void Plot_CursorDragStart(object sender, CursorDragStartEventArgs e)
		{
			dragging = true;
		}

		private void Plot_CursorDragStop(object sender, CursorDragStopEventArgs e)
		{
			dragging = false;
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			if (Template == null)
				return;

			// Each named template part is optional; a part that is missing or of the wrong type
			// just goes unwired.
			Button leftButton = Template.FindName("leftButton", this) as Button;
			if (leftButton != null)
				leftButton.Click += OnLeftButtonClick;

			Button rightButton = Template.FindName("rightButton", this) as Button;
			if (rightButton != null)
				rightButton.Click += OnRightButtonClick;

			Button setButton = Template.FindName("setButton", this) as Button;
			if (setButton != null)
				setButton.Click += OnSetButtonClick;

			// The handler removes itself after its first run, so the axis setup happens once per
			// subscription.
			CompositePlot composite = Template.FindName("compositePlot", this) as CompositePlot;
			if (composite != null)
				composite.BuildCompleted += new CompositeControl.BuildCompletedEventHandler(OnCompositePlotBuildCompleted);
		}

		private void OnCompositePlotBuildCompleted(object sender)
		{
			CompositePlot composite = sender as CompositePlot;
			if (composite == null)
				return;

			Plot plot = CompositeControl.FindFirstVisualChildOfType<Plot>(composite);
			HorizontalAxis horAxis = composite.HorizontalAxis;
			if (horAxis != null)
			{
				horAxis.Visibility = Visibility.Visible;
				horAxis.AxisScroll = AxisScroll.ZoomPan;
			}

			VerticalAxis verAxis = composite.VerticalAxis;
			if (verAxis != null)
			{
				verAxis.AxisScroll = AxisScroll.ZoomPan;
			}

			// Delegate equality compares target and method, so this new delegate instance removes
			// the one added in OnApplyTemplate.
			composite.BuildCompleted -= new CompositeControl.BuildCompletedEventHandler(OnCompositePlotBuildCompleted);
		}

		private void OnLeftButtonClick(object sender, RoutedEventArgs e)
		{
			Plot plot = CompositeControl.FindFirstVisualChildOfType<Plot>(this);
			if (plot == null)
				return;

			IVerticalCursor vlt = plot.Cursors["Play"] as IVerticalCursor;
			if (vlt == null)
				return;

			// Steps one index left, for example from 10 to 9, passing true where the load handler
			// passed false.
			vlt.SetIndex(vlt.Index - 1, plot, true);
		}

		private void OnRightButtonClick(object sender, RoutedEventArgs e)
		{
			Plot plot = CompositeControl.FindFirstVisualChildOfType<Plot>(this);
			if (plot == null)
				return;

			IVerticalCursor vlt = plot.Cursors["Play"] as IVerticalCursor;
			// Mirror of the left button: steps one index right, for example from 10 to 11.
			if (vlt != null)
				vlt.SetIndex(vlt.Index + 1, plot, true);
		}

		private void OnSetButtonClick(object sender, RoutedEventArgs e)
		{
			Plot plot = CompositeControl.FindFirstVisualChildOfType<Plot>(this);
			if (plot == null)
				return;

			TextBox box = Template.FindName("scaleFactor", this) as TextBox;
			if (box == null)
				return;

			float factor = 1;
			// TryParse uses the current culture. On bad input the handler returns and the existing
			// factor is left unchanged.
			if (!float.TryParse(box.Text, out factor))
				return;

			CompositePlot composite = CompositeControl.FindFirstVisualChildOfType<CompositePlot>(this);
			if (composite == null)
				return;

			CompositePlotData plotData = composite.DataContext as CompositePlotData;
			if (plotData == null)
				return;

			// Returns when the composite data's transformation has no scaling parameters, so a
			// non-scaling transform is never touched.
			ScalingTransformParameters parameters = plotData.Transformation.GetParameters<ScalingTransformParameters>();
			if (parameters == null)
				return;

			parameters.Factor = factor;
		}
		#endregion Event handling
	}
}
