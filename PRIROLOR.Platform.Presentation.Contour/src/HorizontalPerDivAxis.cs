/*
 * Draws the foreground of a bottom horizontal axis, which is rows of formatted tick labels at
 * normalized positions plus an optional highlighted thumb range. OnRenderForeground builds lists
 * of HorizontalFormattedTick from GetFirstAndLast, GetFormattedTicks or
 * GetFormattedTicksStartStop, wraps each list in a HorizontalFormattedTickCollection and renders
 * it clipped to the control. When the limits implement IPerDivAxis with AnnotationPerTick false,
 * the tick row holds only the first and last values and a centered "<value>/div" annotation;
 * otherwise every tickmark is labeled. FormatSeconds turns a second count into a clock-style
 * string for both tick builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;


namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// Bottom Horizontal Axis
	/// Example: -----------Label -------|-------
	///                     |------ Tick-|-------
	///                     10----------20--------
	/// </summary>
	public class HorizontalPerDivAxis : HorizontalAxis
	{
		/// <summary>
		/// Renders the start/stop labels, the axis label, the per division annotation
		/// (or the tickmark values) and the thumb range highlight.
		/// </summary>
		/// <param name="drawingContext"></param>
		protected override void OnRenderForeground(DrawingContext drawingContext)
		{
			// Reserves one unit of height below the top edge for the axis line, but only when that
			// line is shown.
			double axisLineSpace = (IsAxisLineVisible) ? 1.0 : 0.0;
			double textHeight = FontFactory.GetTextHeight();
			double tickDrawingHeight = textHeight;
			double tickMarksPosY = axisLineSpace + Axis.tickmarkSize;
			// In compressed layout the label row and tick row share one y; otherwise the label row
			// sits one text height below the tick row.
			double labelPosY = (IsCompressedLayout) ? tickMarksPosY : tickMarksPosY + tickDrawingHeight;
			FormattedText fmtXaxisLabel = (!string.IsNullOrEmpty(Label)) ? FontFactory.CreateFormattedText(Label, Foreground) : null;

			// The axis label text is passed as the unit to GetFormattedLabel, so the per-division
			// value carries the same unit as the axis.
			string timeLabel = (fmtXaxisLabel != null) ? fmtXaxisLabel.Text : "";

			// Compressed layout draws a single row; the other layout draws a start/stop/label row
			// and then a separate tick row.
			if (IsCompressedLayout)
			{
				//Draw tickmarks with alt columns and labels.
				var ticks = new LinkedList<HorizontalFormattedTick>();
				var perDivLimits = this.AxisLimits as IPerDivAxis;
				if (perDivLimits != null && perDivLimits.AnnotationPerTick == false)
				{
					//Add first and last
					ticks.AddLastRange(GetFirstAndLast());

					//Add ticks per division
					float[] tickValues = this.AxisLimits.GetTickmarks(true);
					
					// Divides the span from StartValue to the second-to-last tickmark by the
					// number of intervals in it. Example: tickmarks 0,1,2,3,4,5 with StartValue 0
					// give (4 - 0) / 4 = 1.
					double perDivTime = (tickValues[tickValues.Length-2] - this.AxisLimits.StartValue) / (tickValues.Length - 2);
					var unit = perDivLimits.GetFormattedLabel((float)perDivTime, timeLabel);
					FormattedText lbl = FontFactory.CreateFormattedText(unit + "/div", false, Foreground);
					if (lbl != null)
					{
						// Position 0.5 centers the per-division annotation between the first and
						// last labels.
						ticks.AddLast(new HorizontalFormattedTick(lbl, 0.5f, 3));
					}
				}
				else
				{
					//Add last and first.
					ticks.AddLastRange(GetFormattedTicks());
				}

				var tickCollection = new HorizontalFormattedTickCollection(ticks);
				// The clip region lasts only for the using block, so clipping applies to this
				// render call alone.
				using (new DrawingContextClipRegion(drawingContext, this))
				{
					tickCollection.Render(drawingContext, ActualWidth, tickMarksPosY);
				}
			}
			else
			{
				//Add last and first but not tickmarks.
				var ticks = new LinkedList<HorizontalFormattedTick>();
				ticks.AddLastRange(GetFormattedTicksStartStop());
				if (fmtXaxisLabel != null)
				{
					ticks.AddLast(new HorizontalFormattedTick(fmtXaxisLabel, 0.5f, 3));
				}

				var tickCollection = new HorizontalFormattedTickCollection(ticks);
				using (new DrawingContextClipRegion(drawingContext, this))
				{
					tickCollection.Render(drawingContext, ActualWidth, labelPosY);
				}

				//Draw tickmarks with alt columns and labels.
				var ticks2 = new LinkedList<HorizontalFormattedTick>();
				var perDivLimits = this.AxisLimits as IPerDivAxis;
				if (perDivLimits != null && perDivLimits.AnnotationPerTick == false)
				{
					//Add first and last
					ticks2.AddLastRange(GetFirstAndLast());

					//Add ticks per division
					float[] tickValues = this.AxisLimits.GetTickmarks(true);

					double perDivTime = (tickValues[tickValues.Length - 2] - this.AxisLimits.StartValue) / (tickValues.Length - 2);
					var unit = perDivLimits.GetFormattedLabel((float)perDivTime, timeLabel);
					FormattedText lbl = FontFactory.CreateFormattedText(unit + "/div", false, Foreground);
					if (lbl != null)
					{
						ticks2.AddLast(new HorizontalFormattedTick(lbl, 0.5f, 3));
					}
				}
				else
				{
					//Add last and first.
					ticks2.AddLastRange(GetFormattedTicks());
				}

				var tickCollection2 = new HorizontalFormattedTickCollection(ticks2);
				using (new DrawingContextClipRegion(drawingContext, this))
				{
					tickCollection2.Render(drawingContext, ActualWidth, tickMarksPosY);
				}
			}
			
			// Start and Stop are multiplied by ActualWidth, so they are fractions of the width.
			// Example: 0.25 and 0.5 on a 400-wide axis give a band from 100 to 200.
			if (ThumbRange.IsEmpty == false)
			{
				// The thumb band is drawn only in the non-compressed layout, on the label row.
				if (ThumbRange.IsEntity == false && IsCompressedLayout == false)
				{
					//Render ThumbDot
					double start = ThumbRange.Start * ActualWidth;
					double stop = ThumbRange.Stop * ActualWidth;
					Brush brush = new SolidColorBrush(HoverColor);
					Rect rect = new Rect(start, labelPosY, stop - start, textHeight);
					// The opacity push is popped right after the fill, so the two edge lines below
					// draw at full opacity.
					drawingContext.PushOpacity(ThumbOpasity);
					drawingContext.DrawRectangle(brush, null, rect);
					drawingContext.Pop();
					DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, start, rect.Top, rect.Bottom);
					DrawingContextGuided.DrawVerticalLine(drawingContext, linePen, stop, rect.Top, rect.Bottom);
				}
			}
		}

		#region Support methods
		/// <summary>
		/// Validate data context and retrieves Limits, formats and normalizes tickmarks.
		/// If no limits exist empty array is returned
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<HorizontalFormattedTick> GetFormattedTicks()
		{
			// Returns an empty sequence when the DataContext is not AxisData, when there are no
			// limits or when there are no tickmarks.
			AxisData axisData = DataContext as AxisData;
			if (axisData == null)
			{
				return new HorizontalFormattedTick[0];
			}

			if (AxisLimits == null)
			{
				return new HorizontalFormattedTick[0];
			}

			float[] arrTicks = AxisLimits.GetTickmarks(true);
			if (arrTicks == null)
			{
				return new HorizontalFormattedTick[0];
			}
			// Sorting ascending makes index 0 and the last index the smallest and largest values,
			// which the column and label rules below rely on.
			arrTicks = arrTicks.OrderBy(x => x).ToArray();

			LinkedList<HorizontalFormattedTick> lstFormattedTicks = new LinkedList<HorizontalFormattedTick>();
			// The endpoints get column 2, and the middle index gets column 1 when there are more
			// than two ticks. Example: five ticks give columns 2,0,1,0,2; two ticks give 2,2.
			for (int i = 0; i < arrTicks.Length; i++)
			{
				int column = 0;
				if (i == 0 || i == arrTicks.Length - 1)
					column = 2;

				if (arrTicks.Length > 2)
				{
					if (i == arrTicks.Length / 2)
					{
						column = 1;
					}
				}

				// Only the two endpoint values carry the axis label as a suffix.
				string label = (i == 0 || i == arrTicks.Length - 1) ? Label : "";
				string formattedTick = "";
				// PerDivAxisLimits values are shown as time through FormatSeconds; other limits
				// use their own tick format followed by the label.
				if (this.AxisLimits is PerDivAxisLimits)
				{
					formattedTick = FormatSeconds(arrTicks[i], label);
				}
				else
				{
					formattedTick = AxisLimits.GetFormattedTick(arrTicks[i]) + label;
				}

				FormattedText fmtTickValue = FontFactory.CreateFormattedText(formattedTick, false, Foreground);

				float normalisedPosition;
				// Ticks whose value cannot be normalized are dropped rather than placed.
				if (TryGetNormalizedTickValue(arrTicks[i], out normalisedPosition))
				{
					lstFormattedTicks.AddLast(new HorizontalFormattedTick(fmtTickValue, normalisedPosition, column));
				}
			}

			// Ensure at least 2 ticks
			if (lstFormattedTicks.FirstOrDefault(x => x.NormalizedPosition == 0) == null)
			{
				// Adds a start tick in column 3 when no tick normalized to exactly 0.
				FormattedText fmtTickValue = FontFactory.CreateFormattedText(AxisLimits.GetFormattedTick(this.AxisLimits_StartValue) + Label, false, Foreground);
				lstFormattedTicks.AddLast(new HorizontalFormattedTick(fmtTickValue, 0, 3 ));
			}

			// The test is exact float equality, so a last tick normalized to something like 0.9999
			// does not count and a stop tick is added at 1.
			if (lstFormattedTicks.FirstOrDefault(x => x.NormalizedPosition == 1.0f) == null)
			{
				string formattedTick = "";
				if (this.AxisLimits is PerDivAxisLimits)
				{
					formattedTick = FormatSeconds(this.AxisLimits_StopValue, this.Label);
				}
				else
				{
					formattedTick = AxisLimits.GetFormattedTick(this.AxisLimits_StopValue) + Label;
				}

				FormattedText fmtTickValue = FontFactory.CreateFormattedText(formattedTick, false, Foreground);
				lstFormattedTicks.AddLast(new HorizontalFormattedTick(fmtTickValue, 1, 3 ));
			}

			// Reversing changes only the order of the ticks; each tick keeps its normalized
			// position.
			if (AxisDir == HorizontalAxisDir.RightToLeft)
			{
				return lstFormattedTicks.Reverse();
			}

			return lstFormattedTicks;
		}
		#endregion

		#region Support methods for parent class
		/// <summary>
		/// Gets first and last tickmark formatted.
		/// </summary>
		/// <returns></returns>
		IEnumerable<HorizontalFormattedTick> GetFirstAndLast()
		{
			AxisData axisData = DataContext as AxisData;
			if (axisData == null)
			{
				return new HorizontalFormattedTick[0];
			}

			if (this.AxisLimits == null)
			{
				return new HorizontalFormattedTick[0];
			}

			float[] arrTicks = this.AxisLimits.GetTickmarks(true);
			if (arrTicks == null)
			{
				return new HorizontalFormattedTick[0];
			}


			var lstFormattedTicks = new LinkedList<HorizontalFormattedTick>();

			// Both end labels take their unit from the data context's ValidatedLabel, not from the
			// Label property.
			string unit = axisData.ValidatedLabel;


			// The array is not sorted here, so first and last follow the order GetTickmarks
			// returns.
			float[] values = new float[] { arrTicks[0] };
			float firstValue = arrTicks[0];
			float lastValue = arrTicks[arrTicks.Length - 1];
			string firstLabel, lastLabel;
			var ipdAxisLimits = this.AxisLimits as IPerDivAxis;
			// Without IPerDivAxis, values of 1 or more are formatted as time and smaller ones with
			// FloatingPointString.Format(v, 3) plus the unit. Example: 90 becomes "01:30" while
			// 0.5 goes through the three-digit formatter.
			if (ipdAxisLimits != null)
			{
				firstLabel = ipdAxisLimits.GetFormattedLabel(firstValue, unit);
				lastLabel = ipdAxisLimits.GetFormattedLabel(lastValue, unit);
			}
			else
			{
				if (firstValue >= 1.0f)
				{
					firstLabel = FormatSeconds(firstValue, unit);
				}
				else
				{
					firstLabel = FloatingPointString.Format(firstValue, 3) + unit;
				}

				if (lastValue >= 1.0f)
				{
					lastLabel = FormatSeconds(lastValue, unit);
				}
				else
				{
					lastLabel = FloatingPointString.Format(lastValue, 3) + unit;
				}
			}
			
			FormattedText left = FontFactory.CreateFormattedText(firstLabel, false, Foreground);

			// NormalizeValues rewrites the array in place, and the tick is skipped when it fails
			// or yields NaN.
			if (AxisLimits.NormalizeValues(values, true) == true && float.IsNaN(values[0]) == false)
			{
				lstFormattedTicks.AddLast(new HorizontalFormattedTick(left, values[0], 2));
			}

			FormattedText right = FontFactory.CreateFormattedText(lastLabel, false, Foreground);

			// A fresh array is needed because normalization overwrote the first value.
			values = new float[] { arrTicks[arrTicks.Length - 1] };
			if (AxisLimits.NormalizeValues(values, true) == true && float.IsNaN(values[0]) == false)
			{
				lstFormattedTicks.AddLast(new HorizontalFormattedTick(right, values[0], 2));
			}

			if (AxisDir == HorizontalAxisDir.RightToLeft)
			{
				return lstFormattedTicks.Reverse();
			}

			return lstFormattedTicks;
		}

		/// <summary>
		/// Formats seconds to displayble string
		/// </summary>
		/// <param name="totalSeconds"></param>
		/// <param name="label"></param>
		/// <returns></returns>
		internal static string FormatSeconds(float totalSeconds, string label)
		{
			// The sign is taken before Duration makes the span positive, so all branches format a
			// magnitude and put "-" in front.
			TimeSpan ts = TimeSpan.FromSeconds(totalSeconds);
			string format = ts.Ticks < 0 ? "-" : string.Empty;
			ts = ts.Duration();

			// Example: 90000 seconds is 1 day 1 hour and gives "1.01:00:00"; 3700 gives
			// "01:01:40".
			if (ts.Days > 0)
			{
				return format + ts.ToString(@"d\.hh\:mm\:ss");
			}

			if (ts.Hours > 0)
			{
				return format + ts.ToString(@"hh\:mm\:ss");
			}

			// Example: 90 seconds gives "01:30". The label is not appended in this branch or the
			// ones above.
			if (ts.Minutes > 0)
			{
				return format + ts.ToString(@"mm\:ss");
			}
			else 
			{
				// Under one minute the raw seconds are printed with the current culture's number
				// format, followed by the label. Example: -30 gives "-30" plus the label.
				return format + ts.TotalSeconds.ToString() + label;
			}
		}
		#endregion
	}
}
