/*
 * Serves as the base for graph cursors whose position is a single sample index into the first
 * graph of a collection. The index changes through SetIndexEx, which stores a new value and
 * reports it to an ICursorContainerInternal owner. SetIndex, OnMove and OnSynchronize all route
 * through SetIndexEx, and of these only OnMove clamps to the data range. Rendering and hit testing
 * turn the index into a pixel column by scaling with bitmap width over data length. The static
 * GetValidatedValue helpers read a sample's value or min/max pair and pass it through the axis
 * mapping's vertical validation for use by derived cursors.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour
{
   abstract class SingleIndexCursor : GraphCursor, ISingleIndexCursor
   {
      #region Private types and constants

      /// <summary>
      /// Key of the "X index" item in the readout's index group.
      /// </summary>
      static private Guid Key = Guid.Parse("{D804AD4D-9DED-4488-A442-681C7F86CDB1}");

      #endregion


      #region Fields

      /// <summary>
      /// Starts at −1 unless a constructor supplies an index.
      /// </summary>
      private int index = -1;
      #endregion


      #region Constructors

      /// <summary>
      /// Creates and returns the SingleIndexCursor object.
      /// </summary>
      /// <param name="index">
      /// Index to initialize.
      /// </param>
      /// <param name="name">
      /// Name of cursor to initialize.
      /// </param>
      /// <param name="isVisible">
      /// Visibility of the graph body of the cursor.
      /// </param>
      /// <param name="isAdornerVisible">
      /// Visibility of the adorn of the cursor.
      /// </param>
      /// <remarks>
      /// Each subclasses call this <see cref="SingleIndexCursor"/> constructor to pass their member variables
      /// like the single index, name, body visibility, and the adorn visibility.
      /// </remarks>
      public SingleIndexCursor(int index, string name, bool isVisible, bool isAdornerVisible)
      : base(name, isVisible, isAdornerVisible)
      {
         // Stored directly, with no notification and no range check.
         this.index = index;
      }
      /// <summary>
      /// Creates and returns the SingleIndexCursor object.
      /// </summary>
      /// <param name="name">
      /// Name of cursor to initialize.
      /// </param>
      /// <param name="isVisible">
      /// Visibility of the graph body of the cursor.
      /// </param>
      /// <param name="isAdornerVisible">
      /// Visibility of the adorn of the cursor.
      /// </param>
      public SingleIndexCursor(string name, bool isVisible, bool isAdornerVisible)
      : this(-1, name, isVisible, isAdornerVisible)
      {
      }
      /// <summary>
      /// Creates and returns the SingleIndexCursor object.
      /// </summary>
      /// <param name="name">
      /// Name of cursor to initialize.
      /// </param>
      public SingleIndexCursor(string name)
         : this(name, true, true)
      {
      }
      #endregion


      /// <summary>
      /// Gets the index to the cursor data.
      /// </summary>
      public int Index
      {
         get { return index; }
      }

      /// <summary>
      /// Sets the index to the cursor data.
      /// </summary>
      /// <param name="index">
      /// Index to be signified by the cursor.
      /// </param>
      /// <returns>
      /// A value indicating whether the function obtains valid index.
      /// </returns>
      public bool SetIndex(int index, ICursorContainer owner = null, bool notifyChange = true)
      {
         // Returns true when the index changed, not whether it lies in range. Any value is stored,
         // and with the default null owner no one is notified.
         return SetIndexEx(index, owner, notifyChange, false);
      }


      #region GraphCursor handler methods

      protected override void OnRender(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
      {
         if (graphDataCollection == null)
            return;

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
         // Gives pixels per sample. For example, 500 pixels over 1000 samples give 0.5, so index
         // 250 lands on column 125.
         double horzScale = (double)pixelWidth / (double)graphData.Length;

         uint v = 0; // color
         if(!(colors is null) && colors.Length > 0)
            v = colors[0];

         int column = (int)(Index * horzScale);
         if (column < 0)
            return;
         if (column > (pixelWidth - 1))
            return;

         Unsafe.VerticalLine(buffer, stride, pixelHeight, column, v);
      }
      protected override bool OnMove(CursorMoveDirection direction, int step, IGraphDataCollection graphData, ICursorContainer owner, bool notifyChange)
      {
         var idx = Index;
         int max = 0;

         var g = graphData?.FirstOrDefault();
         if (g != null)
            max = g.Length - 1;

         // A positive step shifts the index by that many samples. A zero or negative step jumps to
         // the first or last sample. Directions other than left and right return false.
         if (step > 0)
         {
            switch (direction)
            {
               case CursorMoveDirection.Left:
                  idx -= step;
                  break;
               case CursorMoveDirection.Right:
                  idx += step;
                  break;
               default:
                  return false;
            }
         }
         else
         {
            switch (direction)
            {
               case CursorMoveDirection.Left:
                  idx = 0;
                  break;
               case CursorMoveDirection.Right:
                  idx = max;
                  break;
               default:
                  return false;
            }
         }

         // Clamps the index to 0..max. max is 0 when there is no graph, so the index then falls to
         // 0. For example, index 5 moved left by 10 ends at 0.
         if (idx < 0)
            idx = 0;
         if (idx > max)
            idx = max;

         return SetIndexEx(idx, owner, notifyChange, false);
      }
      protected override bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
      {
         if (sourceCursor == null)
            return false;

         var cursor = sourceCursor as ISingleIndexCursor;
         if (cursor == null)
            return false;

         // Copies the other cursor's index as it is, without clamping, and passes synchronizing =
         // true to the owner's notification.
         return SetIndexEx(cursor.Index, owner, notifyChange, true);
      }
      protected override CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
      {
         if (source == null)
            return CursorHit.None;
         if (data == null)
            return CursorHit.None;
         if (data.Length <= 0)
            return CursorHit.None;

         var width = source.PixelWidth;
         var height = source.PixelHeight;
         double horzScale = (double)width / (double)data.Length;

         int column = (int)(Index * horzScale);
         if (column < 0)
            return CursorHit.None;
         if (column > (width - 1))
            return CursorHit.None;

         // The hit zone is a band 4 pixels wide, starting two pixels left of the column and
         // spanning the full height.
         PixelRect rect = new PixelRect(column - 2, 0, 4, height);
         if (rect.Contains(point))
            return CursorHit.Body;

         return CursorHit.None;
      }

      protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
      {
         if (readoutData == null)
            return;

         // Creates the "Index" group with order 4 when it is missing.
         var group = readoutData.Groups?[ReadoutGroups.IndexCursor];
         if (group == null)
            group = readoutData.Groups?.Create(ReadoutGroups.IndexCursor, "Index", 4);

         group.IsVisible = ((IGraphCursor)this).IsVisible;

         var item = group.Items[Key];
         if (item == null)
            item = group.Items.Create(Key, "X index");
         // Shows the raw index, including −1, with no range check.
         item.Value = $"{Index}";
      }


      #endregion


      #region SingleIndexCursor helper methods

      /// <summary>
      /// Maps the x value to a sample index through the data's axis, then delegates to the index
      /// overload. A negative index from GetIndexOf yields false.
      /// </summary>
      protected static bool GetValidatedValue(IGraphData graphData, IAxisMapping axisMapping, bool secondary, float xValue, out float maxOrValue, out float minOrNaN)
      {
         maxOrValue = float.NaN;
         minOrNaN = float.NaN;

         if (graphData?.Axis == null)
            return false;
         

         var i = graphData.Axis.GetIndexOf(xValue);
         if (i < 0)
            return false;

         return GetValidatedValue(graphData, axisMapping, secondary, i, out maxOrValue, out minOrNaN);
      }
      /// <summary>
      /// Returns the maximum or single value by default, or the minimum when minValue is true. It
      /// returns NaN when the lookup fails.
      /// </summary>
      protected static float GetValidatedValue(IGraphData graphData, IAxisMapping axisMapping, bool secondary, float xValue, bool minValue = false)
      {
         if (!GetValidatedValue(graphData, axisMapping, secondary, xValue, out float max, out float min))
            return float.NaN;

         return minValue ? min : max;
      }
      /// <summary>
      /// Gives only the maximum or single value and discards the minimum.
      /// </summary>
      protected static bool GetValidatedValue(IGraphData graphData, IAxisMapping axisMapping, bool secondary, int index, out float value)
      {
         return GetValidatedValue(graphData, axisMapping, secondary, index, out value, out _);
      }
      /// <summary>
      /// SingleValue data fills only maxOrValue and leaves minOrNaN as NaN. MinMaxPair data fills
      /// both, and any other alignment returns false.
      /// </summary>
      protected static bool GetValidatedValue(IGraphData graphData, IAxisMapping axisMapping, bool secondary, int index, out float maxOrValue, out float minOrNaN)
      {
         maxOrValue = float.NaN;
         minOrNaN = float.NaN;

         if (graphData == null)
            return false;
         if (index < 0)
            return false;
         if (index > (graphData.Length - 1))
            return false;


         switch (graphData.Alignment)
         {
            case DataAlignment.SingleValue:
               maxOrValue = graphData[index];
               break;
            case DataAlignment.MinMaxPair:
               graphData.TryGetMinMaxAt(index, out minOrNaN, out maxOrValue);
               break;
            default:
               return false;
         }

         // Each value is replaced only when Validate succeeds for the vertical axis in the data's
         // level unit. The method returns true whenever a mapping is given, even if neither value
         // validated. Without a mapping it returns false, although the raw values are already in
         // the out parameters.
         if (axisMapping != null)
         {
            graphData.PropertyMap.GetValue(PropertyMap.LevelUnit, out string levelUnit);
            if (axisMapping.Validate(maxOrValue, levelUnit, AxisOrientation.Vertical, secondary, out float totalVal))
               maxOrValue = totalVal;

            if (axisMapping.Validate(minOrNaN, levelUnit, AxisOrientation.Vertical, secondary, out float minVal))
               minOrNaN = minVal;
            return true;
         }

         return false;
      }

      /// <summary>
      /// An unchanged index returns false with no notification. Otherwise the new value is stored
      /// and, only for an ICursorContainerInternal owner, OnCursorPositionChanged is called with
      /// notifyChange and synchronizing passed through.
      /// </summary>
      protected bool SetIndexEx(int index, ICursorContainer owner, bool notifyChange, bool synchronizing)
      {
         if (this.index == index)
            return false;

         this.index = index;

         var internalExtra = owner as ICursorContainerInternal;
         if (internalExtra != null)
            internalExtra.OnCursorPositionChanged(this, notifyChange, synchronizing);

         return true;
      }


      #endregion
   }
}
