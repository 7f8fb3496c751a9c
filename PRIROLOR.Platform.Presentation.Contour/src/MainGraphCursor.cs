/*
 * Draws the main graph's cursor at one sample index into a bitmap's back buffer, fills the readout
 * panel for that sample, and moves the index when another cursor is synchronized to this one.
 * Rendering and readout both read the sample at Index from the first graph of their collection and
 * map it through the axis mapping, so both follow the same position. Readout rows are found again
 * by GUID keys on every pass: fixed keys for the X, order, frequency, name, warning, info and
 * min/max rows, and per-slot keys for Y rows from the static indexedYKeys map, which all instances
 * share. OnFormatReadout relies on an order of calls: it untouches every slot key, recreates and
 * touches the Y rows still present, then removes whatever stayed untouched. The static
 * GetCachedIndex and SetCachedIndex keep a cursor position inside a CompositeGraphData's internal
 * property map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// A cursor that holds a single sample index on the main graph; the base gets that index, the
    /// name "Main" and the visibility flag.
    /// </summary>
    internal class MainGraphCursor : SingleIndexCursor, IMainGraphCursor
    {
        /// <summary>
        /// Offset in Hz added to the frequency that OrderFrequencyFromRPM derives from order and
        /// RPM; this class only reads it, so it keeps its default of zero here.
        /// </summary>
        private double m_frequencyOffset;

        /// <summary>
        /// Shared by every instance: maps a Y slot position to a random GUID, so slot n keeps the
        /// same readout key on every format pass within the process. All values ever issued are
        /// untouched before the Y rows are rebuilt.
        /// </summary>
        private static Dictionary<int, Guid> indexedYKeys = new Dictionary<int, Guid>();
        /// <summary>
        /// Fixed keys for rows that are recreated on each format pass; reusing the same key makes
        /// Create return or refresh the same row instead of adding a duplicate.
        /// </summary>
        private static Guid KeyX = Guid.Parse("{2486704F-5D12-4C06-8DB1-9C1F410A2C76}");
        private static Guid KeyYmin    = Guid.Parse("{28C799DA-5EA9-45CF-9679-5D5F07A3DF8A}");
        private static Guid KeyYmax    = Guid.Parse("{1DFA7EB3-97F3-403B-B077-4FB5EE409196}");
        private static Guid KeyName    = Guid.Parse("{815CE965-D206-47EA-83DB-E7A38225CBF5}");
        private static Guid KeyWarn    = Guid.Parse("{DE9179B6-B9ED-431A-8FF8-7B854BC15316}");
        private static Guid KeyInfo    = Guid.Parse("{9BDA57B0-86EF-4A48-B527-678AFA33ED46}");

        /// <summary>
        /// Keys for the two rows that appear only when the horizontal unit is RPM and the graph
        /// carries a positive order.
        /// </summary>
        private static Guid KeyOrderValue = Guid.Parse("{554C6535-AF89-4019-AF88-EFC263ACDC5D}");
        private static Guid KeyOrderFrequency = Guid.Parse("{F975465A-1774-4C01-BB21-161C25FD0B94}");




        // -----------------------------------------------------------------------
        // Constructors
        // -----------------------------------------------------------------------

        public MainGraphCursor(bool isVisible, int index)
            : base(index, "Main", isVisible, false)
        {
        }

        /// <summary>
        /// An index of -1 means no sample yet; OnFormatReadout moves such a cursor to the middle
        /// sample the next time data changes.
        /// </summary>
        public MainGraphCursor(bool isVisible)
            : this(isVisible, -1)
        {
        }

        /// <summary>
        /// Hidden cursor with no sample selected.
        /// </summary>
        public MainGraphCursor()
            : this(false)
        {
        }

        /// <summary>
        /// Reads the stored MainCursorPos entry from a composite graph. Returns false for any other
        /// data type or when no entry exists; a stored negative value is copied out but still
        /// reported as false.
        /// </summary>
        internal static bool GetCachedIndex(object data, out int index)
        {
            // Set before the first return so the out value is -1 on every failing path.
            index = -1;

            var composite = data as CompositeGraphData;
            if (composite == null)
                return false;


            int cached;
            if (!composite.InternalPropertyMap.GetValue(PropertyMap.MainCursorPos, out cached))
                return false;

            index = cached;
            return index >= 0;
        }

        /// <summary>
        /// Writes to the same MainCursorPos entry GetCachedIndex reads. Any int is stored, negative
        /// values included; only data that is not a CompositeGraphData returns false.
        /// </summary>
        internal static bool SetCachedIndex(object data, int index)
        {
            var composite = data as CompositeGraphData;
            if (composite == null)
                return false;

            composite.InternalPropertyMap.SetValue(PropertyMap.MainCursorPos, index);
            return true;
        }


        /// <summary>
        /// The clone carries visibility and index only; HorizontalLineVisible starts again at its
        /// default of true in the new instance.
        /// </summary>
        protected override ICursor OnClone()
        {
            return new MainGraphCursor(IsVisible, Index);
        }



        // -----------------------------------------------------------------------
        // Rendering
        // -----------------------------------------------------------------------



        private bool horizontalLineVisible = true;
        /// <summary>
        /// When false, OnRender draws only the vertical line at the cursor, without the horizontal
        /// line through the value.
        /// </summary>
        public bool HorizontalLineVisible
        {
            get { return horizontalLineVisible; }
            set { horizontalLineVisible = value; }
        }


        /// <summary>
        /// Called when a cursor should be rendered
        /// </summary>
        /// <param name="source">bitmap to render into</param>
        /// <param name="axisMapping">axis mapping of main graph</param>
        protected override void OnRender(System.Windows.Media.Imaging.WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
        {
            // Each of these guards ends the render silently: no collection, hidden cursor, no
            // first graph, or an empty one.
            if (graphDataCollection == null)
                return;

            if (!IsVisible)
                return;

            // Only the first graph of the collection places the cursor; any further graphs have no
            // effect on the drawing.
            var graphData = graphDataCollection.FirstOrDefault();
            if (graphData == null)
                return;

            if (graphData.Length <= 0)
                return;


            // The Unsafe helpers write pixels straight into the back buffer, using the stride
            // (bytes per row) to step between rows.
            int stride = source.BackBufferStride;
            IntPtr buffer = source.BackBuffer;
            int width = source.PixelWidth;
            int height = source.PixelHeight;

            // With no colors given, the line is drawn with pixel value 0.
            uint color = 0;
            if (colors != null && colors.Length > 0)
                color = colors[0];

            // x axis pos

            if (graphData.Axis == null)
                return;

            IDataAxis axis = null;

            // use own axis
            if (axis == null)
                axis = graphData.Axis;

            // The cursor sits at the center value of its sample on the graph's own axis.
            float xValue = axis.GetCenterValue(Index);

            // verify x value
            float[] params_array = new float[] { xValue };
            // NormalizeValues turns the axis value into a 0..1 fraction of the horizontal range in
            // place; when it reports failure nothing is drawn.
            if (axisMapping == null)
                return;
            if (!axisMapping.NormalizeValues(params_array, AxisOrientation.Horizontal, null, false, false))
                return;
            xValue = params_array[0];

            // Example: width 800 and a normalized 0.5 give (int)(0.5 * 799) = 399. The cast
            // truncates toward zero, so a value just below 0, such as -0.001, still lands on pixel
            // 0.
            int xPixel = (int)(xValue * (width - 1)); // exclusive

            // Values that map past the right edge, or well left of it, are not drawn.
            if (xPixel < 0 || xPixel > width - 1)
                return;

            float yValue = float.NaN;

            // An Index outside the data leaves yValue as NaN, so nothing is drawn for that
            // position.
            if ((Index >= 0) && (Index <= (graphData.Length - 1)))
                yValue = graphData[Index];

            if (float.IsNaN(yValue))
                return;

            // normalize
            string levelUnit;
            // The graph's level unit is passed on so the level mapping can take it into account.
            graphData.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out levelUnit);


            params_array = new float[] { yValue };

            // normalize
            if (axisMapping.NormalizeValues(params_array, AxisOrientation.Level, levelUnit, secondary, false))
            {
                yValue = params_array[0];

                // Pixel rows grow downward, so the distance from the top is 1 minus the normalized
                // level. Example: level 0.75 and height 401 give top 0.25 and yPixel (int)(0.25 *
                // 400) = 100.
                double top = Normalize.Validate(1f - yValue);

                int yPixel = (int)(top * (height - 1)); // exclusive

                // A negative row ends the render with no line at all, unlike the
                // failed-normalization branch.
                if (yPixel < 0)
                    return;

                // Solid from the value down to the bottom edge, dotted from the top edge down to
                // the value.
                Unsafe.VerticalLine(buffer, stride, yPixel, height - 1, xPixel, color);
                Unsafe.VerticalDottedLine(buffer, stride, 0, yPixel, xPixel, color);
                                
                if (HorizontalLineVisible)
                    Unsafe.HorizontalLine(buffer, stride, 0, width - 1, yPixel, color);
            }
            else
            {
                // if a fail to render, still draw a full vertical line
                Unsafe.VerticalLine(buffer, stride, 0, height - 1, xPixel, color);
            }
            
        }

        /// <summary>
        /// This cursor reports no hit at any point.
        /// </summary>
        protected override CursorHit OnHitTest(PixelPoint point, System.Windows.Media.Imaging.WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
        {
            return CursorHit.None;
        }

        /// <summary>
        /// Returns the key for a Y slot, creating and storing a new random GUID the first time a
        /// slot is asked for. Keys stay stable for the life of the process but are not the same
        /// between runs.
        /// </summary>
        private static Guid IndexKeyY(int index)
        {
            Guid result;
            if (indexedYKeys.TryGetValue(index, out result))
                return result;

            result = Guid.NewGuid();
            indexedYKeys.Add(index, result);
            return result;
        }

        /// <summary>
        /// Returns the style color of a graph, picked by its position in the unsorted collection,
        /// and sets isBold from that style. A null result means the row keeps its default color.
        /// </summary>
        private static Color? ColorOfData(IGraphData graphData, IGraphDataCollection unsortedData,
            IGraphStyleCollection styles, bool allowMulti, out bool isBold)
        {
            isBold = false;
            if (graphData == null || unsortedData == null || styles == null)
                return null;

            // With a single graph, or when multi display is off, every row keeps the default color
            // and none is bold.
            if (unsortedData.Count <= 1 || !allowMulti)
            {
                isBold = false;
                return null;    // use default color
            }

            // The style is looked up by the graph's position in the unsorted order, not its
            // position in the sorted order. Example: the third unsorted graph uses
            // styles.GetAt(2).
            int index = unsortedData.ToList().IndexOf(graphData);
            if (-1 == index)
                return null;

            var style = styles.GetAt(index);
            if (style == null)
                return null;

            isBold = style.IsBold;
            return style.Color;
        }

        /// <summary>
        /// Builds the Y row label; slots are zero-based but shown one-based. Examples: unit type
        /// "dB" with multi and index 1 gives "Y2(dB)"; no unit and no multi gives just "Y".
        /// </summary>
        private static string BuildPrefixY(IGraphData data, int index, bool multi)
        {
            var unit = data?.PropertyMap.GetValueOrNull<string>(PropertyMap.LevelUnitType);
            if (!string.IsNullOrEmpty(unit))
            {
                if (!multi)
                    return string.Format("Y({0})", unit);
                else
                    return string.Format("Y{0}({1})", index + 1, unit);
            }

            if (!multi)
                return "Y";
            else
                return string.Format("Y{0}", index + 1);
        }

        /// <summary>
        /// This cursor never shows an adorner.
        /// </summary>
        protected override bool GetIsAdornerVisible()
        {
            return false;
        }
        
        /// <summary>
        /// Derives order and frequency only when the horizontal unit text contains "rpm" in any
        /// letter case and the graph's metadata holds a positive order value. Frequency is offset +
        /// order * rpm / 60; example: order 2 at 3000 rpm gives 2 * 3000 / 60 = 100 Hz plus the
        /// offset. Returns false with both outputs NaN otherwise.
        /// </summary>
        private static bool OrderFrequencyFromRPM(IGraphData graphData, IAxisMapping axisMapping, int index, double frequencyOffset,
            out float orderValue, out float frequencyValue)
        {
            orderValue = float.NaN;
            frequencyValue = float.NaN;
            if (graphData?.PropertyMap == null || graphData?.Axis == null || axisMapping == null || index < 0)
                return false;
            var xUnitText = axisMapping.GetUnitText(AxisOrientation.Horizontal, secondary: false);
            if (string.IsNullOrEmpty(xUnitText))
                return false;
            if (!xUnitText.ToLower().Contains("rpm") )
                return false; 
            
            if (!graphData.PropertyMap.GetValue<double>(GraphMetaDataAttribute.GraphMetaDataDoubleOrderValueForRPMAxis.ToString(), out double order))
                return false;
            if (order <= 0)
                return false;
            // The RPM is the center value of the cursor's sample on the graph's own axis.
            var xvalueRPM = graphData.Axis.GetCenterValue(index);
            double freq = frequencyOffset + (order * xvalueRPM / 60);
            orderValue = (float)order;
            frequencyValue = (float)freq;
            return true;
        }

        /// <summary>
        /// Rebuilds the main readout group for the current index: X, optional order and frequency,
        /// one Y row per graph (or Y min and Y max for min/max pair data), secondary Y rows, and
        /// difference tooltips against the first sorted graph when several graphs are compared.
        /// </summary>
        protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
        {
            if (readoutData == null)
                return;

            // main group
            var group = readoutData.Groups?[ReadoutGroups.MainCursor];
            if (group == null)
                group = readoutData.Groups?.Create(ReadoutGroups.MainCursor, "Main");
            group.IsVisible = IsVisible;

            if (extra == null)
                return;

            var unsortedData = extra.UnsortedData;
            var anyData = unsortedData?.FirstOrDefault();
            if (anyData == null)
                return;

            // For complex data the method stops here, after only the group visibility has been
            // set.
            if (anyData.Alignment == DataAlignment.Complex)
                return; // complex data does not support main cursor

            // The first graph of the sorted collection supplies the name, warning and info rows
            // and is preferred for the X axis.
            var data = extra.Data.FirstOrDefault();

            // 'Data' is the currently sorted graph, and it could be sorted by its maximum peak
            // to be 'auto bold' and force it to be visually on top.
            // To be able to compare between multiple graph data, we need to remove this auto bold 
            // from the first sorted data.

            var styles = extra.UserObject as IGraphStyleCollection;
            // If styles exist but none is bold, data becomes null: the name, warning and info rows
            // then get null values and X falls back to the first unsorted graph's axis.
            if (styles != null)
            {
                var bold = styles.FirstOrDefault(x => x.IsBold);
                if (bold == null) // abort all bold rendering in case of no color bold
                    data = null;
            }



            // After a data change an index outside the data is recentred. Example: with 1001
            // samples an index of -1 becomes 1001 / 2 = 500.
            if (dataChanged)
            {
                if (Index < 0 || Index > (anyData.Length - 1))
                    SetIndex(anyData.Length / 2);
            }

            // cache until removed at end
            var hasMinMaxPair = anyData.Alignment == DataAlignment.MinMaxPair;
            // Multi mode needs more than one unsorted graph and the extended view; otherwise only
            // one Y row is shown.
            var unsortedDataCount = extra.UnsortedData != null ? extra.UnsortedData.Count : 0;            
            var allCanBeMulti = unsortedDataCount > 1 && extra.IsExtendedView;

            // X
            int order = 1;
            int infoOrder = 1;
            // order sets each row's position in the group; X is always first. In multi mode X
            // starts transparent and is recolored at the end to the highlighted graph's color.
            var itemX = group.Items.Create(KeyX, "X", order++);
            itemX.Color = allCanBeMulti
                ? Colors.Transparent
                : (Color?)null;

            // frequency info
            float oderValue;
            float oderFrequency;
            // When the horizontal axis is RPM, Order and Freq rows take positions 2 and 3 and the
            // Y rows follow them.
            if (OrderFrequencyFromRPM(anyData, extra?.AxisMapping, Index, m_frequencyOffset, out oderValue, out oderFrequency))
            {
                var itemOrderValue = group.Items.Create(KeyOrderValue, "Order", order++);
                itemOrderValue.Value = FloatingPointString.Format(oderValue, 2);
                itemOrderValue.Color = allCanBeMulti
                    ? Colors.Transparent
                    : (Color?)null;
                var itemOrderFrequency = group.Items.Create(KeyOrderFrequency, "Freq", order++);
                itemOrderFrequency.Value = FloatingPointString.Format(oderFrequency, 1, "Hz"); 
                itemOrderFrequency.Color = allCanBeMulti
                    ? Colors.Transparent
                    : (Color?)null;
            }
            // Name (info group)
            var itemName = readoutData.InfoGroup.Items.Create(KeyName, null, infoOrder++);
            itemName.Value = data?.Name;

            bool isBold;
            itemName.Color = ColorOfData(data, extra.UnsortedData, extra.UserObject as IGraphStyleCollection, allCanBeMulti, out isBold);


            // Warn
            var itemWarn = readoutData.InfoGroup.Items.CreateWarning(KeyWarn, infoOrder++);
            itemWarn.Value = data?.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning);

            // Info
            var itemInfo = readoutData.InfoGroup.Items.CreateInfo(KeyInfo, infoOrder++);
            itemInfo.Value = data?.PropertyMap.GetValueOrNull<string>(PropertyMap.Info);

            // X value
            float xValueData = float.NaN;

            // X is read from the first sorted graph's axis, or from the first unsorted graph's
            // axis when no sorted graph remains.
            var dataAxis = (data?.Axis != null) ? data.Axis : (anyData != null ? anyData.Axis : null);
            if (dataAxis != null)
                xValueData = dataAxis.GetCenterValue(Index);

            // Without an axis value the row shows the raw sample index, for example "42 index".
            if (float.IsNaN(xValueData))
            {
                itemX.Value = string.Format("{0} index", Index);
            }
            else
            {
                var unitX = extra.AxisMapping != null ? extra.AxisMapping.GetUnitText(AxisOrientation.Horizontal, false) : string.Empty;
                var tickX = extra.AxisMapping != null ? extra.AxisMapping.GetFormattedTick(xValueData, AxisOrientation.Horizontal) : string.Empty;
                // The tick text comes from the axis mapping's own formatting, followed by its unit
                // text, for example a tick "1.25" and unit "kHz".
                itemX.Value = string.Format("{0} {1}", tickX, unitX);
            }


            // Y unit from anyData
            string yUnit;
            // The resolved level unit of the first unsorted graph is used only by the min/max
            // rows. With a postfix unit and an IAxisMapping2 mapping the postfix is applied;
            // otherwise the plain level unit is validated.
            if (anyData.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out yUnit) && (extra.AxisMapping != null))
            {                
                // apply postfix
                var prefix = anyData.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                {
                    axisMapping2.ValidateLevelUnit(yUnit, prefix, out yUnit);                    
                }
                else
                {
                    extra.AxisMapping.ValidateUnit(yUnit, AxisOrientation.Level, secondary: false, out yUnit);
                }
            }





            // last group forever changing ids, clear
            group.Items.Untouch(indexedYKeys.Values);

            // apply items
            if (hasMinMaxPair)
            {
                // we have only one Y value

                // Y min
                var itemYmin = group.Items.Create(KeyYmin, "Y min", order++);
                // Both values come from the first unsorted graph at the cursor's X value; the last
                // argument is true for the min half of the pair and false for the max half.
                var valueYmin = SingleIndexCursor.GetValidatedValue(anyData, extra.AxisMapping, false, xValueData, true);
                var stringYmin = FloatingPointString.Format(valueYmin, 3, yUnit);
                itemYmin.Value = stringYmin;

                // Y max
                var itemYmax = group.Items.Create(KeyYmax, "Y max", order++);
                var valueYmax = SingleIndexCursor.GetValidatedValue(anyData, extra.AxisMapping, false, xValueData, false);
                var stringYmax = FloatingPointString.Format(valueYmax, 3, yUnit);
                itemYmax.Value = stringYmax;


                group.Items.Touch(new[] { itemYmin, itemYmax });
            }
            else
            {
                // Y
                int yIndex = 0;
                int highlightedIndex = -1;
                Color? hightlightedColor = null;
                int iterations = 0;

                // Single mode runs one pass on the first sorted graph; multi mode runs one pass
                // per unsorted graph. Example: three graphs in multi mode process slots 0 to 2 and
                // break at 3 with iterations = 4, so secondary rows start at slot 4; in single
                // mode iterations ends at 2.
                for (; ; ) // itemY.Guid
                {
                    Guid indexKey = IndexKeyY(yIndex);
                    iterations++;

                    // Multi mode walks the unsorted order, so slot n keeps the same graph whatever
                    // the current sorting.
                    var current = allCanBeMulti
                        ? extra.UnsortedData.ElementAtOrDefault(yIndex)
                        : extra.Data.FirstOrDefault();

                    if (current == null || (!allCanBeMulti && yIndex > 0))
                        break;

                    string levelUnit;
                    // The row's unit is resolved the same way as yUnit above, but for this graph;
                    // without a level unit or an axis mapping levelUnit stays as GetValue left it.
                    if (current.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out levelUnit) && (extra.AxisMapping != null))
                    {
                        // apply postfix
                        var prefix = current.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                        if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                        {
                            axisMapping2.ValidateLevelUnit(levelUnit, prefix, out levelUnit);
                        }
                        else
                        {
                            extra.AxisMapping.ValidateUnit(levelUnit, AxisOrientation.Level, false, out levelUnit);
                        }
                    }

                    string name = BuildPrefixY(current, yIndex, allCanBeMulti);
                    bool allowRound;
                    bool showSign;
                    // The unit decides the digit count and whether the value is rounded and shown
                    // with a sign.
                    int digits = FloatingPointString.PreferredNumberOfDigits(levelUnit, out allowRound, out showSign);

                    // Y value
                    var item = group.Items.Create(indexKey, name, order++);
                    item.Value = FloatingPointString.Format(
                            SingleIndexCursor.GetValidatedValue(current, extra.AxisMapping, false, xValueData, false),
                            digits, showSign, levelUnit, allowRound);
                    item.Color = ColorOfData(current, extra.UnsortedData, extra.UserObject as IGraphStyleCollection, allCanBeMulti, out isBold);
                    item.IsBold = isBold;
                    item.Warning = current.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning);
                    item.Tooltip = null;
                    group.Items.Touch(item);

                    // If several graphs are bold, the last one wins; its slot and color are kept
                    // for the tooltips and for the X row.
                    if (isBold)
                    {
                        highlightedIndex = yIndex;
                        hightlightedColor = item.Color;
                    }


                    yIndex++;
                }

                // Each other graph gets a tooltip with its difference to the first sorted graph,
                // but only when both resolved units are equal and both values are numbers.
                if (allCanBeMulti && highlightedIndex != -1)
                {
                    yIndex = 0;

                    for (; ; ) // itemY.Guid
                    {
                        Guid indexKey = IndexKeyY(yIndex);
                        // Slots are walked in the same unsorted order as the Y rows above, so
                        // indexKey finds the row that was just created for this graph.
                        var current = extra.UnsortedData.ElementAtOrDefault(yIndex);
                        if (current == null)
                            break;

                        var hightlighted = extra.Data.FirstOrDefault();
                        if (hightlighted == null)
                            break;

                        if (yIndex != highlightedIndex)
                        {
                            string unitA;
                            if (current.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out unitA) && (extra.AxisMapping != null))
                            {
                                // apply postfix
                                var prefix = current.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                                if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                                {
                                    axisMapping2.ValidateLevelUnit(unitA, prefix, out unitA);
                                }
                                else
                                {
                                    extra.AxisMapping.ValidateUnit(unitA, AxisOrientation.Level, false, out unitA);
                                }
                            }

                            string unitB;
                            if (hightlighted.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out unitB) && (extra.AxisMapping != null))
                            {
                                // apply postfix
                                var prefix = hightlighted.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                                if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                                {
                                    axisMapping2.ValidateLevelUnit(unitB, prefix, out unitB);
                                }
                                else
                                {
                                    extra.AxisMapping.ValidateUnit(unitB, AxisOrientation.Level, false, out unitB);
                                }
                            }

                            bool equal = string.Equals(unitB, unitA);
                            if (equal)
                            {
                                var a = SingleIndexCursor.GetValidatedValue(current, extra.AxisMapping, false, xValueData, false);
                                var b = SingleIndexCursor.GetValidatedValue(hightlighted, extra.AxisMapping, false, xValueData, false);
                                if (!float.IsNaN(a) && !float.IsNaN(b))
                                {
                                    int digits;
                                    bool allowRound2, showSign2;

                                    digits = FloatingPointString.PreferredNumberOfDigits(unitA, out allowRound2, out showSign2);

                                    string sDiff =  null;
                                    // For gaps above 1, both values are rounded to the unit's
                                    // digits before subtracting. Example with 2 digits: 12.346 -
                                    // 10.1 gives 12.35 - 10.10 = 2.25. Smaller gaps are formatted
                                    // unrounded with the sign always shown.
                                    if (Math.Abs(a - b) > 1)
                                    {
                                        sDiff = FloatingPointString.Format((float)(Math.Round((double)a, digits) - Math.Round((double)b, digits)),
                                            digits, showSign2, unitA, allowRound2);
                                    }
                                    else
                                    {
                                        sDiff = FloatingPointString.Format(a - b, digits, true, unitA, allowRound2);
                                    }

                                    var sNameA = BuildPrefixY(current, yIndex, true);
                                    var sNameB = BuildPrefixY(current, highlightedIndex, true);

                                    // The tooltip pairs this graph's color and label with the
                                    // highlighted color, a label built with the highlighted slot
                                    // number, and the difference text.
                                    group.Items[indexKey].Tooltip = new FormattedDiff(ColorOfData(current, extra.UnsortedData, extra.UserObject as IGraphStyleCollection, allCanBeMulti, out isBold),
                                        sNameA, hightlightedColor, sNameB, sDiff);
                                }
                            }
                        }

                        yIndex++;
                    }
                }

                // secondary data
                yIndex = 0;

                // Same pattern as the primary rows, but for the secondary-axis graphs; their slot
                // keys start at iterations so they never reuse a primary row's key.
                for (; ; ) // itemY.Guid
                {
                    var current = allCanBeMulti
                        ? extra.UnsortedSecondaryData.ElementAtOrDefault(yIndex)
                        : extra.SecondaryData.FirstOrDefault();

                    if (current == null || (!allCanBeMulti && yIndex > 0))
                        break;

                    // Example: after three primary graphs in multi mode, the first secondary graph
                    // uses slot 4.
                    Guid indexKey = IndexKeyY(iterations + yIndex);

                    string levelUnit;
                    if (current.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out levelUnit) && (extra.AxisMapping != null))
                    {
                        // apply postfix
                        var prefix = current.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                        if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                        {
                            axisMapping2.ValidateLevelUnit(levelUnit, prefix, out levelUnit);
                        }
                        else
                        {
                            // Unlike the primary rows, the unit is validated here against the
                            // secondary level axis.
                            extra.AxisMapping.ValidateUnit(levelUnit, AxisOrientation.Level, secondary: true, out levelUnit);
                        }
                    }

                    string name = BuildPrefixY(current, yIndex, allCanBeMulti);

                    // Y value
                    var item = group.Items.Create(indexKey, name, order++);
                    // The value is read through the secondary axis (third argument true).
                    item.Value = FloatingPointString.Format(SingleIndexCursor.GetValidatedValue(current, extra.AxisMapping, true, xValueData, false),
                        true, levelUnit);
                    // The color is picked by the graph's position in the unsorted secondary
                    // collection.
                    item.Color = ColorOfData(current, extra.UnsortedSecondaryData, extra.UserObject as IGraphStyleCollection, allCanBeMulti, out isBold);
                    item.IsBold = isBold;
                    item.Warning = current.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning);
                    item.Tooltip = null;
                    group.Items.Touch(item);

                    yIndex++;
                }

                // secondary data differences tooltips
                if (allCanBeMulti && highlightedIndex != -1)
                {
                    yIndex = 0;

                    for (; ; ) // itemY.Guid
                    {
                        // The same offset as the secondary rows above, so each tooltip lands on
                        // its own graph's row.
                        Guid indexKey = IndexKeyY(iterations + yIndex);
                        var current = extra.UnsortedSecondaryData?.ElementAtOrDefault(yIndex);
                        if (current == null)
                            break;

                        var hightlighted = extra.SecondaryData.FirstOrDefault();
                        if (hightlighted == null)
                            break;

                        if (yIndex != highlightedIndex)
                        {
                            string unitA;
                            if (current.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out unitA) && (extra.AxisMapping != null))
                            {
                                // apply postfix
                                var prefix = current.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                                if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                                {
                                    axisMapping2.ValidateLevelUnit(unitA, prefix, out unitA);
                                }
                                else
                                {
                                    extra.AxisMapping.ValidateUnit(unitA, AxisOrientation.Level, false, out unitA);
                                }
                            }

                            string unitB;
                            if (hightlighted.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out unitB) && (extra.AxisMapping != null))
                            {
                                // apply postfix
                                var prefix = hightlighted.PropertyMap.GetValueOrNull<string>(PropertyMap.PostfixUnit);
                                if (!string.IsNullOrEmpty(prefix) && extra.AxisMapping is IAxisMapping2 axisMapping2)
                                {
                                    axisMapping2.ValidateLevelUnit(unitB, prefix, out unitB);
                                }
                                else
                                {
                                    extra.AxisMapping.ValidateUnit(unitB, AxisOrientation.Level, false, out unitB);
                                }
                            }

                            bool equal = string.Equals(unitB, unitA);
                            if (equal)
                            {
                                var a = SingleIndexCursor.GetValidatedValue(current, extra.AxisMapping, false, xValueData, false);
                                var b = SingleIndexCursor.GetValidatedValue(hightlighted, extra.AxisMapping, false, xValueData, false);
                                if (!float.IsNaN(a) && !float.IsNaN(b))
                                {
                                    int digits;
                                    bool allowRound2, showSign2;

                                    digits = FloatingPointString.PreferredNumberOfDigits(unitA, out allowRound2, out showSign2);

                                    string sDiff = FloatingPointString.Format((float)(Math.Round((double)a, digits) - Math.Round((double)b, digits)), 
                                        digits, showSign2, unitA, allowRound2);

                                    var sNameA = BuildPrefixY(current, yIndex, true);
                                    var sNameB = BuildPrefixY(current, highlightedIndex, true);

                                    group.Items[indexKey].Tooltip = new FormattedDiff(ColorOfData(current, extra.UnsortedSecondaryData, extra.UserObject as IGraphStyleCollection, allCanBeMulti, out isBold),
                                        sNameA, hightlightedColor, sNameB, sDiff);
                                }
                            }
                        }




                        yIndex++;
                    }
                }

                // colorize X as Y
                if (allCanBeMulti)
                {
                    // In multi mode X takes the bold graph's color, or null when no graph is bold.
                    itemX.Color = hightlightedColor;
                }
            }



            // Deletes every row not touched on this pass, such as slots of graphs that were
            // removed; the count is only traced.
            int remove = group.Items.RemoveUntouched();
            if (remove > 0)
                DebugSettings.TraceVerbose(String.Format("Readout removed {0} items", remove));

        }



        /// <summary>
        /// Called when synchronization from a source cursor is needed,
        /// Active implementation must be provided by the implementing class.
        /// </summary>
        /// <param name="sourceCursor">Source cursor of same type, set by user</param>
        /// <param name="sourceAxisMapping">Mapping of the source cursor</param>
        /// <param name="axisMapping">Destination axis mapping</param>
        /// <param name="notifyChange">True to notify global change, false for silence</param>
        protected override bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, 
            IAxisMapping axisMapping,
            bool notifyChange)
        {
            // A crosshair source is handled first; otherwise the source must be another main graph
            // cursor. The index moves only when the destination's horizontal unit matches the
            // source's, and SetIndexEx is called even when it does not move.
            if (SynchronizeFromSource3D(sourceCursor, sourceAxisMapping, owner, axisMapping, notifyChange))
                return true;

            var source = sourceCursor as IMainGraphCursor;
            if (source == null)
                return false;

            if (axisMapping == null)
                return false;

            if (sourceAxisMapping == null)
                return false;


            // By default the current index is kept and re-applied.
            int index = Index;

            // get source value
            float sourceValue = sourceAxisMapping.GetValueAt(source.Index, AxisOrientation.Horizontal);

            // get source units (x axis)
            string sourceUnits = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);

            // get destination axis
            string axisUnitText = axisMapping.GetUnitText(AxisOrientation.Horizontal, secondary: false);

            var ownerInternal = owner as ICursorContainerInternal;
            if (ownerInternal != null)
            {
                // The owner is told the source value and unit before this cursor's index changes.
                ownerInternal.OnCursorSynchronizing(source, sourceValue, sourceUnits);
            }

            // Example: a source at 1000 Hz on a destination whose axis is also in Hz moves to
            // GetIndexOf(1000); with a different unit the index stays.
            if (Axis.CompareLabels(axisUnitText, sourceUnits))
            {
                // same unit, get new index
                int newIndex = axisMapping.GetIndexOf(sourceValue, AxisOrientation.Horizontal);
                // A negative lookup result means no matching sample, so the old index is kept.
                if (newIndex >= 0)
                    index = newIndex;
            }



            return SetIndexEx(index, owner, notifyChange, synchronizing: true);
        }

        /// <summary>
        /// Follows a crosshair cursor, which has an X and a Y position. Returns false when the
        /// source is not a crosshair or a mapping is missing, so OnSynchronize goes on to the
        /// main-cursor path.
        /// </summary>
        private bool SynchronizeFromSource3D(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner,
            IAxisMapping axisMapping,
            bool notifyChange)
        {
            var source = sourceCursor as ICrossHairCursor;
            if (source == null)
                return false;

            if (axisMapping == null)
                return false;

            if (sourceAxisMapping == null)
                return false;

            // get source value
            float sourceValue = sourceAxisMapping.GetValueAt(source.Point.X, AxisOrientation.Horizontal);

            // get source units (x axis)
            string sourceUnits = sourceAxisMapping.GetUnitText(AxisOrientation.Horizontal, false);


            float sourceValueY = float.NaN;
            string sourceUnitsY = null;
            // A fixed crosshair gives its vertical value and unit directly; any other crosshair
            // has its Y pixel mapped through the source's vertical axis.
            var fixedCrossHair = sourceCursor as IFixedCrossHairCursor;
            if (fixedCrossHair != null)
            {
                var valueUnit = fixedCrossHair.VerticalPosition;
                // With no vertical position, sourceValueY stays NaN and the unit stays null.
                if (valueUnit != null)
                {
                    sourceValueY = valueUnit.Value;
                    sourceUnitsY = valueUnit.Unit;
                }
            }
            else
            {
                sourceValueY = sourceAxisMapping.GetValueAt(source.Point.Y, AxisOrientation.Vertical);
                sourceUnitsY = sourceAxisMapping.GetUnitText(AxisOrientation.Vertical, secondary: false);
            }
            

            // get destination axis
            string axisUnitText = axisMapping.GetUnitText(AxisOrientation.Horizontal, false);

            int index = Index;

            // compare with x axis first
            if (Axis.CompareLabels(axisUnitText, sourceUnits))
            {
                // same unit, get new index
                int newIndex = axisMapping.GetIndexOf(sourceValue, AxisOrientation.Horizontal);
                if (newIndex >= 0)
                    index = newIndex;
            }
            else if (Axis.CompareLabels(axisUnitText, sourceUnitsY))
            {
                // same unit, get new index
                int newIndex = axisMapping.GetIndexOf(sourceValueY, AxisOrientation.Horizontal);
                if (newIndex >= 0)
                    index = newIndex;
            }

            // As in OnSynchronize, the index is applied with the synchronizing flag even if it did
            // not change.
            return SetIndexEx(index, owner, notifyChange, synchronizing: true);
        }

        /// <summary>
        /// The M key is this cursor's toggle key.
        /// </summary>
        protected override Key GetToggleKey()
        {
            return Key.M;
        }

    }
}
