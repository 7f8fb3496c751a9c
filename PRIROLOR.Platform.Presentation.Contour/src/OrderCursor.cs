/*
 * Draws a set of order lines (first order, first order plus one step, and so on) over a contour
 * bitmap whose axes are order against rpm or Hz against rpm, labels each line, and lets the user
 * drag the set while Ctrl is held. Each OnRender pass seeds or resets the interactive first order,
 * lets HandleCursorMovement adjust it from the label positions kept from the previous pass, draws
 * the lines through DrawOrderCursor, then rebuilds the label positions in ComputeTagPositions and
 * paints the labels. The cursor's pixel point is shared state, changed only through SetPointEx,
 * either directly or when following a crosshair or main graph cursor. OnFormatReadout publishes
 * start, step, count and offset into a readout group.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Vertical cursor that renders several order lines at once; its line geometry depends on the
    /// unit text of the two axes, not on the plot values.
    /// </summary>
    internal class OrderCursor : PlotCursor, IOrderCursor, IPointCursor, IVerticalCursor
    {
        /// <summary>
        /// Configured first order; copied into m_interactiveFirstOrder whenever that field is NaN
        /// at render time.
        /// </summary>
        private double m_firstOrder = 1.0f;
        /// <summary>
        /// Spacing between consecutive order lines, so line i shows order first + i * step.
        /// </summary>
        private double m_orderStep = 1.0f;
        /// <summary>
        /// Number of order lines and labels; m_tagPositions is sized from it, so changing it
        /// invalidates the stored label positions until the next render.
        /// </summary>
        private int m_numberOrders = 5;
        /// <summary>
        /// Frequency in Hz added to order * rpm / 60 on Hz axes; a positive value also adds an
        /// extra "Hz" label and an "Offset" readout item.
        /// </summary>
        private double m_frequencyOffset;
        /// <summary>
        /// Normalized label anchors, two entries per order: x in [0,1] from the left and y already
        /// flipped so 0 is the top; rebuilt on every render that shows adorners.
        /// </summary>
        private double[] m_tagPositions;
        /// <summary>
        /// Normalized x and flipped y of the label that shows the frequency offset; stays at (0,0)
        /// unless a Hz/rpm axis pair is present.
        /// </summary>
        private double[] m_tagOffsetPosition = new double[2];//last offset positon
        private DateTimeOffset m_lastUpdateTime = DateTimeOffset.MinValue;
        /// <summary>
        /// First order actually drawn; NaN means it is unset and will be taken from m_firstOrder on
        /// the next render, while a number holds the value dragged with Ctrl.
        /// </summary>
        private double m_interactiveFirstOrder = double.NaN;

        /// <summary>
        /// Hash code of the plot data from the last render, used to detect new data and drop the
        /// dragged first order.
        /// </summary>
        private int m_plotDataHashCode;

        /// <summary>
        /// Width of the last label box in pixels including 2 pixels of padding, passed to
        /// RenderTextBox as the box width.
        /// </summary>
        private double textBoxWidth;
        /// <summary>
        /// Starts hidden with adorners (the value labels) enabled.
        /// </summary>
        public OrderCursor() :
            base("Order")
        {
            this.isVisible = false;
            this.isAdornerVisible = true;
        }

        public double FirstOrder
        {
            get { return m_firstOrder; }
            set { m_firstOrder = value; }
        }

        public double OrderStep
        {
            get { return m_orderStep; }
            set { m_orderStep = value; }
        }

        public int NumberOfOrders
        {
            get { return m_numberOrders; }
            set { m_numberOrders = value; }
        }

        public double FrequencyOffset
        {
            get { return m_frequencyOffset; }
            set { m_frequencyOffset = value; }
        }


        /// <summary>
        /// Drops the dragged first order so the next render starts again from FirstOrder.
        /// </summary>
        public void OverrideInteractiveSetup()
        {
            m_interactiveFirstOrder = double.NaN;
        }

        /// <summary>
        /// The O key toggles this cursor.
        /// </summary>
        protected override Key GetToggleKey()
        {
            return Key.O;
        }

        /// <summary>
        /// Returns a new cursor with default settings; FirstOrder, OrderStep, count, offset and
        /// point are not copied.
        /// </summary>
        protected override ICursor OnClone()
        {
            return new OrderCursor();
        }

        /// <summary>
        /// Moves this cursor to match another cursor's position, converting through axis values so
        /// plots with different or swapped axes line up; returns whether the point changed.
        /// </summary>
        protected override bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            // A hidden cursor never follows others.
            if (!IsVisible)
            {
                return false;
            }

            // A main graph source is tried first; only when it is not one does the crosshair path
            // run.
            if (SynchronizeFromGraphSource(sourceCursor, sourceAxisMapping, owner, axisMapping, notifyChange))
            {
                return true;
            }

            ICrossHairCursor original = sourceCursor as ICrossHairCursor;

            if (original == null)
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

            // Converts the source pixel position into axis values of the source plot so they can
            // be looked up again on this plot's axes.
            float px = sourceAxisMapping.GetValueAt(original.Point.X, AxisOrientation.Horizontal);
            float py = sourceAxisMapping.GetValueAt(original.Point.Y, AxisOrientation.Vertical);

            string originalUnitH = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string originalUnitV = sourceAxisMapping.GetUnitText(AxisOrientation.Vertical, false);
            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            // Each coordinate starts at the current point, so an axis with no matching unit, or a
            // value not found (negative index), keeps its old position.
            int pointX = Point.X;
            int pointY = Point.Y;
            // The source horizontal value goes to whichever target axis has the same unit; for
            // example a source rpm horizontal axis and a target rpm vertical axis put px into
            // pointY.
            if (Axis.CompareLabels(unitTextH, originalUnitH))
            {
                int index = axisMapping.GetIndexOf(px, AxisOrientation.Horizontal);

                if (index >= 0)
                {
                    pointX = index;
                }
            }
            else if (Axis.CompareLabels(unitTextV, originalUnitH))
            {
                int index = axisMapping.GetIndexOf(px, AxisOrientation.Vertical);

                if (index >= 0)
                {
                    pointY = index;
                }
            }

            // The same unit matching for the source vertical value; because it runs second, it
            // overrides any coordinate set by the horizontal match.
            if (Axis.CompareLabels(unitTextV, originalUnitV))
            {
                int index = axisMapping.GetIndexOf(py, AxisOrientation.Vertical);

                if (index >= 0)
                {
                    pointY = index;
                }
            }
            else if (Axis.CompareLabels(unitTextH, originalUnitV))
            {
                int index = axisMapping.GetIndexOf(py, AxisOrientation.Horizontal);

                if (index >= 0)
                {
                    pointX = index;
                }
            }

            // Passing true marks the change as synchronization when the container is notified.
            return SetPointEx(new PixelPoint(pointX, pointY), owner, notifyChange, true);
        }

        /// <summary>
        /// Follows a main graph cursor, which supplies only a horizontal index; returns false when
        /// the source is not such a cursor or a mapping is missing, so OnSynchronize falls back to
        /// the crosshair path.
        /// </summary>
        private bool SynchronizeFromGraphSource(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            IMainGraphCursor original = sourceCursor as IMainGraphCursor;

            if (original == null)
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

            // The source index is turned into a horizontal axis value of the source plot.
            float px = sourceAxisMapping.GetValueAt(original.Index, AxisOrientation.Horizontal);

            string originalUnitH = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);

            int pointX = Point.X;
            int pointY = Point.Y;
            // The value is placed on the target's horizontal or vertical axis, whichever unit
            // matches the source horizontal unit; the other coordinate stays as it is.
            if (Axis.CompareLabels(unitTextH, originalUnitH))
            {
                int index = axisMapping.GetIndexOf(px, AxisOrientation.Horizontal);

                if (index >= 0)
                {
                    pointX = index;
                }
            }
            else if (Axis.CompareLabels(unitTextV, originalUnitH))
            {
                int index = axisMapping.GetIndexOf(px, AxisOrientation.Vertical);

                if (index >= 0)
                {
                    pointY = index;
                }
            }

            return SetPointEx(new PixelPoint(pointX, pointY), owner, notifyChange, true);
        }

        /// <summary>
        /// Renders lines and labels into the bitmap back buffer; the order of steps matters because
        /// dragging reads the label positions from the previous pass before they are recomputed.
        /// </summary>
        protected override void OnRender(WriteableBitmap source, IColorTable colorTable, IPlotData plotData, VerticalAxisDir verticalAxisDir, IAxisMapping axisMapping, Visual visual)
        {
            base.OnRender(source, colorTable, plotData, verticalAxisDir, axisMapping, visual);

            // Missing bitmap, plot data or original data clears the dragged first order; a missing
            // color table returns without clearing it.
            if (source == null)
            {
                m_interactiveFirstOrder = double.NaN;
                return;
            }

            if (colorTable == null)
            {
                return;
            }

            if (plotData == null)
            {
                m_interactiveFirstOrder = double.NaN;
                return;
            }

            IPlotData originalData = plotData.Original;

            if (originalData == null)
            {
                m_interactiveFirstOrder = double.NaN;
                return;
            }

            int widthTransformed = source.PixelWidth;
            int heightTransformed = source.PixelHeight;
            // Sizes of the transformed data and original data are read here; the label layout
            // below uses only the bitmap pixel size.
            int widthTransformedData = plotData.HorizontalLength;
            int heightTransformedData = plotData.VerticalLength;
            int widthOriginalData = originalData.HorizontalLength;
            int heightOriginalData = originalData.VerticalLength;
            int stride = source.BackBufferStride;
            IntPtr ptr = source.BackBuffer;

            byte alphaChannel = 255;
            // Forces full opacity by putting 255 in the top byte of the cursor color.
            uint cursorColor = colorTable.CursorColor | (((uint)alphaChannel) << 24);
            // New plot data (a different hash code) drops the dragged first order so the lines
            // return to FirstOrder.
            if (plotData.GetHashCode() != m_plotDataHashCode)
            {
                m_interactiveFirstOrder = double.NaN;
            }
            m_plotDataHashCode = plotData.GetHashCode();

            // Seeds the working first order from the configured one when it is unset.
            if (double.IsNaN(m_interactiveFirstOrder))
            {
                m_interactiveFirstOrder = m_firstOrder;
            }
            // Runs before ComputeTagPositions, so the Ctrl drag compares the mouse against the
            // labels drawn in the previous pass; on the first pass m_tagPositions is null and
            // nothing moves.
            HandleCursorMovement(plotData, axisMapping, widthOriginalData, heightOriginalData);

            string unit = string.Empty;
            // Lines are drawn even when the mapping is null or adorners are hidden; those checks
            // below only stop the labels.
            DrawOrderCursor(source, plotData, axisMapping, verticalAxisDir, cursorColor, out unit);

            if (axisMapping == null)
            {
                return;
            }

            if (!IsAdornerVisible)
            {
                return;
            }

            // Reallocated each pass so its length always matches the current number of orders.
            m_tagPositions = new double[2 * m_numberOrders];
            ComputeTagPositions(plotData, axisMapping, m_tagPositions, m_tagOffsetPosition);

            string text = string.Empty;

            int xPos = 0;
            int yPos = 0;
            int initXpos = 0;
            int initYpos = 0;
            int recentWidth = 0;
            int recentHeight = 0;
            // Margin in pixels around the last drawn box used by the overlap test below.
            int deltawidth = 3; // the width of the rectangle should be larger
            int deltaheight = 3;// the height of the rectangle should be larger
            // One extra iteration beyond the order count draws the frequency offset label; it is
            // skipped when the offset is not positive.
            for (int order = 0; order < m_numberOrders + 1; ++order)
            {
                if (order == m_numberOrders && m_frequencyOffset <= 0.0f)
                    break;
                if (order < m_numberOrders)
                {
                    // For example, first order 1.5 and step 0.5 label the third line (order 2) as
                    // 2.5.
                    double orderValue = m_interactiveFirstOrder + order * m_orderStep;
                    text = FloatingPointString.Format((float)orderValue, 2).Trim();
                }
                else
                    text = string.Format("{0:f1} Hz", m_frequencyOffset);

                int formattedTextCount = 1;
                FormattedText[] formattedText = new FormattedText[formattedTextCount];
                formattedText[0] = FontFactory.CreateFormattedText(
                    string.Format("{0}", text),
                    false, visual, Brushes.White);

                Size formattedTextSize = FontFactory.GetFormattedTextSize(formattedText);

                // set text box width to accommodate the largest size
                textBoxWidth = formattedTextSize.Width + 2;
                // Layout uses the rounded-up box size so boxes never extend past the computed
                // bounds.
                int boxWidth = (int)Math.Ceiling(textBoxWidth);
                int boxHeight = (int)Math.Ceiling(formattedTextSize.Height);

                if (order < m_numberOrders)
                {
                    // Converts the normalized anchor to pixels; for example 0.5 on a
                    // 201-pixel-wide bitmap gives x 100.
                    xPos = (int)(m_tagPositions[2 * order] * (widthTransformed - 1));
                    yPos = (int)(m_tagPositions[2 * order + 1] * (heightTransformed - 1));
                }
                else
                {
                    xPos = (int)(m_tagOffsetPosition[0] * (widthTransformed - 1));
                    yPos = (int)(m_tagOffsetPosition[1] * (heightTransformed - 1));
                }

                // An anchor at exactly (0,0), such as one from the default case of
                // ComputeTagPositions or an offset label never computed, is not drawn.
                if (xPos > 0 || yPos > 0)
                {
                    // The box goes to the upper left of the anchor; if that runs past the left or
                    // top edge it flips to the right of or below the anchor.
                    int xRectStart = xPos - (boxWidth + 2);
                    int yRectStart = yPos - boxHeight;
                    if (yRectStart < 0)
                        yRectStart = yPos + 1;
                    if (xRectStart < 0)
                        xRectStart = xPos + 1;

                    // A box that would still not fit horizontally is skipped rather than clipped.
                    if (xRectStart > 0 && (xRectStart + boxWidth) < (widthTransformed - 1))
                    {
                        // A box too close to the top is pushed down by half the shortfall; for
                        // example boxHeight 14 and yRectStart 5 give an adjustment of 10 and a new
                        // start of 10.
                        if (yRectStart - boxHeight <= 0)
                        {
                            int adjstRectStart = boxHeight - yRectStart + 1;
                            yRectStart = yRectStart + adjstRectStart / 2;
                        }

                        if ((yRectStart + boxHeight) < (heightTransformed - 1))
                        {
                            bool render = true;
                            // Compares this box only with the last box drawn, widened by 3 pixels;
                            // a box that overlaps it both horizontally and vertically is skipped,
                            // and earlier boxes are not checked.
                            if (xRectStart > (initXpos - deltawidth) && xRectStart < (initXpos + recentWidth + deltawidth) ||
                                ((xRectStart + boxWidth) > (initXpos - deltawidth) && (xRectStart + boxWidth) < (initXpos + recentWidth + deltawidth)))
                            {
                                if (yRectStart > (initYpos - deltaheight) && yRectStart < (initYpos + recentHeight + deltaheight) ||
                                        ((yRectStart + boxHeight) > (initYpos - deltaheight) && (yRectStart + boxHeight) < (initYpos + recentHeight + deltaheight)))
                                    render = false;
                            }

                            // Only a drawn box becomes the reference for the next overlap test.
                            if (render)
                            {
                                WriteableBitmapHelper.RenderTextBox(source, formattedText, xRectStart, yRectStart, textBoxWidth, Brushes.DarkCyan, null, 0.5d);
                                recentHeight = boxHeight;
                                recentWidth = boxWidth;
                                initXpos = xRectStart;
                                initYpos = yRectStart;
                            }
                        }
                    }
                }
            } // for (int order = 0; ...
            m_lastUpdateTime = DateTimeOffset.Now;
        }

        /// <summary>
        /// While Ctrl is held, finds the label nearest to the cursor point and, if it is close
        /// enough, adjusts the first order through UpdateOrder.
        /// </summary>
        private void HandleCursorMovement(IPlotData plotData, IAxisMapping axisMapping, int originalDataWidth, int originalDataHeight)
        {
            if (!KeyboardHelper.IsCtrlDown)
            {
                return;
            }

            // No labels from an earlier pass, or labels computed for a different order count, mean
            // there is nothing reliable to compare against.
            if (m_tagPositions == null)
            {
                return;
            }

            if (m_tagPositions.Length != 2 * m_numberOrders)
            {
                return;
            }

            // The point must lie inside the original data grid, since it is normalized against
            // that grid below.
            if (Point.X < 0 || Point.Y < 0)
            {
                return;
            }
            else
            {
                if (Point.X >= originalDataWidth || Point.Y >= originalDataHeight)
                {
                    return;
                }
                else
                {
                    double distance = 0.0f;
                    double minDist = 1e9;
                    int nearOrderIndex = 0;


                    // The point is normalized against the original data length, matching the
                    // bounds check above.
                    double mouseRelativeX = (double)Point.X / (double)(originalDataWidth - 1);
                    double mouseRelativeY = (double)Point.Y / (double)(originalDataHeight - 1);

                    for (int i = 0; i < m_numberOrders; i++)
                    {
                        double relX = mouseRelativeX - m_tagPositions[2 * i];
                        // Stored label y is flipped (0 at the top) while the point's y grows
                        // upward in data terms, so the label y is flipped back before comparing.
                        double relY = mouseRelativeY - (1 - m_tagPositions[2 * i + 1]);

                        // Squared distance in normalized units; for a point (0.5,0.5) and a stored
                        // label (0.52,0.45) the flipped label y is 0.55, giving 0.0004 + 0.0025 =
                        // 0.0029.
                        distance = Math.Pow(relX, 2) + Math.Pow(relY, 2);
                        if (distance < minDist)
                        {
                            minDist = distance;
                            nearOrderIndex = i;
                        }
                    }

                    // A squared distance below 0.01 means within 0.1 of the plot size; farther
                    // away the drag is ignored.
                    if (minDist < 0.01)
                    {
                        UpdateOrder(axisMapping, nearOrderIndex, mouseRelativeX, mouseRelativeY);
                    }
                }
            }
        }

        /// <summary>
        /// Computes the order under the mouse from the axis ranges and moves the first order so
        /// that the grabbed line follows it, smoothing the change.
        /// </summary>
        private void UpdateOrder(IAxisMapping axisMapping, int orderIndex, double mouseRelativeX, double mouseRelativeY)
        {
            double rpmLow = double.NaN;
            double rpmHigh = double.NaN;
            double orderLow = double.NaN;
            double orderHigh = double.NaN;
            double hzLow = double.NaN;
            double hzHigh = double.NaN;
            double orderValue = 0.0f;
            double orderStepValue = 0.0f;
            double hzValue = 0.0f;
            double rpmValue = 0.0f;
            float[] ranges = new float[1];
            float[] cornerValues = new float[4];
            int type = 0;
            if (axisMapping == null)
            {
                return;
            }

            // Reads the axis values at both ends of each axis: indices 0 and 1 are the vertical
            // bottom and top, 2 and 3 the horizontal left and right; an end whose mapping fails
            // stays 0.
            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[0] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[1] = ranges[0];
            }

            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[2] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[3] = ranges[0];
            }

            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);
            // The unit text picks one of four layouts: order against rpm, rpm against order, Hz
            // against rpm, or rpm against Hz; any other pair leaves the first order unchanged.
            if (unitTextH.ToLower().Contains("order") && unitTextV.ToLower().Contains("rpm"))
            {
                type = 1;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                orderLow = cornerValues[2];
                orderHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("order"))
            {
                type = 2;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                orderLow = cornerValues[0];
                orderHigh = cornerValues[1];
            }
            else if (unitTextH.ToLower().Contains("hz") && unitTextV.ToLower().Contains("rpm"))
            {
                type = 3;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                hzLow = cornerValues[2];
                hzHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("hz"))
            {
                type = 4;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                hzLow = cornerValues[0];
                hzHigh = cornerValues[1];
            }
            else
            {
                return;
            }

            orderValue = m_interactiveFirstOrder + m_orderStep * orderIndex;
            orderStepValue = 0.0;
            switch (type)
            {
                case 1:
                    // Order axes give the order directly by linear interpolation; for example
                    // range 0 to 10 and x 0.35 give 3.5.
                    orderStepValue = orderLow + mouseRelativeX * (orderHigh - orderLow);
                    break;
                case 2:
                    orderStepValue = orderLow + mouseRelativeY * (orderHigh - orderLow);
                    break;
                case 3:
                    hzValue = hzLow + mouseRelativeX * (hzHigh - hzLow);
                    rpmValue = rpmLow + mouseRelativeY * (rpmHigh - rpmLow);
                    // Hz axes derive the order as (Hz minus offset) divided by revolutions per
                    // second; for example 100 Hz at 3000 rpm with no offset gives 100 / 50 = 2.
                    orderStepValue = (hzValue - m_frequencyOffset) / (rpmValue / 60.0f);
                    break;
                case 4:
                    hzValue = hzLow + mouseRelativeY * (hzHigh - hzLow);
                    rpmValue = rpmLow + mouseRelativeX * (rpmHigh - rpmLow);
                    orderStepValue = (hzValue - m_frequencyOffset) / (rpmValue / 60.0f);
                    break;
                default:
                    orderStepValue = 1;
                    break;
            }

            // Subtracts the grabbed line's step offset to get the first order that would put that
            // line under the mouse.
            double orderTemp = orderStepValue - m_orderStep * orderIndex;

            double scaleParam = 0.7;
            m_interactiveFirstOrder = scaleParam * orderTemp + (1 - scaleParam) * m_interactiveFirstOrder;
        }

        /// <param name="tagPositons">double[tagCount] tagPositons[2 * b] = xPosition; tagPositon[2 * b + 1] = yPosition;</param>
        private void ComputeTagPositions(IPlotData plotData, IAxisMapping axisMapping, double[] tagPositons, double[] tagOffsetPosition)
        {
            double rpmLow = double.NaN;
            double rpmHigh = double.NaN;
            double orderLow = double.NaN;
            double orderHigh = double.NaN;
            double hzLow = double.NaN;
            double hzHigh = double.NaN;
            double orderValue = 0.0f;
            double rpmValue = 0.0f;
            double hzValue = 0.0f;
            float[] ranges = new float[1];
            float[] cornerValues = new float[4];
            int type = 0;
            double mainX = 0.0f;
            double mainY = 0.0f;

            // The offset anchor is reset first so it stays at (0,0), which the renderer skips,
            // unless the middle order sets it below.
            tagOffsetPosition[0] = 0.0f;
            tagOffsetPosition[1] = 0.0f;

            if (plotData == null)
            {
                return;
            }


            if (axisMapping == null)
            {
                return;
            }

            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[0] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[1] = ranges[0];
            }

            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[2] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[3] = ranges[0];
            }

            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);
            // Same corner reading and unit matching as UpdateOrder; an unknown pair leaves the tag
            // array unchanged.
            if (unitTextH.ToLower().Contains("order") && unitTextV.ToLower().Contains("rpm"))
            {
                type = 1;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                orderLow = cornerValues[2];
                orderHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("order"))
            {
                type = 2;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                orderLow = cornerValues[0];
                orderHigh = cornerValues[1];
            }
            else if (unitTextH.ToLower().Contains("hz") && unitTextV.ToLower().Contains("rpm"))
            {
                type = 3;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                hzLow = cornerValues[2];
                hzHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("hz"))
            {
                type = 4;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                hzLow = cornerValues[0];
                hzHigh = cornerValues[1];
            }
            else
            {

                return;
            }

            // The offset label is attached to the middle order line, for example index 2 when
            // there are 5 orders.
            int indexOffset = m_numberOrders / 2;
            for (int i = 0; i < m_numberOrders; i++)
            {
                orderValue = m_interactiveFirstOrder + m_orderStep * i;

                switch (type)
                {
                    case 1:
                        {
                            // With order on the horizontal axis the label sits at the order's x
                            // and at the top edge, because mainY 1 is stored as 0.
                            mainX = (orderValue - orderLow) / (orderHigh - orderLow);
                            mainY = 1.0f;
                        }
                        break;
                    case 2:
                        {
                            // With order on the vertical axis the label sits at the right edge at
                            // the order's height.
                            mainY = (orderValue - orderLow) / (orderHigh - orderLow);
                            mainX = 1.0f;
                        }
                        break;
                    case 3:
                    case 4:
                        {
                            // On Hz axes the label starts at the highest rpm; if the order line
                            // leaves the Hz range there, it is moved to where the line meets the
                            // Hz limit.
                            rpmValue = rpmHigh;
                            hzValue = m_frequencyOffset + orderValue * (rpmValue / 60.0f);

                            if (hzValue > hzHigh)
                            {
                                hzValue = hzHigh;
                                // Solves Hz = offset + order * rpm / 60 for rpm; for example order
                                // 2, rpmHigh 6000 and hzHigh 150 with no offset give Hz 200,
                                // clamped to 150 at rpm 4500.
                                rpmValue = (double)60 / orderValue * (hzValue - m_frequencyOffset);
                            }
                            else if (hzValue < hzLow)
                            {
                                hzValue = hzLow;
                                rpmValue = (double)60 / orderValue * (hzValue - m_frequencyOffset);
                            }

                            if (type == 3)
                            {
                                mainY = (rpmValue - rpmLow) / (rpmHigh - rpmLow);
                                mainX = (hzValue - hzLow) / (hzHigh - hzLow);
                            }
                            else
                            {
                                mainX = (rpmValue - rpmLow) / (rpmHigh - rpmLow);
                                mainY = (hzValue - hzLow) / (hzHigh - hzLow);
                            }

                            if (i == indexOffset)
                            {
                                // record information for textOffset;
                                double textOffsetMainX = 0.0f;
                                double textOffsetMainY = 0.0f;

                                // The offset label uses the low-rpm end of the middle line, with
                                // the same Hz clamping, so it sits away from the order labels at
                                // the high-rpm end.
                                rpmValue = rpmLow;
                                hzValue = m_frequencyOffset + orderValue * (rpmValue / 60.0f);
                                if (hzValue > hzHigh)
                                {
                                    hzValue = hzHigh;
                                    rpmValue = (double)60 / orderValue * (hzValue - m_frequencyOffset);
                                }
                                else if (hzValue < hzLow)
                                {
                                    hzValue = hzLow;
                                    rpmValue = (double)60 / orderValue * (hzValue - m_frequencyOffset);
                                }
                                if (type == 3)
                                {
                                    textOffsetMainY = (rpmValue - rpmLow) / (rpmHigh - rpmLow);
                                    textOffsetMainX = (hzValue - hzLow) / (hzHigh - hzLow);
                                }
                                else
                                {
                                    textOffsetMainX = (rpmValue - rpmLow) / (rpmHigh - rpmLow);
                                    textOffsetMainY = (hzValue - hzLow) / (hzHigh - hzLow);
                                }
                                tagOffsetPosition[0] = textOffsetMainX;
                                tagOffsetPosition[1] = 1.0 - (textOffsetMainY);
                            }
                        }
                        break;
                    default:
                        {
                            // Unreachable after the unit checks above; it would give an anchor
                            // that the renderer treats as (0,1).
                            mainX = 0.0f;
                            mainY = 0.0f;
                        }
                        break;
                }

                tagPositons[2 * i] = mainX;
                tagPositons[2 * i + 1] = 1.0 - mainY;
            }
        }

        /// <summary>
        /// Picks the drawing routine from the unit text of the axes: orthogonal lines when either
        /// axis is in orders, slanted lines when the axes are rpm and Hz, nothing otherwise.
        /// </summary>
        private void DrawOrderCursor(WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping, VerticalAxisDir verticalAxisDir, uint cursorColor, out string unit)
        {
            unit = string.Empty;
            string cursorUnitH = string.Empty;
            string cursorUnitV = string.Empty;

            if (plotData == null)
            {
                return;
            }

            if (axisMapping == null)
            {
                return;
            }

            IPlotData originalData = plotData.Original;

            // The cursor point is normalized against the original data size; a unit text is read
            // only when the inverse mapping of that normalized coordinate succeeds, otherwise it
            // stays empty and no lines are drawn.
            int widthTransformedData = originalData.HorizontalLength;
            int heightTransformedData = originalData.VerticalLength;
            float[] revRange3 = new float[1] { (float)Point.X / (float)(widthTransformedData - 1) };

            if (axisMapping.InverseNormalizedValues(revRange3, AxisOrientation.Horizontal, null, false))
            {
                cursorUnitH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            }

            float[] revRange = new float[1] { (float)Point.Y / (float)(heightTransformedData - 1) };

            if (axisMapping.InverseNormalizedValues(revRange, AxisOrientation.Vertical, null, false))
            {
                cursorUnitV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);
            }

            if (cursorUnitH.ToLower().Contains("order") || cursorUnitV.ToLower().Contains("order"))
            {
                DrawOrthogonalOrderCursor(source, plotData, axisMapping, verticalAxisDir, cursorColor);
                return;
            }

            if (cursorUnitH.ToLower().Contains("rpm") && cursorUnitV.ToLower().Contains("hz") || cursorUnitV.ToLower().Contains("rpm") && cursorUnitH.ToLower().Contains("hz"))
            {
                DrawSkewOrderCursor(source, plotData, axisMapping, verticalAxisDir, cursorColor);
                return;
            }
        }

        /// <summary>
        /// Draws each order as a straight line across the rpm axis, because on an order axis an
        /// order has a fixed position regardless of rpm.
        /// </summary>
        private void DrawOrthogonalOrderCursor(WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping, VerticalAxisDir verticalAxisDir, uint cursorColor)
        {
            double rpmLow = double.NaN;
            double rpmHigh = double.NaN;
            double orderLow = double.NaN;
            double orderHigh = double.NaN;
            double rpmValue = 0.0f;
            double orderValue = 0.0f;

            float[] ranges = new float[1];
            float[] cornerValues = new float[4];

            bool isOrderHorizontal = true;
            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[0] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[1] = ranges[0];
            }

            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[2] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[3] = ranges[0];
            }

            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);
            if (unitTextH.ToLower().Contains("order") && unitTextV.ToLower().Contains("rpm"))
            {
                isOrderHorizontal = true;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                orderLow = cornerValues[2];
                orderHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("order"))
            {
                isOrderHorizontal = false;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                orderLow = cornerValues[0];
                orderHigh = cornerValues[1];
            }
            else
            {
                return;
            }

            // Equal or NaN bounds would make the normalization divide by zero, so nothing is drawn
            // then.
            if (!double.IsNaN(rpmLow) && !double.IsNaN(rpmHigh) && rpmHigh != rpmLow &&
                !double.IsNaN(orderLow) && !double.IsNaN(orderHigh) && orderHigh != orderLow)
            {
                int widthTransformed = source.PixelWidth;
                int heightTransformed = source.PixelHeight;
                int widthTransformedData = plotData.HorizontalLength;
                int heightTransformedData = plotData.VerticalLength;
                int stride = source.BackBufferStride;
                IntPtr ptr = source.BackBuffer;

                int prevX = -1;
                int prevY = -1;
                int currX = -1;
                int currY = -1;
                double prevMainX = -1.0f;
                double prevMainY = -1.0f;
                double currMainY;

                if (isOrderHorizontal)
                {
                    // Steps through every pixel row; the rpm value computed per row does not
                    // change the line's position on this layout.
                    double rpmStep = (double)(rpmHigh - rpmLow) / (heightTransformed - 1);
                    for (int i = 0; i < m_numberOrders; i++)
                    {
                        prevMainX = -1.0f;
                        prevMainY = -1.0f;
                        prevX = -1;
                        prevY = -1;
                        currX = -1;
                        currY = -1;
                        orderValue = m_interactiveFirstOrder + i * m_orderStep;
                        for (int j = 0; j < heightTransformed; j++)
                        {
                            rpmValue = rpmLow + rpmStep * j;

                            // The normalized order position, which is the same on every row; only
                            // values strictly inside (0,1) are drawn.
                            currMainY = (orderValue - orderLow) / (orderHigh - orderLow);

                            // The x of each new point comes from the fraction kept from the
                            // previous row, so both the fraction and the previous point must be
                            // valid; the -1 starting values keep the first rows from drawing.
                            if (prevMainX > 0.0f && prevMainX < 1.0f && currMainY > 0.0f && currMainY < 1.0f)
                            {
                                // Row j counts from the bottom, so it is flipped to a bitmap row
                                // counted from the top.
                                currY = heightTransformed - 1 - j;
                                currX = (int)(prevMainX * widthTransformed);
                                if (prevX >= 0 && currX >= 0 && prevX < widthTransformed && currX < widthTransformed)
                                {
                                    Unsafe.LineTo(ptr, stride, prevX, prevY, currX, currY, cursorColor);
                                }
                            }

                            prevMainX = currMainY;
                            prevY = currY;
                            prevX = currX;
                        }
                    }
                    return;
                }
                else
                {
                    // Order on the vertical axis: steps through every pixel column and draws a
                    // horizontal line at the order's height.
                    double rpmStep = (double)(rpmHigh - rpmLow) / (widthTransformed - 1);
                    for (int i = 0; i < m_numberOrders; i++)
                    {
                        prevMainX = -1.0f;
                        prevMainY = -1.0f;
                        prevX = -1;
                        prevY = -1;
                        currX = -1;
                        currY = -1;
                        orderValue = m_interactiveFirstOrder + i * m_orderStep;
                        for (int j = 0; j < widthTransformed; j++)
                        {
                            rpmValue = rpmLow + rpmStep * j;

                            currMainY = (orderValue - orderLow) / (orderHigh - orderLow);

                            if (prevMainX > 0.0f && prevMainX < 1.0f && currMainY > 0.0f && currMainY < 1.0f)
                            {
                                currX = j;
                                currY = (int)(prevMainX * heightTransformed);
                                if (prevY >= 0 && currY >= 0 && prevY < heightTransformed && currY < heightTransformed)
                                {
                                    // y was computed upward from the bottom, so both ends are
                                    // flipped to bitmap rows here.
                                    Unsafe.LineTo(ptr, stride, prevX, heightTransformed - 1 - prevY, currX, heightTransformed - 1 - currY, cursorColor);
                                }
                            }

                            prevMainX = currMainY;
                            prevY = currY;
                            prevX = currX;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws each order as a slanted line on Hz against rpm axes, computing the frequency of
        /// the order at each rpm step.
        /// </summary>
        private void DrawSkewOrderCursor(WriteableBitmap source, IPlotData plotData, IAxisMapping axisMapping, VerticalAxisDir verticalAxisDir, uint cursorColor)
        {
            double rpmLow = double.NaN;
            double rpmHigh = double.NaN;
            double hzLow = double.NaN;
            double hzHigh = double.NaN;
            double rpmValue = 0.0f;
            double orderValue = 0.0f;
            double hzValue = 0.0f;

            float[] ranges = new float[1];
            float[] cornerValues = new float[4];

            bool isOrderHorizontal = true;
            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[0] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Vertical, null, false))
            {
                cornerValues[1] = ranges[0];
            }

            ranges[0] = 0.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[2] = ranges[0];
            }

            ranges[0] = 1.0f;
            if (axisMapping.InverseNormalizedValues(ranges, AxisOrientation.Horizontal, null, false))
            {
                cornerValues[3] = ranges[0];
            }

            string unitTextH = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);
            string unitTextV = axisMapping.GetUnitText(AxisOrientation.Vertical, false);
            if (unitTextH.ToLower().Contains("hz") && unitTextV.ToLower().Contains("rpm"))
            {
                isOrderHorizontal = true;
                rpmLow = cornerValues[0];
                rpmHigh = cornerValues[1];
                hzLow = cornerValues[2];
                hzHigh = cornerValues[3];
            }
            else if (unitTextH.ToLower().Contains("rpm") && unitTextV.ToLower().Contains("hz"))
            {
                isOrderHorizontal = false;
                rpmLow = cornerValues[2];
                rpmHigh = cornerValues[3];
                hzLow = cornerValues[0];
                hzHigh = cornerValues[1];
            }
            else
            {
                return;
            }

            // Equal or NaN bounds would make the normalization divide by zero, so nothing is drawn
            // then.
            if (!double.IsNaN(rpmLow) && !double.IsNaN(rpmHigh) && rpmHigh != rpmLow &&
                !double.IsNaN(hzLow) && !double.IsNaN(hzHigh) && hzHigh != hzLow)
            {
                int widthTransformed = source.PixelWidth;
                int heightTransformed = source.PixelHeight;
                int widthTransformedData = plotData.HorizontalLength;
                int heightTransformedData = plotData.VerticalLength;
                int stride = source.BackBufferStride;
                IntPtr ptr = source.BackBuffer;

                int prevX = -1;
                int prevY = -1;
                int currX = -1;
                int currY = -1;
                double prevMainX = -1.0f;
                double prevMainY = -1.0f;
                double currMainY;

                if (isOrderHorizontal)
                {
                    double rpmStep = (double)(rpmHigh - rpmLow) / (heightTransformed - 1);

                    for (int i = 0; i < m_numberOrders; i++)
                    {
                        prevMainX = -1.0f;
                        prevMainY = -1.0f;
                        prevX = -1;
                        prevY = -1;
                        currX = -1;
                        currY = -1;
                        orderValue = m_interactiveFirstOrder + i * m_orderStep;
                        for (int j = 0; j < heightTransformed; j++)
                        {
                            rpmValue = rpmLow + rpmStep * j;
                            // Frequency of this order at this rpm; for example order 2 at 3000 rpm
                            // with a 10 Hz offset gives 10 + 100 = 110 Hz.
                            hzValue = m_frequencyOffset + orderValue * rpmValue / 60;

                            // Normalized Hz position; with a 0 to 200 Hz axis, 110 Hz gives 0.55,
                            // so x is 0.55 times the bitmap width.
                            currMainY = (hzValue - hzLow) / (hzHigh - hzLow);

                            // Segments are drawn only between points whose Hz fractions are
                            // strictly inside (0,1), so the line stops where it leaves the plot; x
                            // lags one row, as in the orthogonal case.
                            if (prevMainX > 0.0f && prevMainX < 1.0f && currMainY > 0.0f && currMainY < 1.0f)
                            {
                                currY = heightTransformed - 1 - j;
                                currX = (int)(prevMainX * widthTransformed);
                                if (prevX >= 0 && currX >= 0 && prevX < widthTransformed && currX < widthTransformed)
                                {
                                    Unsafe.LineTo(ptr, stride, prevX, prevY, currX, currY, cursorColor);
                                }
                            }

                            prevMainX = currMainY;
                            prevY = currY;
                            prevX = currX;
                        }
                    }

                    return;
                }
                else
                {
                    // rpm on the horizontal axis: columns give rpm and the Hz fraction sets the
                    // row, flipped when drawing.
                    double rpmStep = (double)(rpmHigh - rpmLow) / (widthTransformed - 1);
                    for (int i = 0; i < m_numberOrders; i++)
                    {
                        prevMainX = -1.0f;
                        prevMainY = -1.0f;
                        prevX = -1;
                        prevY = -1;
                        currX = -1;
                        currY = -1;
                        orderValue = m_interactiveFirstOrder + i * m_orderStep;
                        for (int j = 0; j < widthTransformed; j++)
                        {
                            rpmValue = rpmLow + rpmStep * j;
                            hzValue = m_frequencyOffset + orderValue * rpmValue / 60;

                            currMainY = (hzValue - hzLow) / (hzHigh - hzLow);

                            if (prevMainX > 0.0f && prevMainX < 1.0f && currMainY > 0.0f && currMainY < 1.0f)
                            {
                                currX = j;
                                currY = (int)(prevMainX * heightTransformed);
                                if (prevY >= 0 && currY >= 0 && prevY < heightTransformed && currY < heightTransformed)
                                {
                                    Unsafe.LineTo(ptr, stride, prevX, heightTransformed - 1 - prevY, currX, heightTransformed - 1 - currY, cursorColor);
                                }
                            }

                            prevMainX = currMainY;
                            prevY = currY;
                            prevX = currX;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Arrow-key moves are not supported; returning false reports that the cursor did not move.
        /// </summary>
        protected override bool OnMove(CursorMoveDirection direction, int step, IPlotData plotData, PixelSize pixelSize, ICursorContainer owner, bool notifyChange)
        {
            return false;
        }

        /// <summary>
        /// Writes start, step, count and offset into the "Order" readout group, creating the group
        /// and its items on first use and keying them by the fixed Guids below.
        /// </summary>
        protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IPlotData> extra, bool dataChanged)
        {
            if (readoutData == null)
            {
                return;
            }

            IReadoutGroup group = readoutData.Groups?[ReadoutGroups.OrderCursor];

            if (group == null)
            {
                group = readoutData.Groups?.Create(ReadoutGroups.OrderCursor, "Order", 0);
            }

            // The group's visibility follows the cursor, and a hidden cursor fills in no values.
            group.IsVisible = IsVisible;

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

            IReadoutGroupItem name = group.Items[KeyName];
            IReadoutGroupItem start = group.Items[KeyStart];
            IReadoutGroupItem step = group.Items[KeyStep];
            IReadoutGroupItem count = group.Items[KeyCount];
            IReadoutGroupItem offset = group.Items[KeyOffset];

            if (name == null)
            {
                name = group.Items.Create(KeyName, string.Empty);
            }

            // The offset item is created only while the offset is positive.
            if (offset == null && m_frequencyOffset > 0.0f)
            {
                offset = group.Items.Create(KeyOffset, "Offset");
            }

            if (count == null)
            {
                count = group.Items.Create(KeyCount, "Count");
            }

            if (step == null)
            {
                step = group.Items.Create(KeyStep, "Step");
            }

            if (start == null)
            {
                start = group.Items.Create(KeyStart, "Start");
            }

            // The name item is always blank.
            name.Value = string.Empty;

            if (extra.AxisMapping == null)
            {
                return;
            }

            IPlotData originalPlotData = extra.Data.Original;

            if (originalPlotData == null)
            {
                return;
            }

            int widthTransformedData = extra.Data.HorizontalLength;
            int heightTransformedData = extra.Data.VerticalLength;
            int width = originalPlotData.HorizontalLength;
            int height = originalPlotData.VerticalLength;

            string text = string.Empty;

            // Shows the dragged first order, not the configured one; for example 1.35 reads "1.350
            // Order".
            text = string.Format("{0:f3} Order", m_interactiveFirstOrder);
            start.Value = text;
            text = string.Format("{0:f3} Order", m_orderStep);
            step.Value = text;
            text = string.Format("{0}", m_numberOrders);
            count.Value = text;

            if (m_frequencyOffset > 0.0f)
            {
                text = string.Format("{0:f1} Hz", m_frequencyOffset);
                offset.Value = text;
            }
        }

        /// <summary>
        /// Pixel position of the cursor in data-grid coordinates; changed only through SetPointEx.
        /// </summary>
        public PixelPoint Point
        {
            get { return point; }
        }

        /// <summary>
        /// Method SetPoint
        /// </summary>
        /// <param name="point"></param>
        /// <param name="owner"></param>
        /// <param name="notifyChange"></param>
        /// <returns></returns>
        public bool SetPoint(PixelPoint point, ICursorContainer owner, bool notifyChange)
        {
            // Direct sets report a non-synchronizing change to the container.
            return SetPointEx(point, owner, notifyChange, false);
        }

        /// <summary>
        /// The index is the horizontal point coordinate.
        /// </summary>
        public int Index
        {
            get
            {
                return Point.X;
            }
        }

        /// <summary>
        /// Changes only x, keeping the current y.
        /// </summary>
        public bool SetIndex(int index, ICursorContainer owner, bool notifyChange)
        {
            return SetPoint(new PixelPoint(index, Point.Y), owner, notifyChange);
        }

        
        /// <summary>
        /// Stores the new point and notifies an owner that implements ICursorContainerInternal;
        /// returns false and notifies nobody when the point is unchanged.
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
        /// Undefined until the first set or synchronization.
        /// </summary>
        private PixelPoint point = PixelPoint.Undefined;

        /// <summary>
        /// Fixed keys that let OnFormatReadout find and reuse its readout items on later calls
        /// instead of creating new ones.
        /// </summary>
        private static Guid KeyStart = Guid.Parse("{E00D673D-3AE1-4C3E-9567-C9ED2E52FC08}");
        private static Guid KeyStep = Guid.Parse("{5C39BC47-345B-45F2-937A-529520C43B6A}");
        private static Guid KeyCount = Guid.Parse("{8C658918-839E-47C1-AFCD-73AA33D9EDA4}");
        private static Guid KeyOffset = Guid.Parse("{D6B3C5A4-DDAA-40A8-9498-2887B71069B4}");
        private static Guid KeyName = Guid.Parse("{3EDDE802-0DA7-4617-BF4B-3DB0537F2DB5}");
    }
}
