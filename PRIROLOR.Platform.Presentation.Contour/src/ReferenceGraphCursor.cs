/*
 * Draws a vertical reference line at this cursor's sample index on the first graph of a
 * collection, hit-tests that line, and fills a "Reference" readout group. The inherited index is
 * turned into an axis value and then into a pixel column through the axis mapping, so rendering
 * and hit testing follow the axis rather than the raw sample position. The readout shows this
 * cursor's X and Y and, when the container holds an IMainGraphCursor, dX and dY as main minus
 * reference. Four flags select which readout items exist; OnFilterItemsChanged sets them from
 * FilterItems, and each OnFormatReadout call creates or removes items to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour
{
   /// <summary>
   /// Graph cursor to measure reference locations.
   /// </summary>
   class ReferenceGraphCursor : SingleIndexCursor, IReferenceGraphCursor
   {
      #region Private types and constants

      /// <summary>
      /// These keys identify the four readout items inside the group's item collection, so later
      /// calls can find, create or remove the same items.
      /// </summary>
      private static Guid
         KeyX = Guid.Parse("454330D0-F31B-4070-AFDC-AF1D1A48500C"),
         KeyDeltaX = Guid.Parse("8F9430A6-C2FE-4313-B8E9-642D36BF837B"),
         KeyY = Guid.Parse("D4BF2C1C-4460-4DAF-B35F-B559CB43D3E5"),
         KeyDeltaY = Guid.Parse("6E4921CD-5507-496A-9D7F-5AA388C586BA");

      #endregion


      #region Fields

      /// <summary>
      /// Every item is enabled until OnFilterItemsChanged recomputes these flags.
      /// </summary>
      private bool
         useX = true, useY = true, useDeltaX = true, useDeltaY = true;

      #endregion


      /// <summary>
      /// Creates and returns the <see cref="ReferenceGraphCursor"/> object.
      /// </summary>
      public ReferenceGraphCursor()
         : base("Reference", false, true)
      {
      }


      /// <summary>
      /// The clone comes from the parameterless constructor, so it starts at index -1 with all four
      /// readout items enabled.
      /// </summary>
      protected override ICursor OnClone()
      {
         return new ReferenceGraphCursor();
      }
      protected override void OnRender(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
      {
         if (graphDataCollection == null)
            return;

         // Only the first graph of the collection is drawn against.
         var graphData = graphDataCollection.FirstOrDefault();

         if (graphData == null)
            return;
         if (graphData.Length <= 0)
            return;

         int
             stride = source.BackBufferStride;
         IntPtr
            buffer = source.BackBuffer;
         int
            pixelWidth = source.PixelWidth,
            pixelHeight = source.PixelHeight;

         // Without a colour table the line is drawn with the value 0.
         uint v = 0; // color
         if (colors != null && colors.Any())
            v = colors.First();

         if (graphData.Axis == null)
            return;

         // The column comes from the axis value at Index, normalized by the mapping; for example,
         // a normalized value of 0.5 on a 201-pixel-wide bitmap gives column 100.
         var xValue = graphData.Axis.GetCenterValue(Index);
         var xValues = new[] { xValue };

         if (axisMapping == null)
            return;
         if (!axisMapping.NormalizeValues(xValues, AxisOrientation.Horizontal))
            return;


         if (float.IsNaN(xValues[0]))
            return;

         // The normalized X value is expected in the range 0..1 and is scaled to a pixel column.
         // Values outside that range leave the bitmap and are not drawn.
         var column = (int)((xValues[0] * (pixelWidth - 1)));

         // This check also catches a negative normalized value, which the int cast would otherwise
         // place in column 0 only when it lies between -1 and 0.
         if (column < 0 || column > (pixelWidth - 1))
            return;


         var yValue = graphData[Index];
         if (float.IsNaN(yValue))
            return;

         var yValues = new[] { yValue };
         // Below the data point the line is solid and above it the line is dotted. Rows grow
         // downwards, so 1 - y maps level 1 to row 0.
         if (axisMapping.NormalizeValues(yValues, AxisOrientation.Level))
         {
            yValue = yValues[0];
            double val = Normalize.Validate(1 - yValue);
            // For example, a normalized level of 0.25 on a 101-pixel-high bitmap gives val 0.75
            // and row 75, so the solid part runs over rows 75 to 100 and the dotted part over rows
            // 0 to 75.
            int row = (int)((val * (pixelHeight - 1)));

            Unsafe.VerticalLine(buffer, stride, row, pixelHeight - 1, column, v);
            Unsafe.VerticalDottedLine(buffer, stride, 0, row, column, v);
         }
         else
         {
            // When the level cannot be normalized, a full-height solid line is drawn instead.
            Unsafe.VerticalLine(buffer, stride, 0, pixelHeight - 1, column, v);
         }
      }
      /// <summary>
      /// The column is computed as in OnRender, but the Y value is not checked, so the line can be
      /// hit over its full height even where OnRender draws nothing.
      /// </summary>
      protected override CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
      {
         if (source == null)
            return CursorHit.None;
         if (data == null)
            return CursorHit.None;
         if (data.Axis == null)
            return CursorHit.None;
         if (data.Length <= 0)
            return CursorHit.None;


         var width = source.PixelWidth;
         var height = source.PixelHeight;

         var xValue = data.Axis.GetCenterValue(Index);
         var xValues = new[] { xValue };
         if (axisMapping == null)
            return CursorHit.None;
         if (!axisMapping.NormalizeValues(xValues, AxisOrientation.Horizontal))
            return CursorHit.None;

         var column = (int)(xValues[0] * (width - 1));

         if (column >= 0 && column <= (width - 1))
         {
            // The hit zone is 6 pixels wide, centred on the line.
            var rect = new PixelRect(column - 3, 0, 6, height);
            if (rect.Contains(point))
               return CursorHit.Body;
         }

         return CursorHit.None;
      }

      protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
      {
         if (readoutData == null)
            return;

         // The group is created with display order 3 when it does not exist yet.
         var group = readoutData.Groups?[ReadoutGroups.ReferenceCursor];
         if (group == null)
            group = readoutData.Groups?.Create(ReadoutGroups.ReferenceCursor, "Reference", 3);

         // Visibility is copied before the extra check, so the group is shown or hidden even when
         // no data is supplied.
         group.IsVisible = ((IGraphCursor)this).IsVisible;

         if (extra == null)
            return;

         var graphData = extra.Data?.FirstOrDefault();

         if (graphData == null)
            return;

         if (dataChanged)
         {
            // When the data changes and the index lies outside it, the cursor is moved to the
            // middle sample, for example 512 for 1024 samples. Owner notification is skipped for
            // this move.
            if ((Index < 0) || (Index > (graphData.Length - 1)))
               SetIndex(graphData.Length / 2, null, false);
         }

         // Existing items are looked up first; enabled ones that are missing are created with
         // fixed orders 1 to 4, and disabled ones are removed.
         var items = group.Items;
         var itemX = items[KeyX];
         var itemY = items[KeyY];
         var itemdX = items[KeyDeltaX];
         var itemdY = items[KeyDeltaY];

         if (useX)
         {
            if (itemX == null)
               itemX = items.Create(KeyX, "X", 1);
         }
         else
         {
            items.Remove(KeyX);
         }
         if (useY)
         {
            if (itemY == null)
               itemY = items.Create(KeyY, "Y", 2);
         }
         else
         {
            items.Remove(KeyY);
         }
         if (useDeltaX)
         {
            if (itemdX == null)
               itemdX = items.Create(KeyDeltaX, "dX", 3);
         }
         else
         {
            items.Remove(KeyDeltaX);
         }
         if (useDeltaY)
         {
            if (itemdY == null)
               itemdY = items.Create(KeyDeltaY, "dY", 4);
         }
         else
         {
            items.Remove(KeyDeltaY);
         }

         // Without an axis mapping, both units are empty strings.
         var xUnit = extra.AxisMapping != null ? extra.AxisMapping.GetUnitText(AxisOrientation.Horizontal, false) : string.Empty;
         var yUnit = extra.AxisMapping != null ? extra.AxisMapping.GetUnitText(AxisOrientation.Level, false) : string.Empty;

         // Without an axis this is NaN, and the X item then shows the raw index instead of a
         // formatted axis value.
         var xValue = graphData?.Axis != null ? graphData.Axis.GetCenterValue(Index) : float.NaN;

         if (useX)
         {
            if (float.IsNaN(xValue))
            {
               itemX.Value = $"{Index} index";
            }
            else
            {
               var s = extra.AxisMapping != null ? extra.AxisMapping.GetFormattedTick(xValue, AxisOrientation.Horizontal) : string.Empty;
               itemX.Value = $"{s} {xUnit}";
            }
         }

         // The Y readout looks up the sample through the axis value at Index, not through Index
         // directly.
         var yValue = GetValidatedValue(graphData, extra.AxisMapping, false, xValue, false);
         if (useY)
            itemY.Value = FloatingPointString.Format(yValue, true, yUnit);

         float xCenter = float.NaN;
         float yValue2 = float.NaN;
         // The main cursor is the first IMainGraphCursor found in the container; without a
         // container, xCenter and yValue2 stay NaN and both deltas show "?".
         if (extra.CursorContainer != null)
         {
            var cursor = extra.CursorContainer.FindFirstCursorOfType<IMainGraphCursor>();

            if (cursor != null)
            {
               // dX and dY are the main cursor minus this reference cursor. A missing main cursor
               // or an undefined value shows "?".
               var dataAxis = (graphData?.Axis != null) ? graphData.Axis : null;
               if (dataAxis != null)
                  xCenter = dataAxis.GetCenterValue(cursor.Index);

               // The main cursor's Y is read by its index directly, unlike this cursor's Y, which
               // goes through the axis value.
               if (GetValidatedValue(graphData, extra.AxisMapping, false, cursor.Index, out float yV))
                  yValue2 = yV;
            }
         }

         if (useDeltaX)
         {
            if (float.IsNaN(xCenter) || float.IsNaN(xValue))
               itemdX.Value = "?";
            else
               itemdX.Value = FloatingPointString.Format(xCenter - xValue, true, xUnit);
         }

         if (useDeltaY)
         {
            if (float.IsNaN(yValue2) || float.IsNaN(yValue))
               itemdY.Value = "?";
            else
               itemdY.Value = FloatingPointString.Format(yValue2 - yValue, true, yUnit);
         }
      }

      /// <summary>
      /// The R key toggles this cursor.
      /// </summary>
      protected override Key GetToggleKey()
      {
         return Key.R;
      }
      /// <summary>
      /// The adorner is reported hidden whatever the stored flag says.
      /// </summary>
      protected override bool GetIsAdornerVisible()
      {
         return false;
      }

      protected override void OnFilterItemsChanged()
      {
         base.OnFilterItemsChanged();
         var filterItems = ((IReadoutProvider<IGraphDataCollection>)this).FilterItems;
         // FilterItems is a comma-separated list. Each token listed hides the matching readout
         // item. An empty list shows all four.
         var items = string.IsNullOrEmpty(filterItems) ? new string[0] : filterItems.Split(new char[] { ',' });
         // Tokens are compared exactly, so with "RefX, RefY" the second token is " RefY" and does
         // not hide the Y item.
         useX = !items.Contains("RefX");
         useY = !items.Contains("RefY");
         useDeltaX = !items.Contains("RefdX");
         useDeltaY = !items.Contains("RefdY");
      }
      /// <summary>
      /// Names the "Main" cursor as the one this cursor depends on, and true reports that a
      /// dependency exists.
      /// </summary>
      protected override bool OnGetDependencyCursor(out string name)
      {
         name = "Main";
         return true;
      }
   }
}
