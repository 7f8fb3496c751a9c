/*
 * Holds a two-dimensional cell position (column X, row Y) into the plot data and draws it as a
 * crosshair: a vertical and a horizontal line written into the bitmap's back buffer, with an
 * optional text box of the cell's values. The same cell feeds the readout panel, moves one cell
 * per arrow step, and follows other cursors by turning their position into axis values and looking
 * those up on this plot's axes wherever the unit labels match. Every position change goes through
 * SetPointEx, which is the only writer of the shared index field and the only place the owning
 * container is told about a move.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Linq;

    internal class CrossHairCursor2 : PlotCursor, ICrossHairCursor, IPointCursor
    {
        /// <summary>
        /// Current cell position; it starts as Undefined and is replaced only by SetPointEx, so
        /// Point, Index, rendering and readouts all read this one value.
        /// </summary>
        private Int32Point index = Int32Point.Undefined;

        public CrossHairCursor2()
            : base("Main2")
        {
            // A new crosshair starts hidden, while its value box is enabled so that it shows as
            // soon as the cursor is made visible.
            this.isVisible = false;
            this.isAdornerVisible = true;
        }

        //----

        public double FrequencyOffset
        {
            // This cursor keeps no offset: any assigned value is discarded and reads always return
            // NaN.
            set { }
            get { return double.NaN; }
        }

        //----

        public PixelPoint Point { get { return new PixelPoint(this.index.X, this.index.Y); } }

        public bool SetPoint(PixelPoint point, ICursorContainer owner, bool notifyChange)
        {
            // Passes synchronizing as false, so the owner sees a direct change rather than one
            // copied from another cursor.
            return this.SetPointEx(point, owner, notifyChange, false);
        }

        //----

        public int Index { get { return Point.X; } }

        public bool SetIndex(int index, ICursorContainer owner, bool notifyChange)
        {
            // Keeps the current row and replaces only the column; for example, from (3, 7),
            // SetIndex(5) gives (5, 7).
            return SetPoint(new PixelPoint(index, Point.Y), owner, notifyChange);
        }

        //----

        protected override Key GetToggleKey()
        {
            return Key.Q;
        }

        protected override ICursor OnClone()
        {
            // Returns a fresh instance in its constructor state; the current cell is not carried
            // over to the clone.
            return new CrossHairCursor2();
        }

        protected override bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            // A hidden crosshair ignores synchronization and reports no change.
            if (((IPlotCursor)this).IsVisible == false) return false;

            // A main-graph source is tried first; the crosshair path below is reached only when
            // that attempt did not move this cursor.
            if (this.SynchronizeFromGraphSource(sourceCursor, sourceAxisMapping, owner, axisMapping, notifyChange))
                return true;

            var sourceCh = sourceCursor as ICrossHairCursor;
            if (sourceCh == null) return false;

            if (axisMapping == null) return false;
            if (sourceAxisMapping == null) return false;

            // Converts the source's cell indices into axis values in the source's own units, so
            // they can be looked up on this plot's axes.
            var sourceX = sourceAxisMapping.GetValueAt(sourceCh.Point.X, AxisOrientation.Horizontal);
            var sourceY = sourceAxisMapping.GetValueAt(sourceCh.Point.Y, AxisOrientation.Vertical);

            //----

            var sourceHorizontalUnitStr = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            var sourceVerticalUnitStr = sourceAxisMapping.GetUnitText(AxisOrientation.Vertical, false);
            var horizontalUnitStr = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            var verticalUnitStr = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            //----

            var indexX = this.Point.X;
            // Both coordinates start from the current cell, so any axis with no matching unit
            // keeps its position.
            var indexY = this.Point.Y;

            //----

            if (Axis.CompareLabels(horizontalUnitStr, sourceHorizontalUnitStr))
            {
                // If the source's horizontal unit equals this horizontal unit, source X picks the
                // column; if it equals this vertical unit instead, it picks the row, so plots with
                // swapped axes still follow each other. A negative index means the value was not
                // found, and the coordinate is left unchanged.
                int index = axisMapping.GetIndexOf(sourceX, AxisOrientation.Horizontal);
                if (index >= 0)
                    indexX = index;
            }
            else if (Axis.CompareLabels(verticalUnitStr, sourceHorizontalUnitStr))
            {
                int index = axisMapping.GetIndexOf(sourceX, AxisOrientation.Vertical);
                if (index >= 0)
                    indexY = index;
            }

            // The vertical source value is matched after the horizontal one, so it wins when both
            // map onto the same axis; for example, if source X and Y both carry this plot's
            // vertical unit, the row comes from source Y.
            if (Axis.CompareLabels(verticalUnitStr, sourceVerticalUnitStr))
            {
                int index = axisMapping.GetIndexOf(sourceY, AxisOrientation.Vertical);
                if (index >= 0)
                    indexY = index;
            }
            else if (Axis.CompareLabels(horizontalUnitStr, sourceVerticalUnitStr))
            {
                int index = axisMapping.GetIndexOf(sourceY, AxisOrientation.Horizontal);
                if (index >= 0)
                    indexX = index;
            }

            //----

            return this.SetPointEx(new PixelPoint(indexX, indexY), owner, notifyChange, synchronizing: true);
        }

        /// <summary>
        /// A main-graph cursor has only a one-dimensional Index, so only the source's horizontal
        /// value is mapped, onto whichever of this plot's axes shares its unit. Returns false when
        /// the source is of another kind, when either mapping is missing, or when the resulting
        /// cell equals the current one.
        /// </summary>
        private bool SynchronizeFromGraphSource(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            var sourceMainGraphCursor = sourceCursor as IMainGraphCursor;
            if (sourceMainGraphCursor == null) return false;

            if (axisMapping == null) return false;
            if (sourceAxisMapping == null) return false;

            //---

            var sourceX = sourceAxisMapping.GetValueAt(sourceMainGraphCursor.Index, AxisOrientation.Horizontal);

            var sourceHorizontalUnitStr = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            var horizontalUnitStr = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            var verticalUnitStr = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            var indexX = this.Point.X;
            var indexY = this.Point.Y;

            if (Axis.CompareLabels(horizontalUnitStr, sourceHorizontalUnitStr))
            {
                int index = axisMapping.GetIndexOf(sourceX, AxisOrientation.Horizontal);
                if (index >= 0)
                    indexX = index;
            }
            else if (Axis.CompareLabels(verticalUnitStr, sourceHorizontalUnitStr))
            {
                int index = axisMapping.GetIndexOf(sourceX, AxisOrientation.Vertical);
                if (index >= 0)
                    indexY = index;
            }

            // Flagged as synchronizing so the owner can tell this move apart from a direct user
            // change.
            return this.SetPointEx(new PixelPoint(indexX, indexY), owner, notifyChange, synchronizing: true);
        }


        protected override void OnRender(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual)
        {
            // The base drawing runs first, and this method then draws over it in the same back
            // buffer.
            base.OnRender(source, colorTable, plotData, verticalAxisDir, axisMapping, visual);
            if (source == null) return;
            if (colorTable == null) return;
            if (plotData == null) return;

            IPlotData originalData;
            var readoutProviderData = axisMapping as IReadoutProviderData<IPlotData>;
            // Values are read from the mapping's UnsortedData, but only when the mapping is a
            // readout provider with non-null Data; otherwise nothing is drawn.
            originalData = readoutProviderData != null && readoutProviderData.Data != null ? readoutProviderData.UnsortedData : null;
            if (originalData == null) return;

            // A negative column means there is no valid cell to draw.
            if (this.Index < 0) return;

            //----

            var width = source.PixelWidth;
            var height = source.PixelHeight;

            var plotWidth = plotData.HorizontalLength;
            var plotHeight = plotData.VerticalLength;

            // Whole pixels per data column, used below to center the vertical line in its cell;
            // for example, a width of 400 over 100 columns gives 4. When there are more columns
            // than pixels, this is 0.
            var xScale = (int)(width / (float)plotWidth);
            var yScale = (int)(height / (float)plotHeight);

            var stride = source.BackBufferStride;
            var pData = source.BackBuffer;

            byte alpha = 255;
            // Sets the top byte of the table's cursor color to 255, which makes the drawn pixels
            // fully opaque.
            var cursorColor = colorTable.CursorColor | ((uint)alpha << 24);

            // -1 marks a line that was not drawn; the value box needs both lines.
            var xCoord = -1;
            var yCoord = -1;

            float horizontalValue;
            float verticalValue;
            float levelValue;
            // Gets the center values of the current cell on both axes, plus the data value at that
            // cell.
            GetCurrent(originalData, axisMapping, out horizontalValue, out verticalValue, out levelValue);

            //----

            if (!float.IsNaN(horizontalValue))
            {
                float[] dataArray = new float[] { horizontalValue };
                // The mapping normalizes values in place within an array, so the single value is
                // wrapped in one.
                axisMapping.NormalizeValues(dataArray, AxisOrientation.Horizontal, null, false, false);

                if (!float.IsNaN(dataArray[0]))
                {
                    bool clipped;
                    // Scales the normalized value to a pixel column. A value that had to be
                    // clipped lies outside the visible range, so no line is drawn for it; for
                    // example, 0.5 over a width of 400 gives column 199.
                    xCoord = (int)((width - 1) * Normalize.Clip(dataArray[0], out clipped));
                    if (clipped)
                        xCoord = -1;

                    if (xCoord >= 0)
                    {
                        // Moves the line to the middle of its cell unless that would pass the last
                        // column; with xScale 4, column 199 becomes 201.
                        int offset = xScale / 2;
                        if (xCoord + offset <= width - 1) xCoord += offset;

                        if (xCoord >= 0 && xCoord <= width - 1)
                            Unsafe.VerticalLine(pData, stride, height, xCoord, cursorColor);
                    }
                }
            }

            //----

            if (!float.IsNaN(verticalValue))
            {
                float[] dataArray = new float[] { verticalValue };
                axisMapping.NormalizeValues(dataArray, AxisOrientation.Vertical, null, false, false);

                if (!float.IsNaN(dataArray[0]))
                {
                    bool clipped;
                    // The value is inverted because bitmap row 0 is at the top; for example, 0.25
                    // with a height of 201 gives row 150.
                    yCoord = (int)((height - 1) * Normalize.Clip(1f - dataArray[0], out clipped));

                    if (clipped)
                        yCoord = -1;

                    if (yCoord >= 0 && yCoord >= 0 && yCoord <= height - 1)
                        Unsafe.HorizontalLine(pData, stride, width, yCoord, cursorColor);
                }
            }

            //----

            if (((IPlotCursor)this).IsAdornerVisible)
            {
                // The value box is drawn only where both lines meet inside the bitmap.
                if (xCoord >= 0 && yCoord >= 0)
                {
                    string horizontalStr;
                    string verticalStr;
                    string levelStr;
                    GetUnitFormatted(axisMapping, horizontalValue, verticalValue, levelValue, out horizontalStr, out verticalStr, out levelStr);

                    // Labels follow the readout's naming: X for the horizontal axis, Z for the
                    // vertical axis and Y for the level value.
                    var headers = new[]
                    {                 
                        FontFactory.CreateFormattedText("X: " + horizontalStr, false, visual, Brushes.White), 
                        FontFactory.CreateFormattedText("Z: " + verticalStr, false, visual, Brushes.White),
                        FontFactory.CreateFormattedText("Y: " + levelStr, true, visual, Brushes.White),
                    };

                    var headersSize = FontFactory.GetFormattedTextSize(headers);
                    // Rounds the measured text size to whole pixels.
                    int x = (int)Math.Floor(headersSize.Width + 0.5);
                    int y = (int)Math.Floor(headersSize.Height + 0.5);

                    // The box is placed above and to the left of the crossing, with a 2-pixel gap.
                    // If that would go past the top or left edge, it moves below or to the right
                    // instead; for example, xCoord 30 with a 60-pixel box gives -32, which becomes
                    // 31.
                    int x2 = xCoord - (x + 2);
                    int y2 = yCoord - y;

                    if (y2 < 0) y2 = yCoord + 1;
                    if (x2 < 0) x2 = xCoord + 1;

                    WriteableBitmapHelper.RenderTextBox(source, headers, x2, y2, headersSize.Width, Brushes.DarkCyan, null, 0.5);
                }
            }
        }

        protected override bool OnMoveEx(CursorMoveDirection direction, int step, IPlotData plotData, IPlotData originalData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
        {
            // The base call's result is ignored. The step argument is not used here, so each call
            // moves exactly one cell. Left and Up stop at 0, and Right and Down stop at the last
            // column or row of originalData. Returns true only when the cell actually changed.
            base.OnMoveEx(direction, step, plotData, originalData, pixelSize, owner, notifyChange);
            switch (direction)
            {
                case CursorMoveDirection.Left:
                    if (this.Point.X > 0)
                        return SetPointEx(new PixelPoint(this.Point.X - 1, this.Point.Y), owner, notifyChange, synchronizing: false);
                    break;

                case CursorMoveDirection.Right:
                    if (originalData != null && this.Point.X < originalData.HorizontalLength - 1)
                        return SetPointEx(new PixelPoint(this.Point.X + 1, this.Point.Y), owner, notifyChange, synchronizing: false);
                    break;

                case CursorMoveDirection.Up:
                    if (this.Point.Y > 0)
                        return SetPointEx(new PixelPoint(this.Point.X, this.Point.Y - 1), owner, notifyChange, synchronizing: false);
                    break;

                case CursorMoveDirection.Down:
                    // Y counts rows, so Down increases it. The move is refused when originalData
                    // is null, because no upper bound is known.
                    if (originalData != null && this.Point.Y < originalData.VerticalLength - 1)
                        return SetPointEx(new PixelPoint(this.Point.X, this.Point.Y + 1), owner, notifyChange, synchronizing: false);
                    break;
            }

            return false;
        }


        protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
        {
            if (readoutData == null) return;
            var group = readoutData.Groups?[ReadoutGroups.CrossHairCursor];
            // Reuses the crosshair group if it exists and creates it otherwise, so repeated
            // formatting fills a single group.
            if (group == null)
                group = readoutData.Groups?.Create(ReadoutGroups.CrossHairCursor, "Main", 0);

            // The group's visibility follows the cursor, and a hidden cursor leaves its values
            // untouched.
            group.IsVisible = ((IPlotCursor)this).IsVisible;

            if (group.IsVisible == false) return;

            //----

            if (extra == null) return;

            var plotData = extra.UnsortedData;
            if (plotData == null) return;

            var axisMapping = extra.AxisMapping;
            if (axisMapping == null) return;

            float horizontalValue;
            float verticalValue;
            float levelValue;
            GetCurrent(plotData, axisMapping, out horizontalValue, out verticalValue, out levelValue);

            string horizontalStr;
            string verticalStr;
            string levelStr;
            GetUnitFormatted(axisMapping, horizontalValue, verticalValue, levelValue, out horizontalStr, out verticalStr, out levelStr);

            // Each item is keyed by a fixed Guid so that readout consumers can locate the name, X,
            // Z and Y entries.
            var item0 = group.Items.Create(KeyName, string.Empty);
            var item1 = group.Items.Create(KeyX, "X");
            var item2 = group.Items.Create(KeyZ, "Z");
            var item3 = group.Items.Create(KeyY, "Y");

            item0.Value = "CrossHair";
            item1.Value = horizontalStr;
            item2.Value = verticalStr;
            item3.Value = levelStr;
        }

        /// <summary>
        /// Formats the three values with their axis unit texts; when the mapping is null, empty
        /// units are used.
        /// </summary>
        private static void GetUnitFormatted(IAxisMapping axisMapping, float horizontalValue, float verticalValue, float levelValue, out string horizontalStr, out string verticalStr, out string levelStr)
        {
            horizontalStr = null;
            verticalStr = null;
            levelStr = null;

            var horizontalUnit = axisMapping != null ? axisMapping.GetUnitText(AxisOrientation.Horizontal, false) : string.Empty;
            var verticalUnit = axisMapping != null ? axisMapping.GetUnitText(AxisOrientation.Vertical, false) : string.Empty;
            var levelUnit = axisMapping != null ? axisMapping.GetUnitText(AxisOrientation.Level, false) : string.Empty;

            horizontalStr = FloatingPointString.Format(horizontalValue, 3, horizontalUnit);
            verticalStr = FloatingPointString.Format(verticalValue, 3, verticalUnit);
            levelStr = FloatingPointString.Format(levelValue, 3, levelUnit);
        }

        /// <summary>
        /// Reads the current cell's center values from the plot's data axes and the level value
        /// from the mapping's Data at [X, Y]; each value stays NaN when its source is missing.
        /// Returns true only when all three are numbers, and callers in this class use only the out
        /// values.
        /// </summary>
        private bool GetCurrent(IPlotData plotData, IAxisMapping axisMapping, out float horizontalAxisValue, out float verticalAxisValue, out float levelValue)
        {
            horizontalAxisValue = float.NaN;
            verticalAxisValue = float.NaN;
            levelValue = float.NaN;

            if (plotData == null) return false;
            if (axisMapping == null) return false;

            //----

            DataAxis horizontalDataAxis;
            horizontalAxisValue = plotData.GetHorizontalDataAxis(out horizontalDataAxis) ? horizontalDataAxis.GetCenterValue(this.index.X) : float.NaN;

            DataAxis verticalDataAxis;
            verticalAxisValue = plotData.GetVerticalDataAxis(out verticalDataAxis) ? verticalDataAxis.GetCenterValue(this.index.Y) : float.NaN;

            var readoutProviderData = axisMapping as IReadoutProviderData<IPlotData>;
            levelValue = readoutProviderData != null && readoutProviderData.Data != null ? readoutProviderData.Data[this.index.X, this.index.Y] : float.NaN;

            var horizontalUnitStr = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            var levelUnitStr = axisMapping.GetUnitText(AxisOrientation.Level, false);
            var verticalUnitStr = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            var horizontalStr = FloatingPointString.Format(horizontalAxisValue, 3, horizontalUnitStr);
            var levelStr = FloatingPointString.Format(levelValue, 3, levelUnitStr);
            var verticalStr = FloatingPointString.Format(verticalAxisValue, 3, verticalUnitStr);

            return !(float.IsNaN(horizontalAxisValue) || float.IsNaN(levelValue) || float.IsNaN(verticalAxisValue));
        }

        private bool SetPointEx(PixelPoint point, ICursorContainer owner, bool notifyChange, bool synchronizing)
        {
            var newPoint = point.ToInt32Point();
            // An unchanged cell returns false without notifying, so repeated or synchronized moves
            // to the same cell cause no change event.
            if (this.index == newPoint) return false;
            this.index = newPoint;

            var cursorContainerInternal = owner as ICursorContainerInternal;
            // The position is stored even without an owner, but only a container implementing
            // ICursorContainerInternal is notified.
            if (cursorContainerInternal != null)
                cursorContainerInternal.OnCursorPositionChanged(this, notifyChange, synchronizing);

            return true;
        }

        //----

        private static readonly Guid KeyX = Guid.Parse("{30214B50-AD73-42EB-BFFB-724B87F60451}");
        /// <summary>
        /// Fixed identifiers for the readout items this cursor writes into its group.
        /// </summary>
        private static readonly Guid KeyY = Guid.Parse("{C1E2FF45-1EE3-4F88-8F32-15CE42CB215A}");
        private static readonly Guid KeyZ = Guid.Parse("{DA89E8E1-38B7-45F6-BA7A-75C7C8518500}");
        private static readonly Guid KeyIndicator = Guid.Parse("{9EF84E8D-7A4E-442E-ACEA-52BF62115B5C}");
        private static readonly Guid KeyOffset = Guid.Parse("{FF8C10F2-25A9-4896-BB54-3D9546653AC9}");
        private static readonly Guid KeyName = Guid.Parse("{3DD58DD6-B954-4F88-8123-07CB04AE421A}");
    }
}
