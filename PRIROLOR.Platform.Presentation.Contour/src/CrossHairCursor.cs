/*
 * Provides a crosshair cursor for a contour bitmap: it keeps a grid position, draws a vertical and
 * a horizontal line through it into the bitmap's back buffer, and labels it with a text box and
 * readout entries. Arrow moves, direct setters and synchronization with another crosshair or a
 * main graph cursor all change the position through SetPointEx, which stores the point and
 * notifies the owning container. OnRender copies that point into RenderPoint unless Ctrl is held,
 * and both the text box and OnFormatReadout format their values from RenderPoint through
 * GetFormattedMap. When one axis is rpm and the other is order or hz, rendering also traces a
 * constant-frequency or constant-order curve through the cursor. It caches that curve's value and
 * unit for the readout, so the readout shows what the last render computed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Crosshair over gridded plot data whose position is a column index (X) and a row index (Y)
    /// into the original data, not a screen pixel.
    /// </summary>
    internal class CrossHairCursor : PlotCursor, ICrossHairCursor
    {
        /// <summary>
        /// Fixed keys that name the readout items; GetFormattedMap uses the same keys, so its
        /// entries can be copied straight into the matching items.
        /// </summary>
        private static Guid KeyX = Guid.Parse("{30214B50-AD73-42EB-BFFB-724B87F60451}");
        private static Guid KeyY = Guid.Parse("{C1E2FF45-1EE3-4F88-8F32-15CE42CB215A}");
        private static Guid KeyZ = Guid.Parse("{DA89E8E1-38B7-45F6-BA7A-75C7C8518500}");
        private static Guid KeyIndicator = Guid.Parse("{9EF84E8D-7A4E-442E-ACEA-52BF62115B5C}");
        private static Guid KeyOffset = Guid.Parse("{FF8C10F2-25A9-4896-BB54-3D9546653AC9}");
        private static Guid KeyName = Guid.Parse("{3DD58DD6-B954-4F88-8123-07CB04AE421A}");
        /// <summary>
        /// Unit of the indicator curve from the last render, either "Hz" or "order";
        /// OnFormatReadout reads it to label and format the indicator item.
        /// </summary>
        private string m_indicatorUnit = String.Empty;
        /// <summary>
        /// Offset in Hz added into every indicator formula; the readout shows it only when it is
        /// greater than zero.
        /// </summary>
        private double m_frequencyOffset = 0;
        /// <summary>
        /// Position used for drawing and formatting; it starts at (-1, -1), so every bounds check
        /// fails until the first render copies Point into it.
        /// </summary>
        private PixelPoint m_renderPoint = new PixelPoint(-1, -1);
        /// <summary>
        /// Indicator value from the last render; NaN means no indicator curve applied, which hides
        /// the Freq/Order text line and readout item.
        /// </summary>
        private double m_indicatorValue = 0;
        /// <summary>
        /// Widest text box seen so far; OnRender only ever raises it, so the label box keeps its
        /// size while the numbers in it get shorter.
        /// </summary>
        private double textBoxWidth;

        /// <summary>
        /// Frequency offset in Hz that the indicator formulas use; setting it only takes effect on
        /// the next render.
        /// </summary>
        public double FrequencyOffset
        {
            get { return m_frequencyOffset; }
            set { m_frequencyOffset = value; }
        }
        /// <summary>
        /// Point the last render used; while Ctrl is held OnRender stops refreshing it, so it can
        /// differ from Point.
        /// </summary>
        public PixelPoint RenderPoint
        {
            get { return m_renderPoint; }
            set { m_renderPoint = value; }
        }

        /// <summary>
        /// The cursor is named "Main", starts hidden, and shows its adorner text once made visible.
        /// </summary>
        public CrossHairCursor()
            : base("Main")
        {
            this.isVisible = false;
            this.isAdornerVisible = true;
        }

        /// <summary>
        /// Pressing M toggles this cursor.
        /// </summary>
        protected override Key GetToggleKey()
        {
            return Key.M;
        }

        /// <summary>
        /// The clone is a fresh cursor with default state; position, render point and frequency
        /// offset are not carried over.
        /// </summary>
        protected override ICursor OnClone()
        {
            return new CrossHairCursor();
        }

        /// <summary>
        /// Moves this cursor to the axis position of another cursor, matching axes by their unit
        /// labels, so a source whose horizontal unit equals this plot's vertical unit drives the
        /// row instead of the column. A hidden cursor ignores synchronization and returns false. A
        /// main graph cursor source is handled first; otherwise the source must be a crosshair and
        /// both axis mappings must exist. The result is true only when the point actually changed.
        /// </summary>
        protected override bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            if (!((IPlotCursor)this).IsVisible)
            {
                return false;
            }
            // A main graph cursor has only a horizontal index, so it is handled separately; if it
            // applies, the crosshair path is skipped.
            if (SynchronizeFromGraphSource(sourceCursor, sourceAxisMapping, owner, axisMapping, notifyChange))
            {
                return true;
            }
            ICrossHairCursor source = sourceCursor as ICrossHairCursor;
            if (source == null)
            {
                return false;
            }
            if (axisMapping == null)
            {
                return false;
            }
            if (sourceAxisMapping == null)
            {
                return false;
            }

            // Turn the source's grid indices into axis values, such as rpm or Hz, so they can be
            // looked up on this plot's axes.
            float horizontalSourceValue = sourceAxisMapping.GetValueAt(source.Point.X, AxisOrientation.Horizontal);
            float verticalSourceValue = sourceAxisMapping.GetValueAt(source.Point.Y, AxisOrientation.Vertical);

            string horizontalSourceUnit = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string verticalSourceUnit = sourceAxisMapping.GetUnitText(AxisOrientation.Vertical, false);
            string horizontalDestUnit = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string verticalDestUnit = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            // Start from the current position so that any axis with no matching unit, or a value
            // that is not found, keeps its coordinate.
            int index = this.Point.X;
            int level = this.Point.Y;

            // Source horizontal value: if this plot's horizontal unit matches, it sets the column;
            // else if this plot's vertical unit matches, it sets the row. A negative index from
            // GetIndexOf means not found and leaves the coordinate unchanged.
            if (Axis.CompareLabels(horizontalDestUnit, horizontalSourceUnit))
            {
                int indexX = axisMapping.GetIndexOf(horizontalSourceValue, AxisOrientation.Horizontal);
                if (indexX >= 0)
                {
                    index = indexX;
                }
            }
            else if (Axis.CompareLabels(verticalDestUnit, horizontalSourceUnit))
            {
                int indexY = axisMapping.GetIndexOf(horizontalSourceValue, AxisOrientation.Vertical);
                if (indexY >= 0)
                {
                    level = indexY;
                }
            }
            // Source vertical value is matched the same way and runs after the horizontal block,
            // so when both map to the same destination axis the vertical source value wins.
            if (Axis.CompareLabels(verticalDestUnit, verticalSourceUnit))
            {
                int indexY = axisMapping.GetIndexOf(verticalSourceValue, AxisOrientation.Vertical);
                if (indexY >= 0)
                {
                    level = indexY;
                }
            }
            else if (Axis.CompareLabels(horizontalDestUnit, verticalSourceUnit))
            {
                int indexX = axisMapping.GetIndexOf(verticalSourceValue, AxisOrientation.Horizontal);
                if (indexX >= 0)
                {
                    index = indexX;
                }
            }

            // The synchronizing flag is true here so the container can tell a follow-up move from
            // a user move.
            return this.SetPointEx(new PixelPoint(index, level), owner, notifyChange, true);
        }

        /// <summary>
        /// Handles a main graph cursor as the source: its index is turned into a horizontal axis
        /// value and placed on whichever of this plot's axes has the same unit label. Returns false
        /// when the source is not a main graph cursor or a mapping is missing, which lets
        /// OnSynchronize try the crosshair path.
        /// </summary>
        private bool SynchronizeFromGraphSource(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner,
            IAxisMapping axisMapping, bool notifyChange)
        {
            IMainGraphCursor mgc = sourceCursor as IMainGraphCursor;
            if (mgc == null)
            {
                return false;
            }
            if (axisMapping == null)
            {
                return false;
            }
            if (sourceAxisMapping == null)
            {
                return false;
            }

            // Example: if mgc.Index maps to 1500 and the unit text is "rpm" on this plot's
            // vertical axis, the row becomes the index of 1500 rpm and the column is left as it
            // was.
            float sourceIndex = sourceAxisMapping.GetValueAt(mgc.Index, AxisOrientation.Horizontal);
            string sourceUnit = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string destHorzUnit = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string destVertUnit = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            int index = this.Point.X;
            int level = this.Point.Y;

            if (Axis.CompareLabels(destHorzUnit, sourceUnit))
            {
                int indexX = axisMapping.GetIndexOf(sourceIndex, AxisOrientation.Horizontal);
                if (indexX >= 0)
                {
                    index = indexX;
                }
            }
            else if (Axis.CompareLabels(destVertUnit, sourceUnit))
            {
                int indexY = axisMapping.GetIndexOf(sourceIndex, AxisOrientation.Vertical);
                if (indexY >= 0)
                {
                    level = indexY;
                }
            }

            return this.SetPointEx(new PixelPoint(index, level), owner, notifyChange, true);
        }

        /// <summary>
        /// Draws the crosshair into the bitmap's back buffer, then the indicator curve, then the
        /// label box. The base render runs first. Each later stage is skipped by an early return
        /// when its inputs are missing, when the cursor is out of range, or when the adorner is
        /// hidden.
        /// </summary>
        protected override void OnRender(System.Windows.Media.Imaging.WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir,
            IAxisMapping axisMapping, System.Windows.Media.Visual visual)
        {
            base.OnRender(source, colorTable, plotData, verticalAxisDir, axisMapping, visual);
            if (source == null)
            {
                return;
            }
            if (colorTable == null)
            {
                return;
            }
            if (plotData == null)
            {
                return;
            }
            // The bounds checks use the original data's size, because RenderPoint indexes the full
            // data while plotData may be a cropped or resampled view.
            IPlotData original = plotData.Original;
            if (original == null)
            {
                return;
            }

            // Get delta values
            int finalWidth = source.PixelWidth;
            int finalHeight = source.PixelHeight;

            int renderWidth = plotData.HorizontalLength;
            int renderHeight = plotData.VerticalLength;
            int dataWidth = original.HorizontalLength;
            int dataHeight = original.VerticalLength;

            // Get properties
            int bufferStride = source.BackBufferStride;
            IntPtr sourceBuffer = source.BackBuffer;

            // Get cursor color
            byte alpha = 255;
            // Forces the top byte to 255 so the cursor color is always opaque, whatever alpha bits
            // CursorColor carries.
            uint cursorColor = colorTable.CursorColor | ((uint)alpha << 24);

            // Update render point 
            if (!KeyboardHelper.IsCtrlDown)
            {
                this.RenderPoint = new PixelPoint(this.Point.X, this.Point.Y);
            }
            // Out of bounds checks...
            if (this.RenderPoint.X < 0)
            {
                return;
            }
            if (this.RenderPoint.X > dataWidth - 1)
            {
                return;
            }
            if (this.RenderPoint.Y < 0)
            {
                return;
            }
            if (this.RenderPoint.Y > dataHeight - 1)
            {
                return;
            }
            float value = plotData[this.RenderPoint.X, this.RenderPoint.Y];

            // Render vertical cursor line...
            int startIndex = PropertyMap.GetHorizontalStartIndex(plotData);
            int startLevel = PropertyMap.GetVerticalStartIndex(plotData);

            // The grid point is made relative to the visible view's start index, then scaled from
            // view cells to bitmap pixels; a cursor outside the view gives a coordinate outside
            // the bitmap, and that line is skipped below.
            PixelPoint framePoint = PixelPoint.GetGridPoint(this.RenderPoint.X - startIndex, this.RenderPoint.Y - startLevel,
                                                            renderWidth, renderHeight, finalWidth, finalHeight, true);
            if (framePoint.X >= 0 && framePoint.X <= finalWidth - 1)
            {
                Unsafe.VerticalLine(sourceBuffer, bufferStride, finalHeight, framePoint.X, cursorColor);
            }

            // frameX and frameY keep the pixel position, flipped for TopDown, because the text box
            // is placed from them after the lines are drawn.
            int frameX = framePoint.X;
            int frameY = framePoint.Y;
            if (framePoint.Y >= 0 && framePoint.Y <= finalHeight - 1)
            {
                // Row 0 is normally drawn at the bottom; for TopDown the row is mirrored, e.g.
                // frameY 10 in a 200-pixel bitmap becomes 189.
                if (verticalAxisDir == VerticalAxisDir.TopDown)
                {
                    frameY = finalHeight - 1 - frameY;
                }
                Unsafe.HorizontalLine(sourceBuffer, bufferStride, finalWidth, frameY, cursorColor);
            }

            if (axisMapping == null)
            {
                return;
            }
            string indicatorUnit = "";
            // Draws the constant-frequency or constant-order curve if the axis units allow it, and
            // caches its value and unit for OnFormatReadout; this runs even when the adorner text
            // is hidden.
            double indicatorValue = HandleIndicatorLine(source, plotData, axisMapping, verticalAxisDir, cursorColor, out indicatorUnit);
            m_indicatorUnit = indicatorUnit;
            m_indicatorValue = indicatorValue;
            if (!((IPlotCursor)this).IsAdornerVisible)
            {
                return;
            }
            // In the map, X is the horizontal axis value, Y is the data value at the cursor, and Z
            // is the vertical axis value; a missing key leaves its line as just the label.
            IDictionary<Guid, string> map = this.GetFormattedMap(plotData, axisMapping);

            string stringX = String.Empty;
            string stringY = String.Empty;
            string stringZ = String.Empty;
            string s;
            if (map.TryGetValue(CrossHairCursor.KeyX, out s))
            {
                stringX = s;
            }
            if (map.TryGetValue(CrossHairCursor.KeyY, out s))
            {
                stringY = s;
            }
            if (map.TryGetValue(CrossHairCursor.KeyZ, out s))
            {
                stringZ = s;
            }

            // A fourth line is added only when an indicator curve was computed.
            int numTextStrings = 3;
            if (!double.IsNaN(indicatorValue))
            {
                numTextStrings = 4;
            }
            System.Windows.Media.FormattedText[] formattedTextStrings = new System.Windows.Media.FormattedText[numTextStrings];
            formattedTextStrings[0] = FontFactory.CreateFormattedText(String.Format("X: {0}", stringX), false, visual, System.Windows.Media.Brushes.White);
            formattedTextStrings[1] = FontFactory.CreateFormattedText(String.Format("Y: {0}", stringY), false, visual, System.Windows.Media.Brushes.White);
            formattedTextStrings[2] = FontFactory.CreateFormattedText(String.Format("Z: {0}", stringZ), false, visual, System.Windows.Media.Brushes.White);
            if (!double.IsNaN(indicatorValue))
            {
                string strIndicatorValue = FloatingPointString.Format((float)indicatorValue, 3);
                // The unit is compared exactly here; HandleIndicatorLine only ever sets "Hz" or
                // "order", so the blank fallback covers other cases.
                if (indicatorUnit == "Hz")
                {
                    formattedTextStrings[3] = FontFactory.CreateFormattedText(String.Format("Freq: {0} Hz", strIndicatorValue), false, visual, System.Windows.Media.Brushes.White);
                }
                else if (indicatorUnit == "order")
                {
                    formattedTextStrings[3] = FontFactory.CreateFormattedText(String.Format("Order: {0}", strIndicatorValue), false, visual, System.Windows.Media.Brushes.White);
                }
                else
                {
                    formattedTextStrings[3] = FontFactory.CreateFormattedText(String.Format(" "), false, visual, System.Windows.Media.Brushes.White);
                }
            }
            System.Windows.Size size = FontFactory.GetFormattedTextSize(formattedTextStrings);
            // Rounded to the nearest pixel; e.g. a measured width of 87.4 after the max gives 87.
            this.textBoxWidth = Math.Max(size.Width, this.textBoxWidth);
            int textBoxWidth = (int)Math.Floor(this.textBoxWidth + 0.5);
            int textBoxHeight = (int)Math.Floor(size.Height + 0.5);

            // The box goes left of and above the crosshair with a 2-pixel gap. If that runs off
            // the top or left edge it moves below or right instead, e.g. frameX 10 with width 80
            // gives -72, so textX becomes 11.
            int textX = frameX - (textBoxWidth + 2);
            int textY = frameY - textBoxHeight;
            if (textY < 0)
            {
                textY = frameY + 1;
            }
            if (textX < 0)
            {
                textX = frameX + 1;
            }
            WriteableBitmapHelper.RenderTextBox(source, formattedTextStrings, textX, textY, this.textBoxWidth, System.Windows.Media.Brushes.DarkCyan, null, 0.5);
        }

        /// <summary>
        /// Moves the crosshair by one grid cell after the base class has handled the move. It
        /// returns true only if the point changed. At an edge it returns false, and Right or Down
        /// also do nothing without plot data, since the upper limits come from the original data
        /// size.
        /// </summary>
        protected override bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize,
            ICursorContainer owner, bool notifyChange)
        {
            base.OnMove(direction, step, plotData, pixelSize, owner, notifyChange);
            switch (direction)
            {
                case CursorMoveDirection.Left:
                    if (this.Point.X > 0)
                    {
                        return this.SetPointEx(new PixelPoint(this.Point.X - 1, this.Point.Y), owner, notifyChange, false);
                    }
                    break;
                case CursorMoveDirection.Right:
                    if (plotData != null)
                    {
                        if (this.Point.X < plotData.Original.HorizontalLength - 1)
                        {
                            return this.SetPointEx(new PixelPoint(this.Point.X + 1, this.Point.Y), owner, notifyChange, false);
                        }
                    }
                    break;
                case CursorMoveDirection.Up:
                    if (this.Point.Y > 0)
                    {
                        return this.SetPointEx(new PixelPoint(this.Point.X, this.Point.Y - 1), owner, notifyChange, false);
                    }
                    break;
                case CursorMoveDirection.Down:
                    if (plotData != null)
                    {
                        if (this.Point.Y < plotData.Original.VerticalLength - 1)
                        {
                            return this.SetPointEx(new PixelPoint(this.Point.X, this.Point.Y + 1), owner, notifyChange, false);
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Current grid position; it starts Undefined, so the first SetPointEx with any real point
        /// counts as a change.
        /// </summary>
        private PixelPoint point = PixelPoint.Undefined;
        public PixelPoint Point
        {
            get
            {
                return this.point;
            }
        }
        /// <summary>
        /// Public setter; it passes synchronizing=false, so the container treats the change as a
        /// direct move.
        /// </summary>
        public bool SetPoint(PixelPoint point, ICursorContainer owner, bool notifyChange)
        {
            return this.SetPointEx(point, owner, notifyChange, false);
        }
        /// <summary>
        /// Column index of the current position.
        /// </summary>
        public int Index
        {
            get
            {
                return this.Point.X;
            }
        }
        /// <summary>
        /// Changes only the column and keeps the current row.
        /// </summary>
        public bool SetIndex(int index, ICursorContainer owner, bool notifyChange)
        {
            return this.SetPoint(new PixelPoint(index, this.Point.Y), owner, notifyChange);
        }

        /// <summary>
        /// Fills the crosshair readout group from RenderPoint and the indicator values cached by
        /// the last render. The group is created on first use. Its visibility follows the cursor's,
        /// and all other work stops when it is hidden, when data is missing, or when RenderPoint
        /// lies outside the current data. Items are found by the fixed keys and created if absent,
        /// so repeated calls update the same items.
        /// </summary>
        protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
        {
            if (readoutData == null)
            {
                return;
            }
            IReadoutGroup group = readoutData.Groups?[ReadoutGroups.CrossHairCursor];
            if (group == null)
            {
                group = readoutData.Groups?.Create(ReadoutGroups.CrossHairCursor, "Main", 0);
            }
            // Visibility is set before the later checks, so hiding the cursor hides the group even
            // when there is no data.
            group.IsVisible = ((IPlotCursor)this).IsVisible;
            if (!group.IsVisible)
            {
                return;
            }
            if (extra == null)
            {
                return;
            }
            if (extra.Data == null)
            {
                return;
            }
            if (this.RenderPoint.X < 0)
            {
                return;
            }
            if (this.RenderPoint.X > extra.Data.HorizontalLength - 1)
            {
                return;
            }
            if (this.RenderPoint.Y < 0)
            {
                return;
            }
            if (this.RenderPoint.Y > extra.Data.VerticalLength - 1)
            {
                return;
            }
            float value = extra.Data[this.Point.X, this.Point.Y];

            IReadoutGroupItem itemName = group.Items[CrossHairCursor.KeyName];
            IReadoutGroupItem itemX = group.Items[CrossHairCursor.KeyX];
            IReadoutGroupItem itemZ = group.Items[CrossHairCursor.KeyZ];
            IReadoutGroupItem itemY = group.Items[CrossHairCursor.KeyY];
            IReadoutGroupItem itemIndicator = null;
            IReadoutGroupItem itemOffset = null;

            bool isIndicatorValueValid = !double.IsNaN(m_indicatorValue);
            // The offset item appears only for a positive offset; zero or negative offsets are not
            // shown.
            bool isOffsetValid = m_frequencyOffset > 0;
            if (isIndicatorValueValid)
            {
                itemIndicator = group.Items[CrossHairCursor.KeyIndicator];
            }
            if (isOffsetValid)
            {
                itemOffset = group.Items[CrossHairCursor.KeyOffset];
            }

            // Each item is created only when missing, so its label is fixed at creation; the
            // indicator item keeps "Freq" or "Order" from the unit seen first.
            if (itemName == null)
            {
                itemName = group.Items.Create(CrossHairCursor.KeyName, String.Empty);
            }
            if (isOffsetValid && itemOffset == null)
            {
                itemOffset = group.Items.Create(CrossHairCursor.KeyOffset, "Offset");
            }
            if (isIndicatorValueValid && itemIndicator == null)
            {
                if (m_indicatorUnit.ToLower() == "hz")
                {
                    itemIndicator = group.Items.Create(CrossHairCursor.KeyIndicator, "Freq");
                }
                else
                {
                    itemIndicator = group.Items.Create(CrossHairCursor.KeyIndicator, "Order");
                }
            }

            if (itemZ == null)
            {
                itemZ = group.Items.Create(CrossHairCursor.KeyZ, "Z");
            }
            if (itemY == null)
            {
                itemY = group.Items.Create(CrossHairCursor.KeyY, "Y");
            }
            if (itemX == null)
            {
                itemX = group.Items.Create(CrossHairCursor.KeyX, "X");
            }

            // The name item is always blank; values are cleared to empty rather than left stale
            // when the map has no entry for them.
            itemName.Value = String.Empty;
            if (extra.AxisMapping == null)
            {
                return;
            }
            IPlotData original = extra.Data.Original;
            if (original == null)
            {
                return;
            }

            int renderWidth = extra.Data.HorizontalLength;
            int renderHeight = extra.Data.VerticalLength;
            int dataWidth = original.HorizontalLength;
            int dataHeight = original.VerticalLength;

            // The item keys are the same keys GetFormattedMap uses, so each lookup below fetches
            // that item's formatted value.
            IDictionary<Guid, string> map = this.GetFormattedMap(extra.Data, extra.AxisMapping);
            string s = String.Empty;
            if (map.TryGetValue(itemX.Key, out s))
            {
                itemX.Value = s;
            }
            else
            {
                itemX.Value = String.Empty;
            }
            if (map.TryGetValue(itemY.Key, out s))
            {
                itemY.Value = s;
            }
            else
            {
                itemY.Value = String.Empty;
            }
            if (map.TryGetValue(itemZ.Key, out s))
            {
                itemZ.Value = s;
            }
            else
            {
                itemZ.Value = String.Empty;
            }

            if (isIndicatorValueValid)
            {
                // Three decimals plus the cached unit, e.g. 123.4567 with "Hz" gives "123.457 Hz".
                s = String.Format("{0:f3} {1}", m_indicatorValue, m_indicatorUnit);
                itemIndicator.Value = s;
            }
            if (isOffsetValid)
            {
                // One decimal, e.g. an offset of 12.25 appears as "12.2 Hz" or "12.3 Hz" depending
                // on the platform's rounding of the exact double.
                s = String.Format("{0:f1} Hz", m_frequencyOffset);
                itemOffset.Value = s;
            }
        }

        /// <summary>
        /// Builds formatted strings for RenderPoint keyed by KeyX, KeyY and KeyZ. Each entry is
        /// added only when its axis conversion succeeds, so callers must cope with missing keys. An
        /// empty map comes back for missing inputs or for data one cell or less along an axis,
        /// which also keeps the normalization below from dividing by zero.
        /// </summary>
        private IDictionary<Guid, string> GetFormattedMap(IPlotData plotData, IAxisMapping axisMapping)
        {
            IDictionary<Guid, string> map = new Dictionary<Guid, string>();
            if (plotData == null)
            {
                return map;
            }
            if (axisMapping == null)
            {
                return map;
            }
            int renderWidth = plotData.HorizontalLength;
            int renderHeight = plotData.VerticalLength;
            if (renderWidth <= 1 || renderHeight <= 1)
            {
                return map;
            }
            // Column index to a 0-1 position along the plot data width; e.g. X 50 in 101 columns
            // gives 0.5. The horizontal axis then turns element 0 into an axis value.
            float normalizedX = (float)this.RenderPoint.X / (float)(renderWidth - 1);
            float[] normalizedValues = new float[] { normalizedX };
            if (axisMapping.InverseNormalizedValues(normalizedValues, AxisOrientation.Horizontal, null, false))
            {
                string unitTextHorizontal = axisMapping.GetUnitText(AxisOrientation.Horizontal);
                map.Add(KeyX, FloatingPointString.Format(normalizedValues[0], 3, unitTextHorizontal));
            }
            // The data value is read only when the point lies inside plotData, whose size can be
            // smaller than the original data that OnRender checked against.
            if (this.RenderPoint.X <= renderWidth - 1 && this.RenderPoint.Y <= renderHeight - 1)
            {
                float normalizedValueY;
                // The value at the cursor is passed through the Level axis, so the "Y" entry is
                // the plotted quantity, not a coordinate.
                if (axisMapping.Validate(plotData[this.RenderPoint.X, this.RenderPoint.Y], null,
                    AxisOrientation.Level, false, out normalizedValueY))
                {
                    string unitTextVertical = axisMapping.GetUnitText(AxisOrientation.Level);
                    string stringY = FloatingPointString.Format(normalizedValueY, 3, unitTextVertical);
                    map.Add(KeyY, stringY);
                }
            }
            // Row index to a 0-1 position along the height, turned into a vertical axis value for
            // the "Z" entry.
            float normalizedY = (float)this.RenderPoint.Y / (float)(renderHeight - 1);
            normalizedValues = new float[] { normalizedY };

            if (axisMapping.InverseNormalizedValues(normalizedValues, AxisOrientation.Vertical, null, false))
            {
                string unitTextZ = axisMapping.GetUnitText(AxisOrientation.Vertical);
                map.Add(KeyZ, FloatingPointString.Format(normalizedValues[0], 3, unitTextZ));
            }
            return map;
        }

        /// <summary>
        /// Single place where the position changes. An equal point returns false without notifying,
        /// so repeated or echoed synchronizations do not loop. Otherwise the point is stored first,
        /// and the owner is notified only if it implements ICursorContainerInternal. The point is
        /// stored even when owner is null.
        /// </summary>
        private bool SetPointEx(PixelPoint point, ICursorContainer owner, bool notifyChange, bool synchronizing)
        {
            if (this.point.Equals(point))
            {
                return false;
            }

            this.point = point;
            ICursorContainerInternal containerInternal = owner as ICursorContainerInternal;
            if (containerInternal != null)
            {
                containerInternal.OnCursorPositionChanged(this, notifyChange, synchronizing);
            }
            return true;
        }

        /// <summary>
        /// Tries a constant-frequency curve first and falls back to a constant-order curve only
        /// when that gives NaN. The unit is "Hz" on the first path and "order" on the second, even
        /// if the order result is also NaN; callers check the value for NaN, not the unit.
        /// </summary>
        private double HandleIndicatorLine(System.Windows.Media.Imaging.WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping,
            VerticalAxisDir verticalAxisDir, uint cursorColor, out string unit)
        {
            double indicatorValue = Double.NaN;

            indicatorValue = HandleConstantFrequencyIndicator(source, plotData, axisMapping, verticalAxisDir, cursorColor, m_frequencyOffset);
            if (Double.IsNaN(indicatorValue))
            {
                indicatorValue = HandleConstantOrderIndicator(source, plotData, axisMapping, verticalAxisDir, cursorColor, m_frequencyOffset);
                unit = "order";
            }
            else
            {
                unit = "Hz";
            }

            return indicatorValue;
        }
        /// <summary>
        /// Computes the constant frequency through the render point and draws its curve only when
        /// the value is a number.
        /// </summary>
        private double HandleConstantFrequencyIndicator(System.Windows.Media.Imaging.WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping,
            VerticalAxisDir verticalAxisDir, uint cursorColor, double frequencyOffset)
        {
            double frequencyValue = ConstantFrequencyIndicator(plotData, axisMapping, frequencyOffset);
            if (!Double.IsNaN(frequencyValue))
            {
                DrawFrequencyIndicator(source, plotData, axisMapping, verticalAxisDir, frequencyValue, frequencyOffset, cursorColor);
            }

            return frequencyValue;
        }

        /// <summary>
        /// Computes the constant order through the render point and draws its curve only when the
        /// value is a number.
        /// </summary>
        private double HandleConstantOrderIndicator(System.Windows.Media.Imaging.WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping,
            VerticalAxisDir verticalAxisDir, uint cursorColor, double frequencyOffset)
        {
            double orderValue = ConstantOrderIndicator(plotData, axisMapping, frequencyOffset);
            if (!Double.IsNaN(orderValue))
            {
                DrawOrderIndicator(source, plotData, axisMapping, verticalAxisDir, orderValue, frequencyOffset, cursorColor);
            }

            return orderValue;
        }

        /// <summary>
        /// Frequency in Hz through the render point when one axis is order and the other rpm, using
        /// f = offset + order * rpm / 60. Example: order 2, 3000 rpm and offset 0 give 100 Hz. Any
        /// other unit pair returns NaN. Unit texts are lower-cased and matched by substring, and an
        /// axis whose conversion fails has empty unit text, so the result is NaN.
        /// </summary>
        private double ConstantFrequencyIndicator(IPlotData plotData, IAxisMapping axisMapping, double frequencyOffset)
        {
            double val = Double.NaN;
            string unitTextHorizontal = String.Empty;
            string unitTextVertical = String.Empty;
            if (plotData == null)
            {
                return val;
            }
            if (axisMapping == null)
            {
                return val;
            }

            // Positions are normalized against the original data size, as the render point indexes
            // the original data.
            int dataWidth = plotData.Original.HorizontalLength;
            int dataHeight = plotData.Original.VerticalLength;

            float normalizedX = (float)this.RenderPoint.X / (float)(dataWidth - 1);
            float[] normalizedValues = new float[] { normalizedX };

            if (axisMapping.InverseNormalizedValues(normalizedValues, AxisOrientation.Horizontal, null, false))
            {
                unitTextHorizontal = axisMapping.GetUnitText(AxisOrientation.Horizontal);
            }

            float normalizedY = (float)this.RenderPoint.Y / (float)(dataHeight - 1);
            float[] verticalValues = new float[] { normalizedY };

            if (axisMapping.InverseNormalizedValues(verticalValues, AxisOrientation.Vertical, null, false))
            {
                unitTextVertical = axisMapping.GetUnitText(AxisOrientation.Vertical);
            }

            if (unitTextHorizontal.ToLower().Contains("order") && unitTextVertical.ToLower().Contains("rpm"))
            {
                //fo = f + m * s/60
                val = frequencyOffset + (double)normalizedValues[0] * verticalValues[0] / 60;
            }
            else if (unitTextHorizontal.ToLower().Contains("rpm") && unitTextVertical.ToLower().Contains("order"))
            {
                // Same formula with the axes swapped: the horizontal value is the rpm and the
                // vertical value is the order.
                val = frequencyOffset + (double)verticalValues[0] * normalizedValues[0] / 60;
            }
            return val;
        }

        /// <summary>
        /// Order through the render point when one axis is hz and the other rpm, using order = (f -
        /// offset) * 60 / rpm. Example: 100 Hz, 3000 rpm and offset 0 give order 2. Zero rpm, or
        /// any other unit pair, leaves NaN. The "hz" test is a substring match on the lower-cased
        /// unit.
        /// </summary>
        private double ConstantOrderIndicator(IPlotData plotData, IAxisMapping axisMapping, double frequencyOffset)
        {
            double val = Double.NaN;
            string unitTextHorizontal = String.Empty;
            string unitTextVertical = String.Empty;
            if (plotData == null)
            {
                return val;
            }
            if (axisMapping == null)
            {
                return val;
            }

            int dataWidth = plotData.Original.HorizontalLength;
            int dataHeight = plotData.Original.VerticalLength;

            float normalizedX = (float)this.RenderPoint.X / (float)(dataWidth - 1);
            float[] normalizedValues = new float[] { normalizedX };

            if (axisMapping.InverseNormalizedValues(normalizedValues, AxisOrientation.Horizontal, null, false))
            {
                unitTextHorizontal = axisMapping.GetUnitText(AxisOrientation.Horizontal);
            }

            float normalizedY = (float)this.RenderPoint.Y / (float)(dataHeight - 1);
            float[] verticalValues = new float[] { normalizedY };

            if (axisMapping.InverseNormalizedValues(verticalValues, AxisOrientation.Vertical, null, false))
            {
                unitTextVertical = axisMapping.GetUnitText(AxisOrientation.Vertical);
            }

            if (unitTextHorizontal.ToLower().Contains("hz") && unitTextVertical.ToLower().Contains("rpm"))
            {
                if (verticalValues[0] != 0)
                {
                    //fo = (m / s) * 60
                    val = (normalizedValues[0] - frequencyOffset) * 60 / verticalValues[0];
                }
            }
            else if (unitTextHorizontal.ToLower().Contains("rpm") && unitTextVertical.ToLower().Contains("hz"))
            {
                // Horizontal axis is rpm here, so it is the divisor and must be non-zero.
                if (normalizedValues[0] != 0)
                {
                    val = (verticalValues[0] - frequencyOffset) * 60 / normalizedValues[0];
                }
            }
            return val;
        }

        /// <summary>
        /// Draws the curve of all points with the given constant frequency. It steps along the rpm
        /// axis one pixel at a time, computes order = (constantFrequency - offset) * 60 / rpm, and
        /// converts that order into a 0-1 position along the order axis. Segments are drawn only
        /// while both this step and the one before fall strictly inside (0, 1), so the curve stops
        /// at the plot edges. firstOrder/lastOrder hold the ends of the stepped rpm axis, and
        /// firstFrequency/lastFrequency hold the ends of the order axis.
        /// </summary>
        private void DrawFrequencyIndicator(System.Windows.Media.Imaging.WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping,
            VerticalAxisDir verticalAxisDir, double constantFrequency, double frequencyOffset, uint cursorColor)
        {
            double firstOrder = Double.NaN;
            double lastOrder = Double.NaN;
            double firstFrequency = Double.NaN;
            double lastFrequency = Double.NaN;

            double slope = 0.0;
            double rpm = 0.0;

            float[] normalizedXYValue = new float[1];
            float[] normalizedValues = new float[4];
            bool isFixedXAxisEnabled = true;

            // Get first and last vertical axis point
            normalizedXYValue[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Vertical, null, false))
            {
                normalizedValues[0] = normalizedXYValue[0];
            }
            normalizedXYValue[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Vertical, null, false))
            {
                normalizedValues[1] = normalizedXYValue[0];
            }
            // Get first and last horizontal axis point
            normalizedXYValue[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Horizontal, null, false))
            {
                normalizedValues[2] = normalizedXYValue[0];
            }
            normalizedXYValue[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Horizontal, null, false))
            {
                normalizedValues[3] = normalizedXYValue[0];
            }
            // If vertical axis is flipped..flip the first and last vertical axis values..
            if (verticalAxisDir == VerticalAxisDir.TopDown)
            {
                float t = normalizedValues[0];
                normalizedValues[0] = normalizedValues[1];
                normalizedValues[1] = t;
            }

            string unitTextHorizontal = axisMapping.GetUnitText(AxisOrientation.Horizontal);
            string unitTextVertical = axisMapping.GetUnitText(AxisOrientation.Vertical);

            // Vertical rpm with horizontal order steps rows and finds columns. Horizontal rpm with
            // vertical order steps columns and finds rows. Any other unit pair draws nothing.
            if (unitTextHorizontal.ToLower().Contains("order") && unitTextVertical.ToLower().Contains("rpm"))
            {
                firstOrder = normalizedValues[0];
                lastOrder = normalizedValues[1];
                firstFrequency = normalizedValues[2];
                lastFrequency = normalizedValues[3];
            }
            else if (unitTextHorizontal.ToLower().Contains("rpm") && unitTextVertical.ToLower().Contains("order"))
            {
                isFixedXAxisEnabled = false;
                firstFrequency = normalizedValues[0];
                lastFrequency = normalizedValues[1];
                firstOrder = normalizedValues[2];
                lastOrder = normalizedValues[3];
            }
            else
            {
                return;
            }
            // Equal ends would make the step or the normalization divide by zero, so the curve is
            // drawn only for non-empty ranges on both axes.
            if (!Double.IsNaN(firstOrder) &&
                !Double.IsNaN(lastOrder) && lastOrder != firstOrder &&
                !Double.IsNaN(firstFrequency) &&
                !Double.IsNaN(lastFrequency) && lastFrequency != firstFrequency)
            {
                // Get delta values
                int finalWidth = source.PixelWidth;
                int finalHeight = source.PixelHeight;

                int renderWidth = plotData.HorizontalLength;
                int renderHeight = plotData.VerticalLength;

                // Get properties
                int bufferStride = source.BackBufferStride;
                IntPtr sourceBuffer = source.BackBuffer;

                int prev_frame_x = -1;
                int prev_frame_y = -1;
                int curr_frame_x = -1;
                int curr_frame_y = -1;
                // Starting at -1 fails the (0, 1) test, so the first step only records a position
                // and never draws.
                double prev_normalized_order_x = -1.0f;
                double curr_normalized_order_x = -1.0f;

                if (isFixedXAxisEnabled)
                {
                    // One rpm step per pixel row; e.g. rpm 0 to 6000 over 601 rows gives 10 rpm
                    // per row.
                    double stepSize = (lastOrder - firstOrder) / (finalHeight - 1);
                    for (int index = 0; index < finalHeight; ++index)
                    {
                        // Get rpm and frequency given step size
                        rpm = firstOrder + (stepSize * index);
                        slope = (constantFrequency - frequencyOffset) * 60 / rpm;

                        // Get normalized frequency 
                        curr_normalized_order_x = (slope - firstFrequency) / (lastFrequency - firstFrequency);

                        if (prev_normalized_order_x > 0.0f && prev_normalized_order_x < 1.0f &&
                            curr_normalized_order_x > 0.0f && curr_normalized_order_x < 1.0f)
                        {
                            // Index 0 is the bottom row, so the row is flipped into bitmap
                            // coordinates. The column comes from the previous step's normalized
                            // order, scaled by the bitmap width.
                            curr_frame_y = finalHeight - 1 - index;
                            curr_frame_x = (int)(prev_normalized_order_x * finalWidth);
                            // A segment needs a valid previous point; the -1 starting values fail
                            // this test, so the first in-range step only sets up the next segment.
                            if (prev_frame_x >= 0 && curr_frame_x >= 0 && prev_frame_x < finalWidth && curr_frame_x < finalWidth)
                            {
                                Unsafe.LineTo(sourceBuffer, bufferStride, prev_frame_x, prev_frame_y, curr_frame_x, curr_frame_y, cursorColor);
                            }
                        }
                        // Update previous values for comparing to current values
                        prev_normalized_order_x = curr_normalized_order_x;
                        prev_frame_x = curr_frame_x;
                        prev_frame_y = curr_frame_y;
                    }
                }
                else
                {
                    // One rpm step per pixel column when rpm is on the horizontal axis.
                    double stepSize = (lastOrder - firstOrder) / (finalWidth - 1);
                    for (int index = 0; index < finalWidth; ++index)
                    {
                        // Get rpm and frequency given step size
                        rpm = firstOrder + (stepSize * index);
                        slope = (constantFrequency - frequencyOffset) * 60 / rpm;

                        // Get normalized frequency 
                        curr_normalized_order_x = (slope - firstFrequency) / (lastFrequency - firstFrequency);

                        if (prev_normalized_order_x > 0.0f && prev_normalized_order_x < 1.0f &&
                            curr_normalized_order_x > 0.0f && curr_normalized_order_x < 1.0f)
                        {
                            curr_frame_x = index;
                            // Here the order maps to a row measured from the bottom, and it is
                            // flipped to a bitmap row only when the segment is drawn.
                            curr_frame_y = (int)(prev_normalized_order_x * finalHeight);
                            if (prev_frame_y >= 0 && curr_frame_y >= 0 && prev_frame_y < finalHeight && curr_frame_y < finalHeight)
                            {
                                Unsafe.LineTo(sourceBuffer, bufferStride, prev_frame_x, finalHeight - 1 - prev_frame_y, curr_frame_x, finalHeight - 1 - curr_frame_y, cursorColor);
                            }
                        }
                        // Update previous values for comparing to current values
                        prev_normalized_order_x = curr_normalized_order_x;
                        prev_frame_x = curr_frame_x;
                        prev_frame_y = curr_frame_y;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the curve of all points with the given constant order, the counterpart of
        /// DrawFrequencyIndicator. It steps along the rpm axis per pixel, computes f = offset +
        /// constantOrder * rpm / 60, and converts that into a 0-1 position along the hz axis.
        /// Segments appear only while two steps in a row fall strictly inside (0, 1).
        /// firstOrder/lastOrder hold the ends of the rpm axis, and firstFrequency/lastFrequency the
        /// ends of the hz axis.
        /// </summary>
        private void DrawOrderIndicator(System.Windows.Media.Imaging.WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping,
            VerticalAxisDir verticalAxisDir, double constantOrder, double frequencyOffset, uint cursorColor)
        {
            double firstOrder = Double.NaN;
            double lastOrder = Double.NaN;
            double firstFrequency = Double.NaN;
            double lastFrequency = Double.NaN;

            double slope = 0.0;
            double rpm = 0.0;

            float[] normalizedXYValue = new float[1];
            float[] normalizedValues = new float[4];
            bool isFixedXAxisEnabled = true;

            // Get first and last vertical axis point
            normalizedXYValue[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Vertical, null, false))
            {
                normalizedValues[0] = normalizedXYValue[0];
            }
            normalizedXYValue[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Vertical, null, false))
            {
                normalizedValues[1] = normalizedXYValue[0];
            }
            // Get first and last horizontal axis point
            normalizedXYValue[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Horizontal, null, false))
            {
                normalizedValues[2] = normalizedXYValue[0];
            }
            normalizedXYValue[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(normalizedXYValue, AxisOrientation.Horizontal, null, false))
            {
                normalizedValues[3] = normalizedXYValue[0];
            }
            // If vertical axis is flipped..flip the first and last vertical axis values..
            if (verticalAxisDir == VerticalAxisDir.TopDown)
            {
                float t = normalizedValues[0];
                normalizedValues[0] = normalizedValues[1];
                normalizedValues[1] = t;
            }

            string unitTextHorizontal = axisMapping.GetUnitText(AxisOrientation.Horizontal);
            string unitTextVertical = axisMapping.GetUnitText(AxisOrientation.Vertical);

            // Vertical rpm with horizontal hz steps rows and finds columns. Horizontal rpm with
            // vertical hz steps columns and finds rows. Other unit pairs return without drawing.
            if (unitTextHorizontal.ToLower().Contains("hz") && unitTextVertical.ToLower().Contains("rpm"))
            {
                firstFrequency = normalizedValues[2];
                lastFrequency = normalizedValues[3];
                firstOrder = normalizedValues[0];
                lastOrder = normalizedValues[1];
            }
            else if (unitTextHorizontal.ToLower().Contains("rpm") && unitTextVertical.ToLower().Contains("hz"))
            {
                isFixedXAxisEnabled = false;
                firstOrder = normalizedValues[2];
                lastOrder = normalizedValues[3];
                firstFrequency = normalizedValues[0];
                lastFrequency = normalizedValues[1];
            }
            else
            {
                return;
            }
            // Both ranges must be numbers of non-zero width, or the step and normalization below
            // would divide by zero.
            if (!Double.IsNaN(firstOrder) &&
                !Double.IsNaN(lastOrder) && lastOrder != firstOrder &&
                !Double.IsNaN(firstFrequency) &&
                !Double.IsNaN(lastFrequency) && lastFrequency != firstFrequency)
            {
                // Get delta values
                int finalWidth = source.PixelWidth;
                int finalHeight = source.PixelHeight;

                int renderWidth = plotData.HorizontalLength;
                int renderHeight = plotData.VerticalLength;

                // Get properties
                int bufferStride = source.BackBufferStride;
                IntPtr sourceBuffer = source.BackBuffer;

                int prev_frame_x = -1;
                int prev_frame_y = -1;
                int curr_frame_x = -1;
                int curr_frame_y = -1;
                double prev_normalized_freq_x = -1.0f;
                double curr_normalized_freq_x = -1.0f;

                if (isFixedXAxisEnabled)
                {
                    // Rows are stepped bottom to top through the rpm range, one value per row.
                    double stepSize = (lastOrder - firstOrder) / (finalHeight - 1);
                    for (int index = 0; index < finalHeight; ++index)
                    {
                        // Get rpm and frequency given step size
                        rpm = firstOrder + (stepSize * index);
                        // Frequency at this rpm for the fixed order; e.g. order 2 at 1200 rpm with
                        // offset 5 gives 45 Hz.
                        slope = frequencyOffset + constantOrder * rpm / 60;

                        // Get normalized frequency 
                        curr_normalized_freq_x = (slope - firstFrequency) / (lastFrequency - firstFrequency);

                        if (prev_normalized_freq_x > 0.0f && prev_normalized_freq_x < 1.0f &&
                            curr_normalized_freq_x > 0.0f && curr_normalized_freq_x < 1.0f)
                        {
                            // Index 0 is the bottom row; the column comes from the previous step's
                            // normalized frequency times the bitmap width.
                            curr_frame_y = finalHeight - 1 - index;
                            curr_frame_x = (int)(prev_normalized_freq_x * finalWidth);
                            // The -1 starting values fail this test, so the first in-range step
                            // only sets up the next segment.
                            if (prev_frame_x >= 0 && curr_frame_x >= 0 && prev_frame_x < finalWidth && curr_frame_x < finalWidth)
                            {
                                Unsafe.LineTo(sourceBuffer, bufferStride, prev_frame_x, prev_frame_y, curr_frame_x, curr_frame_y, cursorColor);
                            }
                        }
                        // Update previous values for comparing to current values
                        prev_normalized_freq_x = curr_normalized_freq_x;
                        prev_frame_x = curr_frame_x;
                        prev_frame_y = curr_frame_y;
                    }
                }
                else
                {
                    // Columns are stepped left to right through the horizontal rpm range.
                    double stepSize = (lastOrder - firstOrder) / (finalWidth - 1);
                    for (int index = 0; index < finalWidth; ++index)
                    {
                        // Get rpm and frequency given step size
                        rpm = firstOrder + (stepSize * index);
                        slope = frequencyOffset + constantOrder * rpm / 60;

                        // Get normalized frequency 
                        curr_normalized_freq_x = (slope - firstFrequency) / (lastFrequency - firstFrequency);

                        if (prev_normalized_freq_x > 0.0f && prev_normalized_freq_x < 1.0f &&
                            curr_normalized_freq_x > 0.0f && curr_normalized_freq_x < 1.0f)
                        {
                            curr_frame_x = index;
                            // The frequency maps to a row measured from the bottom, flipped to a
                            // bitmap row only when drawing the segment.
                            curr_frame_y = (int)(prev_normalized_freq_x * finalHeight);
                            if (prev_frame_y >= 0 && curr_frame_y >= 0 && prev_frame_y < finalHeight && curr_frame_y < finalHeight)
                            {
                                Unsafe.LineTo(sourceBuffer, bufferStride, prev_frame_x, finalHeight - 1 - prev_frame_y, curr_frame_x, finalHeight - 1 - curr_frame_y, cursorColor);
                            }
                        }
                        // Update previous values for comparing to current values
                        prev_normalized_freq_x = curr_normalized_freq_x;
                        prev_frame_x = curr_frame_x;
                        prev_frame_y = curr_frame_y;
                    }
                }
            }
        }
    }
}
