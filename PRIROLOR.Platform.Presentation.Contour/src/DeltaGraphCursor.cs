/*
 * Draws a two-edged band cursor over the first graph in a collection and fills a "Delta" readout
 * group with measurements taken between its two indices. OnRender sets a default span when both
 * indices are unset. It then shades the band and draws its edges, and when the adorner is on it
 * stacks a width box and a center box with a marker. OnHitTest maps a pixel to the left edge, the
 * right edge or the body. OnFormatReadout creates or removes readout items according to the use
 * flags that OnFilterItemsChanged sets, then fills them from axis values, a min/max scan and band
 * totals; the whole-data total is cached in the graph's property map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Adds the shaded band, text boxes and readout items on top of the two indices kept by
    /// DoubleIndexCursor; its OnRender replaces the base's plain two lines and does not call it.
    /// </summary>
    internal class DeltaGraphCursor : DoubleIndexCursor, IDeltaGraphCursor
    {
        #region Definitions
        //--------------------------------------------------------------
        private bool useDelta = true;
        /// <summary>
        /// OnFilterItemsChanged clears each use flag when its name appears in FilterItems; all of
        /// them start true, so every readout item shows until a filter is set.
        /// </summary>
        private bool useDeltaTotal = true;
        private bool useDeltaWidth = true;
        private bool useDeltaCenter = true;
        private bool useDeltaStart = true;
        private bool useDeltaStop = true;
        private bool useDeltaMaximum = true;
        private bool useDeltaMinimum = true;
        private bool useDeltaMaxMinusMin = true;
        /// <summary>
        /// Width of the widest delta text box drawn so far, so the box does not jitter narrower as
        /// the value changes.
        /// </summary>
        private int boxWidthHold;

        /// <summary>
        /// Fixed keys that identify each readout item in the group, so repeated readout calls find
        /// and update the same items instead of creating new ones.
        /// </summary>
        private static Guid KeyDelta = Guid.Parse("{A4B67F68-B9EA-4CD6-8ADC-C120F2F83B4A}");
        private static Guid KeyDeltaTotal = Guid.Parse("{D0CD0A47-6701-4840-85A4-8ED848B45CF8}");
        private static Guid KeyStart = Guid.Parse("{5128BAC9-2381-4849-BF91-5ECCA6F088CC}");
        private static Guid KeyStop = Guid.Parse("{C875491A-60B4-49A6-A932-63E17FE7E773}");
        private static Guid KeyCenter = Guid.Parse("{7365A3C3-CFCA-4E0A-A52C-D3D66B44C542}");
        private static Guid KeyWidth = Guid.Parse("{6713460E-65AE-4AA8-AA82-520BE668B8DC}");
        private static Guid KeyMaximum = Guid.Parse("{66BA1E69-05C8-4B35-BA6A-12E594D407F8}");
        private static Guid KeyMinimum = Guid.Parse("{88236674-6477-47C0-A522-DA5B2DFBD566}");
        private static Guid KeyMaximumMinusMinimum = Guid.Parse("{BB9F6F50-9E22-4821-92ED-27A64ABFCCE4}");
        //--------------------------------------------------------------
        #endregion


        public DeltaGraphCursor(bool isVisible, bool isAdornerVisible)
            : base("Delta", isVisible, isAdornerVisible)
        {
        }

        /// <summary>
        /// Starts hidden with the adorner enabled, so the band appears only once visibility is
        /// switched on.
        /// </summary>
        public DeltaGraphCursor()
            : this(false, true)
        {
        }


        /// <summary>
        /// Copies only the visibility flags; the clone starts with unset indices, all use flags on
        /// and no held box width.
        /// </summary>
        protected override ICursor OnClone()
        {
            return new DeltaGraphCursor(((IGraphCursor)this).IsVisible, ((IGraphCursor)this).IsAdornerVisible);
        }


        /// <summary>
        /// Returns at the first missing piece (hidden cursor, no data, empty data, no mapping, no
        /// axis, failed normalization), so nothing is drawn before the band is known; after the
        /// band is drawn, the adorner text is skipped whenever a box would not fit.
        /// </summary>
        protected override void OnRender(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection styleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
        {
            if (!((IGraphCursor)this).IsVisible)
            {
                return;
            }
            if (graphDataCollection == null)
            {
                return;
            }
            IGraphData graphData = graphDataCollection.FirstOrDefault();
            if (graphData == null)
            {
                return;
            }
            if (graphData.Length <= 0)
            {
                return;
            }


            // When no span has been set yet, a default span about a quarter of the data wide is
            // centred on the data: Length 100 gives mid 50 and expand 12, so the indices become 38
            // and 62. The fields are written directly, so no container is notified of this change.
            if ((index1 < 0) && (index2 < 0))
            {
                int mid = graphData.Length / 2;
                int expand = graphData.Length / 8;
                this.index1 = Math.Max(0, mid - expand);
                this.index2 = Math.Min(graphData.Length - 1, mid + expand);

            }

            int stride = source.BackBufferStride;
            IntPtr buffer = source.BackBuffer;
            int width = source.PixelWidth;
            int height = source.PixelHeight;


            // Colour 0 draws the edges and colour 1 the band fill; a missing entry falls back to
            // 0.
            uint selectedColor = colors != null && colors.Length > 0 ? colors[0] : 0;
            uint deltaColor = colors != null && colors.Length > 1 ? colors[1] : 0;

            byte deltaAlpha = 100;
            // Alpha 100 is ORed into bits 24 to 31 to give a translucent fill; any alpha bits
            // already set in deltaColor stay set because of the OR.
            uint deltaColor2 = deltaColor | (((uint)deltaAlpha) << 24);

            byte whiteAlpha = 200;
            // The white used for the connector line and the center marker gets alpha 200 in the
            // same way.
            uint whiteColor2 = ColorManager.GetIntColor(Colors.White) | (((uint)whiteAlpha) << 24);

            if (axisMapping == null)
            {
                return;
            }
            if (graphData.Axis == null)
            {
                return;
            }

            // The band runs from the lower value of index1 to the upper value of index2 on the
            // horizontal axis.
            float min = graphData.Axis.GetLowerValue(this.index1);
            float max = graphData.Axis.GetUpperValue(this.index2);

            float[] values = new float[2] { min, max };

            // NormalizeValues writes the normalized positions back into the array, and they are
            // read from it below.
            if (!axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null))
            {
                return;
            }

            // Each normalized position is scaled to a pixel column and clamped into 0..width-1.
            // With width 801, 0.25 maps to column 200, and values outside 0..1 land on the border
            // columns.
            int x1 = (int)(values[0] * (width - 1));
            if (x1 < 0)
            {
                x1 = 0;
            }
            if (x1 > (width - 1))
            {
                x1 = width - 1;
            }

            int x2 = (int)(values[1] * (width - 1));
            if (x2 < 0)
            {
                x2 = 0;
            }
            if (x2 > (width - 1))
            {
                x2 = width - 1;
            }

            // The band is filled first and the two edge lines are drawn over it, so the edges keep
            // their full colour.
            Unsafe.FillRect(buffer, stride, x1, 0, x2, height - 1, deltaColor2, deltaColor2);
            Unsafe.VerticalLine(buffer, stride, height, x1, selectedColor);
            Unsafe.VerticalLine(buffer, stride, height, x2, selectedColor);


            // Everything below is the adorner: the delta box and, when a center value exists, a
            // center box with a vertical marker.
            if (!((IGraphCursor)this).IsAdornerVisible)
            {
                return;
            }



            float readoutDelta1 = graphData.Axis.GetLowerValue(this.index1);
            float readoutDelta2 = graphData.Axis.GetUpperValue(this.index2);
            // The difference is taken as an absolute value, so the width is positive whichever end
            // holds the larger axis value.
            float deltaValue = Math.Abs(readoutDelta2 - readoutDelta1);


            FormattedText ft1 = FontFactory.CreateFormattedText(FloatingPointString.Format(deltaValue, 2, false), false, null, Brushes.White);
            int textHeight = (int)ft1.Height;
            int textWidth = (int)ft1.Width + 3;
            // Keeps the widest box seen so far; the 3 extra pixels pad the text.
            // OnIsVisibleChanged resets the held width to 0.
            if (textWidth > boxWidthHold)
            {
                boxWidthHold = textWidth;
            }
            textWidth = boxWidthHold;


            // Centres the box on the band. With x1 100, x2 300 and textWidth 60, centerx is 200, x
            // is 170 and the right edge is 230.
            int centerx = x1 + ((x2 - x1) / 2);
            int x = centerx - (textWidth / 2);

            int rightX = x + textWidth;
            // The box needs 5 pixels of clearance from the right edge. In the example 235 is not
            // past 300, so it draws; a band too narrow for its box shows no text at all.
            if (rightX + 5 > x2)
            {
                return;
            }


            // The delta box sits 10 pixels below the top and must fit within the bitmap height.
            int y = 10;
            int lowY = y + textHeight;
            if (lowY > (height - 1))
            {
                return;
            }


            // The white line runs between the edges at the box's vertical middle, and the box is
            // then drawn on top of it.
            Unsafe.HorizontalLine(buffer, stride, x1 + 1, x2 - 1, y + (textHeight / 2), whiteColor2);

            WriteableBitmapHelper.RenderTextBox(source, ft1, x, y, Brushes.Blue, LocalResource.WhitePen, 1);



            // GetSafeCenterValue returns NaN when there is no axis; then only the center box and
            // marker are skipped and the delta box stays.
            float center = GetSafeCenterValue(graphData);
            if (!float.IsNaN(center))
            {
                FormattedText ft2 = FontFactory.CreateFormattedText(FloatingPointString.Format(center, 2, false), false, null, Brushes.White);
                textHeight = (int)ft2.Height;
                textWidth = (int)ft2.Width + 3;
                // The center box is widened to at least the held width so both boxes line up, but
                // its own width is never stored into boxWidthHold.
                if (textWidth < boxWidthHold)
                {
                    textWidth = boxWidthHold;
                }



                x = centerx - (textWidth / 2);

                rightX = x + textWidth;
                if (rightX + 5 > x2)
                {
                    return;
                }


                // The center box is stacked 3 pixels below the delta box, and another 3 pixels
                // must remain above the bottom row.
                y = lowY + 3;
                lowY = y + textHeight;
                if (lowY + 3 > (height - 1))
                {
                    return;
                }


                ///Vertical marker.
                Unsafe.VerticalLine(buffer, stride, lowY, height - 1, centerx, whiteColor2);

                // The marker drawn just above runs from the bottom of this box down to the last
                // row at centerx; the box is rendered after it.
                WriteableBitmapHelper.RenderTextBox(source, ft2, x, y, Brushes.DarkBlue, LocalResource.WhitePen, 1);

            }

        }


        /// <summary>
        /// Tests the left edge first, then the right edge, then the body, so a point inside both
        /// edge strips resolves to Left.
        /// </summary>
        protected override CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
        {
            if (source == null)
            {
                return CursorHit.None;
            }
            if (data == null)
            {
                return CursorHit.None;
            }
            if (data.Length <= 0)
            {
                return CursorHit.None;
            }



            int width = source.PixelWidth;
            int height = source.PixelHeight;



            if (data.Axis == null)
            {
                return CursorHit.None;
            }
            // -1 means no position. When there is no mapping or normalization fails, both values
            // clamp to 0, so both edge strips sit at the left border.
            int x = -1;
            int x2 = -1;

            float readoutDelta1 = data.Axis.GetLowerValue(this.index1);
            float readoutDelta2 = data.Axis.GetUpperValue(this.index2);

            float[] values = new float[2] { readoutDelta1, readoutDelta2 };

            if (axisMapping != null && axisMapping.NormalizeValues(values, AxisOrientation.Horizontal, null))
            {
                x = (int)(values[0] * (width - 1));
                x2 = (int)(values[1] * (width - 1));
            }

            if (x < 0)
            {
                x = 0;
            }
            if (x > (width - 1))
            {
                x = width - 1;
            }
            if (x2 < 0)
            {
                x2 = 0;
            }
            if (x2 > (width - 1))
            {
                x2 = width - 1;
            }


            // Each edge can be grabbed within a 4-pixel strip that starts 2 pixels to its left.
            if (x >= 0 && x <= (width - 1))
            {
                PixelRect rect = new PixelRect(x - 2, 0, 4, height);
                if (rect.Contains(point))
                {
                    return CursorHit.Left;
                }
            }

            if (x2 >= 0 && x2 <= (width - 1))
            {
                PixelRect rect = new PixelRect(x2 - 2, 0, 4, height);
                if (rect.Contains(point))
                {
                    return CursorHit.Right;
                }
            }

            // The body is the area between the two edge strips and exists only when the edges are
            // more than 4 pixels apart. For x 100 and x2 300 it starts at column 102 and is 196
            // pixels wide.
            if (x >= 0 && x <= (width - 1) && x2 >= 0 && x2 <= (width - 1) && (x2 - x - 4) > 0)
            {
                PixelRect rect = new PixelRect(x + 2, 0, x2 - x - 4, height);
                if (rect.Contains(point))
                {
                    return CursorHit.Body;
                }
            }



            return CursorHit.None;
        }

        /// <summary>
        /// Finds or creates the group and syncs its visibility. It stops if the cursor is hidden,
        /// data is missing or the data is complex. It then creates or removes items per the use
        /// flags and finally fills their values.
        /// </summary>
        protected override void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
        {
            if (readoutData == null)
            {
                return;
            }



            IReadoutGroup readoutGroup = readoutData.Groups?[ReadoutGroups.DeltaCursor];

            if (readoutGroup == null)
            {
                // Created once; later calls find the group by its key.
                readoutGroup = readoutData.Groups?.Create(ReadoutGroups.DeltaCursor, "Delta", 1);
            }



            // Visibility is copied before the early return, so hiding the cursor also hides its
            // readout group.
            readoutGroup.IsVisible = ((IGraphCursor)this).IsVisible;

            if (!((IGraphCursor)this).IsVisible)
            {
                return;
            }



            if (extra == null)
            {
                return;
            }

            IGraphData graphData = extra.Data.FirstOrDefault();
            if (graphData == null)
            {
                return;
            }



            // Complex-aligned data gets no update, and existing item values are left as they were.
            if (graphData.Alignment == DataAlignment.Complex)
            {
                return;
            }



            // Items are looked up by their fixed keys; a null result means the item has not been
            // created yet and is created below.
            IReadoutGroupItem readoutDelta = readoutGroup.Items[KeyDelta];
            IReadoutGroupItem readoutDeltaTotal = readoutGroup.Items[KeyDeltaTotal];
            IReadoutGroupItem readoutStart = readoutGroup.Items[KeyStart];
            IReadoutGroupItem readoutStop = readoutGroup.Items[KeyStop];
            IReadoutGroupItem readoutCenter = readoutGroup.Items[KeyCenter];
            IReadoutGroupItem readoutWidth = readoutGroup.Items[KeyWidth];
            IReadoutGroupItem readoutMaximum = readoutGroup.Items[KeyMaximum];
            IReadoutGroupItem readoutMinimum = readoutGroup.Items[KeyMinimum];
            IReadoutGroupItem readoutMaximumMinusMinimum = readoutGroup.Items[KeyMaximumMinusMinimum];



            // Each enabled item is created only if it is missing, and each disabled one is removed
            // by key, so changing the filter adds or drops that line on the next call. The items
            // receive the numbers 1 to 9 in the order they appear here.
            if (useDelta)
            {
                if (readoutDelta == null)
                {
                    readoutDelta = readoutGroup.Items.Create(KeyDelta, "Delta", 1);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyDelta]);
            }


            if (useDeltaTotal)
            {
                if (readoutDeltaTotal == null)
                {
                    readoutDeltaTotal = readoutGroup.Items.Create(KeyDeltaTotal, "Delta/Total", 2);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyDeltaTotal]);
            }


            if (useDeltaMaximum)
            {
                if (readoutMaximum == null)
                {
                    readoutMaximum = readoutGroup.Items.Create(KeyMaximum, "Max", 3);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyMaximum]);
            }


            if (useDeltaMinimum)
            {
                if (readoutMinimum == null)
                {
                    readoutMinimum = readoutGroup.Items.Create(KeyMinimum, "Min", 4);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyMinimum]);
            }


            if (useDeltaMaxMinusMin)
            {
                if (readoutMaximumMinusMinimum == null)
                {
                    readoutMaximumMinusMinimum = readoutGroup.Items.Create(KeyMaximumMinusMinimum, "Max-Min", 5);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyMaximumMinusMinimum]);
            }


            if (useDeltaStart)
            {
                if (readoutStart == null)
                {
                    readoutStart = readoutGroup.Items.Create(KeyStart, "Start", 6);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyStart]);
            }


            if (useDeltaStop)
            {
                if (readoutStop == null)
                {
                    readoutStop = readoutGroup.Items.Create(KeyStop, "Stop", 7);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyStop]);
            }


            if (useDeltaCenter)
            {
                if (readoutCenter == null)
                {
                    readoutCenter = readoutGroup.Items.Create(KeyCenter, "Center", 8);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyCenter]);
            }


            if (useDeltaWidth)
            {
                if (readoutWidth == null)
                {
                    readoutWidth = readoutGroup.Items.Create(KeyWidth, "Width", 9);
                }
            }
            else
            {
                readoutGroup.Items.Remove(readoutGroup.Items[KeyWidth]);
            }



            if (graphData.Axis == null)
            {
                return;
            }

            // Uses the same axis values as the band drawn in OnRender, so the readout matches the
            // shaded area.
            float readoutDelta1 = graphData.Axis.GetLowerValue(this.index1);
            float readoutDelta2 = graphData.Axis.GetUpperValue(this.index2);
            float deltaValue = Math.Abs(readoutDelta2 - readoutDelta1);

            float center = GetSafeCenterValue(graphData);

            // Without a mapping, values are shown with no unit text.
            string unitTextHoriz = extra.AxisMapping != null ? extra.AxisMapping.GetUnitText(AxisOrientation.Horizontal, false) : string.Empty;
            string unitTextLevel = extra.AxisMapping != null ? extra.AxisMapping.GetUnitText(AxisOrientation.Level, false) : string.Empty;



            if (useDeltaStart)
            {
                // A NaN axis value falls back to the raw index, shown for example as "12 index",
                // and to "- -" when the index is unset.
                if (float.IsNaN(readoutDelta1))
                {
                    if (this.index1 >= 0)
                    {
                        readoutStart.Value = string.Format("{0} {1}", this.index1, "index");
                    }
                    else
                    {
                        readoutStart.Value = "- -";
                    }
                }
                else
                {
                    readoutStart.Value = string.Format("{0} {1}", FloatingPointString.Format(readoutDelta1, 2), unitTextHoriz);
                }
            }


            if (useDeltaStop)
            {
                if (float.IsNaN(readoutDelta2))
                {
                    if (this.index2 >= 0)
                    {
                        readoutStop.Value = string.Format("{0} {1}", this.index2, "index");
                    }
                    else
                    {
                        readoutStop.Value = "- -";
                    }
                }
                else
                {
                    readoutStop.Value = string.Format("{0} {1}", FloatingPointString.Format(readoutDelta2, 2), unitTextHoriz);
                }
            }


            if (useDeltaCenter)
            {
                // A NaN from GetSafeCenterValue shows "- -".
                if (float.IsNaN(center))
                {
                    readoutCenter.Value = "- -";
                }
                else
                {
                    readoutCenter.Value = string.Format("{0} {1}", FloatingPointString.Format(center, 2), unitTextHoriz);
                }
            }


            if (useDeltaWidth)
            {
                // When the axis gives no width, the index distance is shown instead; indices 38
                // and 62 give "24 index".
                if (float.IsNaN(deltaValue))
                {
                    if (this.index1 >= 0 && this.index2 >= 0)
                    {
                        readoutWidth.Value = string.Format("{0} {1}", this.index2 - this.index1, "index");
                    }
                    else
                    {
                        readoutWidth.Value = "- -";
                    }
                }
                else
                {
                    readoutWidth.Value = string.Format("{0} {1}", FloatingPointString.Format(deltaValue, 2), unitTextHoriz);
                }
            }



            // Level readouts need both indices set; otherwise they keep their previous values.
            if (this.index1 >= 0 && this.index2 >= 0)
            {
                if (useDeltaMaximum || useDeltaMinimum || useDeltaMaxMinusMin)
                {
                    float min;
                    float max;

                    // One min/max scan feeds all three level items. Max-Min is taken from the
                    // values after the mapping's Validate has converted them.
                    if (GetMinMaxValue(graphData, extra.AxisMapping, out min, out max))
                    {
                        if (useDeltaMaximum)
                        {
                            readoutMaximum.Value = FloatingPointString.Format(max, 3) + " " + unitTextLevel;
                        }

                        if (useDeltaMinimum)
                        {
                            readoutMinimum.Value = FloatingPointString.Format(min, 3) + " " + unitTextLevel;
                        }

                        if (useDeltaMaxMinusMin)
                        {
                            float delMaxMinus = max - min;
                            readoutMaximumMinusMinimum.Value = FloatingPointString.Format(delMaxMinus, 3) + " " + unitTextLevel;
                        }

                    }
                }

                if (useDelta || useDeltaTotal)
                {
                    float deltaTotal;

                    // deltaTotal is the band total. The Delta item shows it after Validate
                    // converts it with the level units, and falls back to the raw total when
                    // Validate fails or there is no mapping.
                    if (GetAbsDelta(graphData, this.index1, this.index2, out deltaTotal))
                    {
                        string levelUnits = graphData.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out string levelUnits2) ? levelUnits2 : string.Empty;

                        float deltaTotal2 = deltaTotal;
                        if (extra.AxisMapping != null && extra.AxisMapping.Validate(deltaTotal, levelUnits, AxisOrientation.Vertical, false, out float deltaTotal3))
                        {
                            deltaTotal2 = deltaTotal3;
                        }


                        if (useDelta)
                        {
                            readoutDelta.Value = FloatingPointString.Format(deltaTotal2, 3) + " " + unitTextLevel;
                        }


                        // The ratio divides the raw band total by the raw whole-data total, which
                        // must be positive; for 2 over 8 the ratio is 0.25.
                        if (useDeltaTotal && GetAbsTotal(graphData, out float readoutDeltaTotalValue) && readoutDeltaTotalValue > 0)
                        {
                            float readoutDeltaTotalRatio = deltaTotal / readoutDeltaTotalValue;
                            string readoutDeltaTotalText = null;
                            if (extra.AxisMapping != null && extra.AxisMapping.ValidateUnit(levelUnits, AxisOrientation.Level, false, out string unitLevel) && unitLevel!=null)
                            {
                                // When the level unit reported by ValidateUnit starts with "dB",
                                // the ratio is shown through DecibelAxisLimits.TryTodB with a dB
                                // suffix. Otherwise, or if that conversion fails, the plain ratio
                                // is shown with 3 decimals.
                                if (unitLevel.StartsWith("dB"))
                                {
                                    if (DecibelAxisLimits.TryTodB(readoutDeltaTotalRatio, false, 1, out float readoutDeltaTotalText2))
                                    {
                                        readoutDeltaTotalText = FloatingPointString.Format(readoutDeltaTotalText2, 2) + " dB";
                                    }
                                }
                            }

                            if (string.IsNullOrEmpty(readoutDeltaTotalText))
                            {
                                readoutDeltaTotalText = FloatingPointString.Format(readoutDeltaTotalRatio, 3);
                            }

                            readoutDeltaTotal.Value = readoutDeltaTotalText;
                        }


                    }
                }



            }


        }

        /// <summary>
        /// Supplies D as the toggle key for this cursor.
        /// </summary>
        protected override Key GetToggleKey()
        {
            return Key.D;
        }


        protected override void OnIsVisibleChanged()
        {
            base.OnIsVisibleChanged();

            // Clearing the held width lets the delta box shrink back to fit its text after the
            // cursor is shown or hidden.
            boxWidthHold = 0;
        }

        protected override void OnFilterItemsChanged()
        {
            base.OnFilterItemsChanged();

            string filterItems = ((IReadoutProvider<IGraphDataCollection>)this).FilterItems;
            // FilterItems is a comma-separated list of item names to hide; a null or empty list
            // hides nothing.
            string[] items = string.IsNullOrEmpty(filterItems) ? new string[0] : filterItems.Split(',');




            // Names are matched exactly as split, with no trimming or case folding, so "
            // DeltaTotal" with a leading space does not hide that item.
            this.useDelta = !items.Contains("Delta");
            this.useDeltaTotal = !items.Contains("DeltaTotal");
            this.useDeltaWidth = !items.Contains("DeltaWidth");
            this.useDeltaCenter = !items.Contains("DeltaCenter");
            this.useDeltaStart = !items.Contains("DeltaStart");
            this.useDeltaStop = !items.Contains("DeltaStop");
            this.useDeltaMaximum = !items.Contains("DeltaMaximum");
            this.useDeltaMinimum = !items.Contains("DeltaMinimum");
            this.useDeltaMaxMinusMin = !items.Contains("DeltaMaxMinusMin");
        }


        /// <summary>
        /// Prefers the exact middle index from TryGetCenter and returns that index's center value.
        /// For an odd distance it returns the upper value of index1 plus half the distance, so
        /// indices 3 and 8 give the upper value of index 5.
        /// </summary>
        private float GetSafeCenterValue(IGraphData graphData)
        {
            if (graphData == null)
            {
                return float.NaN;
            }

            if (graphData.Axis == null)
            {
                return float.NaN;
            }


            int index;

            if (TryGetCenter(out index))
            {
                return graphData.Axis.GetCenterValue(index);
            }
            else
            {
                int width1 = Math.Abs(this.index2 - this.index1);

                int intermediate;
                int remainder;
                intermediate = Math.DivRem(width1, 2, out remainder);

                int index3 = this.index1 + intermediate;
                return graphData.Axis.GetUpperValue(index3);
            }
        }


        /// <summary>
        /// Builds a new array on each access. Data of these function types gets no Delta or
        /// Delta/Total totals.
        /// </summary>
        private static GraphMetaDataEnumFunctionType[] NotSupportedFunctionTypes
        {
            get
            {
                return new GraphMetaDataEnumFunctionType[]
                {
                    GraphMetaDataEnumFunctionType.FrequencyResponseFunction,
                    GraphMetaDataEnumFunctionType.Coherence,
                    GraphMetaDataEnumFunctionType.Time,
                };
            }
        }

        /// <summary>
        /// Totals require a function type outside that list, or none at all, and a level unit that
        /// is present and not empty.
        /// </summary>
        internal static bool GetTotalCalulationSupported(IGraphData graphData)
        {
            if (graphData == null)
            {
                return false;
            }



            // Not supported when function types are not supported.
            {
                if (graphData.PropertyMap.GetValue<GraphMetaDataEnumFunctionType>(GraphMetaDataAttribute.GraphMetaDataEnumFunctionType.ToString(), out GraphMetaDataEnumFunctionType enumFunctionType))
                {
                    if (NotSupportedFunctionTypes.Contains(enumFunctionType))
                    {
                        return false;
                    }
                }
            }

            // Not supported when (level units) property does not exist or is empty string.
            {
                if (graphData.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out string levelUnit))
                {
                    if (string.IsNullOrEmpty(levelUnit))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }



            return true;
        }

        /// <summary>
        /// Gets the band total between x1 and x2 from Normalize.GetArrayTotal, passing the noise
        /// bandwidth, or 1 when that property is absent. Returns true only when a non-NaN total
        /// came back.
        /// </summary>
        private bool GetAbsDelta(IGraphData graphData, int x1, int x2, out float deltaTotal)
        {
            deltaTotal = float.NaN;

            if (!GetTotalCalulationSupported(graphData))
            {
                return false;
            }


            double deltaF;
            if (graphData.PropertyMap.GetValue<double>(GraphMetaDataAttribute.GraphMetaDataDoubleNoiseBandwidth.ToString(), out double deltaFVal))
            {
                deltaF = deltaFVal;
            }
            else
            {
                deltaF = 1;
            }


            float deltaTotalInit;
            if (Normalize.GetArrayTotal(graphData.GetValues(), deltaF, x1, x2, out deltaTotalInit))
            {
                deltaTotal = deltaTotalInit;
            }

            return !float.IsNaN(deltaTotal);
        }



        /// <summary>
        /// Reads the whole-data total from the TotalAbs property when it is present. Otherwise it
        /// computes the total over indices 0 to Length-1 and writes it back, so later calls on the
        /// same graph data reuse it. A stored NaN counts as absent and causes a recompute.
        /// </summary>
        private bool GetAbsTotal(IGraphData graphData, out float total)
        {
            total = float.NaN;

            if (!GetTotalCalulationSupported(graphData))
            {
                return false;
            }


            // Return cached total if it exists.
            {
                total = graphData.PropertyMap.GetValue<float>(PropertyMap.TotalAbs, out float totalVal) ? totalVal : float.NaN;
            }



            // Only evaluated (and cached) if total is not yet computed.
            if (float.IsNaN(total))
            {
                double deltaF;
                if (graphData.PropertyMap.GetValue<double>(GraphMetaDataAttribute.GraphMetaDataDoubleNoiseBandwidth.ToString(), out double deltaFVal))
                {
                    deltaF = deltaFVal;
                }
                else
                {
                    deltaF = 1;
                }

                float[] values = graphData.GetValues();
                if (Normalize.GetArrayTotal(values, deltaF, 0, values.Length - 1, out float total2))
                {
                    total = total2;

                    graphData.PropertyMap.SetValue(PropertyMap.TotalAbs, total2);
                }
            }



            return !float.IsNaN(total);
        }



        /// <summary>
        /// Scans the raw values from index1 to index2 inclusive. Each extreme then passes through
        /// the mapping's Validate with the level units, and the raw value is kept when Validate
        /// fails.
        /// </summary>
        private bool GetMinMaxValue(IGraphData graphData, IAxisMapping axisMapping, out float minimum, out float maximum)
        {
            minimum = float.NaN;
            maximum = float.NaN;

            if (graphData == null)
            {
                return false;
            }
            if (graphData.Axis == null)
            {
                return false;
            }
            if (graphData.Alignment == DataAlignment.Complex)
            {
                return false;
            }
            if ((index1 < 0) || (index2 < 0))
            {
                return false;
            }



            // The return value is ignored, and levelUnits is passed on to Validate whatever
            // GetValue left in it.
            graphData.PropertyMap.GetValue<string>(PropertyMap.LevelUnit, out string levelUnits);



            float[] mData = graphData.GetValues();
            int mLength = mData.Length;
            if (mLength > 0)
            {

                int start = this.index1;
                int stop = this.index2;

                // Indices are clamped into 0..Length-1 and swapped if reversed, so data shorter
                // than the cursor span still gets a valid range to scan.
                if (start < 0)
                {
                    start = 0;
                }
                if (start >= mLength)
                {
                    start = mLength - 1;
                }

                if (stop < 0)
                {
                    start = 0;
                }
                if (stop >= mLength)
                {
                    stop = mLength - 1;
                }

                if (stop < start)
                {
                    int tempStop = start;
                    start = stop;
                    stop = tempStop;
                }



                // The first scanned value replaces both sentinels; the range holds at least one
                // element because start and stop lie within the data.
                float validatedMin = float.MaxValue;
                float validatedMax = float.MinValue;

                for (int i = start; i <= stop; i++)
                {
                    float value = mData[i];

                    if (validatedMin > value)
                    {
                        validatedMin = value;
                    }
                    if (validatedMax < value)
                    {
                        validatedMax = value;
                    }
                }



                if (axisMapping != null)
                {
                    if (axisMapping.Validate(validatedMin, levelUnits, AxisOrientation.Vertical, false, out float validatedMin2))
                    {
                        validatedMin = validatedMin2;
                    }

                    if (axisMapping.Validate(validatedMax, levelUnits, AxisOrientation.Vertical, false, out float validatedMax2))
                    {
                        validatedMax = validatedMax2;
                    }
                }



                minimum = validatedMin;
                maximum = validatedMax;

                return true;
            }

            return false;
        }


    }
}
