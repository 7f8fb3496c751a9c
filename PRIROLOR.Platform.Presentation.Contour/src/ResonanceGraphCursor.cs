/*
 * Marks the resonance around the main cursor's position on a frequency-domain graph and lists its
 * figures in the readout. OnRender and OnFormatReadout both find the first IMainGraphCursor in the
 * container and take its index. Each passes that index, with the first graph of the collection, to
 * the Parameters object. Its Compute method returns the peak frequency, the two 3 dB edges and a
 * damping ratio. Rendering draws a solid line at the peak and dotted lines at the edges, and the
 * readout fills up to four keyed items in the "Resonance" group. By default Parameters is the
 * nested SimpleResonanceParameters, which climbs to the local maximum and interpolates where the
 * curve falls to peak/√2.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour
{
   /// <summary>
   /// Graph cursor to measure resonance locations.
   /// </summary>
   class ResonanceGraphCursor : GraphCursor, IResonanceGraphCursor
   {
      #region Private types and constants

      /// <summary>
      /// Fixed keys for the four readout items, so each pass finds and updates the same items.
      /// </summary>
      static private Guid
         KeyResonanceFrequency = Guid.Parse("{BE0E9A6A-E279-4BDA-80D5-651A9477B085}"),
         KeyResonanceWidth = Guid.Parse("{AC8E755C-C81B-4C26-978B-EC6A022DCE23}"),
         KeyResonanceDamping = Guid.Parse("{3F96ED11-7C24-4E27-967D-EF31F608D58A}"),
         KeyResonanceResidue = Guid.Parse("{9A6076C4-A072-4D50-BFF8-78B073BF9D09}");

      /// <summary>
      /// Passed to Untouch at the start of each readout pass, so that RemoveUntouched afterwards
      /// drops any of these items that were not refreshed.
      /// </summary>
      static private Guid[] allKeys = new Guid[] { KeyResonanceFrequency, KeyResonanceWidth, KeyResonanceDamping, KeyResonanceResidue };

      /// <summary>
      /// This is a very basic implementation of <see cref="IResonanceParameters"/>.
      /// If no other implementation is provided from outside, this simple implementation is initially assigned
      /// to the internal <see cref="ResonanceGraphCursor.parameters"/> variable.
      /// </summary>
      class SimpleResonanceParameters : IResonanceParameters
      {
         /// <summary>
         /// Dividing the peak by this value gives the decay level that the edge searches look for.
         /// </summary>
         static double sqrt2 = Math.Sqrt(2);
         /// <summary>
         /// Sets how far the curve may rise above its lowest value since the peak before an edge
         /// search gives up. A factor of 1.122 allows a rise of 12.2%.
         /// </summary>
         static double hysterests = 1.122;


         #region Private methods

         /// <summary>
         /// Used on the width xR − xL, so an infinite or NaN width leaves the edge outputs
         /// undefined.
         /// </summary>
         private static bool IsDefined(double v)
         {
            return !double.IsNaN(v) && !double.IsInfinity(v);
         }


         #endregion


         #region Interface implementations

         /// <summary>
         /// Every output starts as NaN, so each early return leaves them undefined. The method
         /// returns true once a peak is located, even when no 3 dB edges are found; in that case
         /// left3dB, right3dB and dampingRatio stay NaN.
         /// </summary>
         bool IResonanceParameters.Compute(IGraphData data, int index, out float resonanceFrequency, out float left3dB, out float right3dB, out float dampingRatio, out float residue)
         {
            resonanceFrequency = float.NaN;
            left3dB = float.NaN;
            right3dB = float.NaN;
            dampingRatio = float.NaN;
            residue = float.NaN;

            if (data == null)
               return false;

            var axis = data.Axis;
            if (axis == null)
               return false;

            bool isFrequencyDomain;
            {
               // The data counts as frequency domain if its property map names FrequencyDomain or,
               // failing that, if the axis unit contains "Hz". Otherwise no resonance is computed.
               var false_must_check_axis_unit_label =
               data.PropertyMap.GetValue(GraphMetaDataAttribute.GraphMetaDataEnumDomain.ToString(), out GraphMetaDataEnumDomain domain) &&
               domain == GraphMetaDataEnumDomain.FrequencyDomain;

               isFrequencyDomain = false_must_check_axis_unit_label;

               if (!isFrequencyDomain)
                  isFrequencyDomain = data.Axis?.Unit?.Contains("Hz") == true;
               if (!isFrequencyDomain)
                  return false;
            }


            float[] values = data.GetValues();
            if (values == null)
               return false;

            int len = values.Length;
            if (len <= 0)
               return false;

            // The index must lie inside values; an empty array was already rejected above.
            if (index < 0 || index > (len - 1))
               return false;

            // determine local max. peak
            int i;
            // Hill climb: first move left while the left neighbour is higher, then right while the
            // right neighbour is higher. For example, values {1,3,5,4,2} with index 4 move left to
            // i = 2 (value 5). The right loop then stops at once because 4 < 5.
            for (i = index; i > 0; i--)
            {
               if (values[i - 1] > values[i])
                  continue;
               break;
            }
            for (; i < (len - 1); i++)
            {
               if (values[i + 1] > values[i])
                  continue;
               break;
            }

            resonanceFrequency = axis.GetCenterValue(i);

            double xL = 0, xR = 0;
            double peak = values[i];
            // The −3 dB level of an amplitude peak. For example, a peak of 1.0 gives about 0.7071.
            double decay = peak / sqrt2;
            double lastmin = peak;
            double thre = peak;
            bool found = false;

            // Walks right from the peak while each sample stays at or below thre. thre starts at
            // the peak and then tracks the lowest sample seen times hysterests, capped at the
            // peak. A rise of more than 12.2% over that minimum therefore ends the search without
            // an edge.
            for (int k = i + 1; k < len && values[k] <= thre; k++)
            {
               if (values[k] <= decay)
               {
                  double x0 = axis.GetCenterValue(k - 1);
                  double x1 = axis.GetCenterValue(k);
                  // Linearly interpolates where the curve crosses decay between samples k−1 and k.
                  // For example, x0 = 100, x1 = 110, values 0.8 and 0.6 and decay 0.7071 give 100
                  // + 10·0.0929/0.2 ≈ 104.6.
                  xR = x0 + (x1 - x0) * (values[k - 1] - decay) / (values[k - 1] - values[k]);
                  found = true;
                  break;
               }
               else
               {
                  lastmin = Math.Min(lastmin, values[k]);
                  thre = Math.Min(values[i], lastmin * hysterests);
               }
            }

            // The left edge is searched only when a right edge was found, with thre and lastmin
            // reset to the peak. As a result, both edges are set together or neither is.
            if (found)
            {
               found = false;
               thre = lastmin = values[i];

               for (int k = i - 1; k >= 0 && values[k] <= thre; k--)
               {
                  if (values[k] <= decay)
                  {
                     double x0 = axis.GetCenterValue(k);
                     double x1 = axis.GetCenterValue(k + 1);
                     // Mirrors the right-side interpolation, here between k and the sample k+1
                     // nearer the peak.
                     xL = x0 + (x1 - x0) * (decay - values[k]) / (values[k + 1] - values[k]);
                     found = true;
                     break;
                  }
                  else
                  {
                     lastmin = Math.Min(lastmin, values[k]);
                     thre = Math.Min(values[i], lastmin * hysterests);
                  }
               }
            }

            if (found && IsDefined(xR - xL))
            {
               left3dB = (float)xL;
               right3dB = (float)xR;

               // Computes the damping ratio in percent as half the relative bandwidth: (xR −
               // xL)/f·50. For example, edges at 995 and 1005 Hz around 1000 Hz give 0.5. The next
               // line rounds non-negative values to three decimals.
               double qFactor = (xR - xL) / resonanceFrequency * 50;
               qFactor = (int)(1000 * qFactor + .5) / 1000.0;
               dampingRatio = (float)qFactor;
            }

            return !float.IsNaN(resonanceFrequency);
         }

         #endregion
      }

      #endregion


      /// <summary>
      /// Creates and returns the <see cref="ResonanceGraphCursor"/> object.
      /// </summary>
      public ResonanceGraphCursor()
         : base("Resonance", false, true)
      {
      }


      /// <summary>
      /// The clone starts with the default SimpleResonanceParameters; a Parameters object assigned
      /// to this cursor is not carried over.
      /// </summary>
      protected override ICursor OnClone()
      {
         return new ResonanceGraphCursor();
      }
      #region IResonanceCursor implementations

      IResonanceParameters parameters = new SimpleResonanceParameters();
      /// <summary>
      /// Gets or sets the <see cref="IResonanceParameters"/> instance used as parameters/functions
      /// to compute, analyze and validate the resonance information.
      /// </summary>
      /// <remarks>
      /// The accepted <see cref="IResonanceParameters"/> implementation is an optional
      /// service for not, but if a valid object is not given, it renders the resonance
      /// cursor to do nothing.
      /// </remarks>
      IResonanceParameters IResonanceGraphCursor.Parameters
      {
         get { return parameters; }
         // Null is accepted. OnRender and OnFormatReadout then return without drawing or computing
         // anything.
         set
         {
            if (parameters == value)
               return;

            parameters = value;
         }
      }


      #endregion


      #region GraphCursor handler methods

      protected override void OnRender(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
      {
         if (graphDataCollection == null)
            return;

         if (axisMapping == null)
            return;

         var graphData = graphDataCollection.FirstOrDefault();
         if (graphData == null)
            return;
         if (graphData.Length <= 0)
            return;

         // Only an axis mapping that also implements IReadoutProviderData<IGraphDataCollection>
         // gives access to the cursor container, so any other mapping draws nothing.
         if (!(axisMapping is IReadoutProviderData<IGraphDataCollection> provider))
            return;

         int index;
         {
            // The resonance follows the main cursor. Without one, or while its index is negative,
            // nothing is drawn.
            var cursor = provider.CursorContainer.FindFirstCursorOfType<IMainGraphCursor>();
            if (cursor == null)
               return;
            index = cursor.Index;
            if (index < 0)
               return;
         }


         if (((IResonanceGraphCursor)this).Parameters == null)
            return;

         int
             stride = source.BackBufferStride;
         IntPtr
            buffer = source.BackBuffer;
         int
            pixelWidth = source.PixelWidth,
            pixelHeight = source.PixelHeight;

         // Draws with the first colour supplied, or 0 when none is given.
         var color =
            colors != null && colors.Any() ? colors.First() : UInt32.MinValue;


         if (((IResonanceGraphCursor)this).Parameters.Compute(graphData, index, out var resonanceFrequency, out var left3dB, out var right3dB, out var dampingRatio, out var residue))
         {
            int resonanceColumn;
            {
               var xValues = new[] { resonanceFrequency };
               if (!axisMapping.NormalizeValues(xValues, AxisOrientation.Horizontal))
                  return;

               // Scales the normalized position onto 0..pixelWidth−1; for example, 0.5 on a
               // 201-pixel bitmap gives column 100. If the peak falls outside the bitmap the
               // method returns, so no edge lines are drawn either.
               resonanceColumn = (int)((xValues[0] * (pixelWidth - 1)));
               if (resonanceColumn < 0 || resonanceColumn > pixelWidth - 1)
                  return;

               Unsafe.VerticalLine(buffer, stride, 0, pixelHeight - 1, resonanceColumn, color);
            }

            if (!float.IsNaN(left3dB))
            {
               var xValues = new[] { left3dB };
               if (axisMapping.NormalizeValues(xValues, AxisOrientation.Horizontal))
               {
                  var column = (int)((xValues[0] * (pixelWidth - 1)));
                  if (column >= 0 && column <= pixelWidth - 1)
                  {
                     // An edge line is drawn only at least 3 pixels from the peak line, so a
                     // narrow resonance shows only the solid line.
                     if (resonanceColumn - column >= 3)
                        Unsafe.VerticalDottedLine(buffer, stride, 0, pixelHeight - 1, column, color);
                  }
               }
            }

            if (!float.IsNaN(right3dB))
            {
               var xValues = new[] { right3dB };
               if (axisMapping.NormalizeValues(xValues, AxisOrientation.Horizontal))
               {
                  var column = (int)((xValues[0] * (pixelWidth - 1)));
                  if (column >= 0 && column <= pixelWidth - 1)
                  {
                     if (column - resonanceColumn >= 3)
                        Unsafe.VerticalDottedLine(buffer, stride, 0, pixelHeight - 1, column, color);
                  }
               }
            }
         }
      }
      protected override CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
      {
         return CursorHit.None; // not draggable
      }
      protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
      {
         if (readoutData == null)
            return;



         // Looks up the group first and creates it, with order 1, only when it is missing.
         var group = readoutData.Groups?[ReadoutGroups.ResonanceCursor];
         if (group == null)
            group = readoutData.Groups?.Create(ReadoutGroups.ResonanceCursor, "Resonance", 1);

         // Group visibility follows the cursor before the visibility check returns, so a hidden
         // cursor also hides its group.
         group.IsVisible = ((IGraphCursor)this).IsVisible;

         if (!((IGraphCursor)this).IsVisible)
            return;

         if (extra == null)
            return;



         var graphData = extra.Data.FirstOrDefault();
         if (graphData == null)
            return;

         // Reads the level unit from the data's property map; it is used only in the residue text.
         graphData.PropertyMap.GetValue(PropertyMap.LevelUnit, out string yUnit);

         int index;
         {
            var cursor = extra != null ? extra.CursorContainer?.FindFirstCursorOfType<IMainGraphCursor>() : null;
            if (cursor == null)
               return;

            index = cursor.Index;
            if (index < 0)
               return;
         }


         if (((IResonanceGraphCursor)this).Parameters == null)
            return;



         var items = group.Items;
         {
            // Marks the four keys as untouched. Each item rewritten below is touched again, and
            // RemoveUntouched drops the rest, so a failed Compute clears all four items from the
            // group.
            group.Items.Untouch(allKeys);


            if (((IResonanceGraphCursor)this).Parameters.Compute(graphData, index, out float resonanceFrequency, out float left3dB, out float right3dB, out float dampingRatio, out float residue))
            {
               int order = 1;

               {
                  var item = items.Create(KeyResonanceFrequency, "Frequency", order++);

                  // Uses the axis mapping's tick formatting, so the frequency reads like the axis
                  // labels. Without a mapping it falls back to two digits via FloatingPointString.
                  string s = extra.AxisMapping != null ? extra.AxisMapping.GetFormattedTick(resonanceFrequency, AxisOrientation.Horizontal) :
                     FloatingPointString.Format(resonanceFrequency, 2);
                  item.Value = s + " Hz";
                  group.Items.Touch(item);
               }

               {
                  var item = items.Create(KeyResonanceWidth, "Width 3dB", order++);

                  // The width is the right edge minus the left edge, or "?" when either edge is
                  // undefined.
                  item.Value = (!float.IsNaN(left3dB) && !float.IsNaN(right3dB)) ? (FloatingPointString.Format(right3dB - left3dB, 2)) + " Hz" : "?";
                  group.Items.Touch(item);
               }

               {
                  var item = items.Create(KeyResonanceDamping, "Damping Ratio", order++);

                  item.Value = (!float.IsNaN(dampingRatio)) ? FloatingPointString.Format(dampingRatio, 2) + " %" : "?";
                  group.Items.Touch(item);
               }

               {
                  var item = items.Create(KeyResonanceResidue, "Residue", order++);

                  item.Value = (!float.IsNaN(residue)) ? FloatingPointString.Format(residue, 2) + " " + yUnit + " * Hz" : "?";
                  group.Items.Touch(item);
               }
            }

            group.Items.RemoveUntouched();
         }
      }
      /// <summary>
      /// The P key toggles this cursor.
      /// </summary>
      protected override Key GetToggleKey()
      {
         return Key.P;
      }

      /// <summary>
      /// Reports the adorner as hidden whatever the stored flag holds.
      /// </summary>
      protected override bool GetIsAdornerVisible()
      {
         return false;
      }





      /// <summary>
      /// Names "Main" as the cursor this one depends on; OnRender and OnFormatReadout read the
      /// index of the IMainGraphCursor.
      /// </summary>
      protected override bool OnGetDependencyCursor(out string name)
      {
         name = "Main";
         return true;
      }


      #endregion
   }
}
