/*
 * Holds a cursor position made of two data indices, index1 and index2, and provides default
 * two-line rendering, keyboard moves, synchronization with another cursor and a center index.
 * SetIndex, OnMove and OnSynchronize all route changes through SetIndexEx. SetIndexEx rejects
 * unchanged or reversed pairs, stores both indices and reports the change to the owner when the
 * owner implements ICursorContainerInternal. Subclasses can read and write the protected fields
 * directly, which bypasses that notification.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;


namespace PRIROLOR.Platform.Presentation.Contour
{
    internal abstract class DoubleIndexCursor : GraphCursor, IDoubleIndexCursor
    {
        #region Definitions
        //--------------------------------------------------------------
        protected int index1 = -1;
        /// <summary>
        /// -1 in either field means the position is unset; SetIndexEx stores only pairs with index1
        /// at or below index2.
        /// </summary>
        protected int index2 = -1;
        //--------------------------------------------------------------
        #endregion



        public DoubleIndexCursor(string name, bool isVisible, bool isAdornerVisible)
            : base(name, isVisible, isAdornerVisible)
        {
        }

        public DoubleIndexCursor(string name)
            : this(name, true, true)
        {
        }



        protected override void OnRender(
            WriteableBitmap source,
            IGraphDataCollection graphDataCollection,
            IGraphStyleCollection styleCollection,
            IAxisMapping axisMapping,
            uint[] colors,
            bool secondary)
        {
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



            int stride = source.BackBufferStride;
            IntPtr buffer = source.BackBuffer;
            int width = source.PixelWidth;
            int height = source.PixelHeight;

            // Pixels per data index: index 50 with Length 100 and width 800 maps to column 400. If
            // either edge falls outside the bitmap, neither line is drawn.
            double scale = width / (double)graphData.Length;

            uint color = 0;
            if (colors != null && colors.Length > 0)
            {
                color = colors[0];
            }

            // Readout X position on screen (X1).
            int x = (int)(this.Index1 * scale);
            if (x < 0)
            {
                return;
            }
            if (x > (width - 1))
            {
                return;
            }

            // Readout X position on screen (X2).
            int x2 = (int)(this.Index2 * scale);
            if (x2 < 0)
            {
                return;
            }
            if (x2 > (width - 1))
            {
                return;
            }

            Unsafe.VerticalLine(buffer, stride, height, x, color);
            Unsafe.VerticalLine(buffer, stride, height, x2, color);
        }


        /// <summary>
        /// Shifts both indices by step while keeping their distance. Moving left from 10..20 by 15
        /// clamps to 0..10, and moving right from 85..95 by 10 with a maximum of 99 gives 89..99. A
        /// step of zero or less jumps the span to the first or the last index. Any other direction
        /// returns false.
        /// </summary>
        protected override bool OnMove(
            CursorMoveDirection direction, int step,
            IGraphDataCollection graphData, ICursorContainer owner, bool notifyChange)
        {
            int newIndex1 = this.Index1;
            int newIndex2 = this.Index2;


            int width = Math.Abs(this.Index2 - this.index1);


            int count = 0;
            // maximumIndex stays 0 when there is no data, which pins a right move at index 0.
            int maximumIndex = 0;
            {
                IGraphData graphData2 = graphData != null ? graphData.FirstOrDefault() : null;
                if (graphData2 != null)
                {
                    maximumIndex = graphData2.Length - 1;
                }
            }


            if (step > 0)
            {
                switch (direction)
                {
                    case CursorMoveDirection.Left://左クソル
                        if ((newIndex1 -= count = step) < 0)
                        {
                            newIndex1 = 0;
                            newIndex2 = width;
                        }
                        else
                        {
                            newIndex2 -= count;
                        }
                        break;

                    case CursorMoveDirection.Right://右クソル
                        if ((newIndex2 += count = step) > maximumIndex)
                        {
                            newIndex2 = maximumIndex;
                            newIndex1 = newIndex2 - width;
                        }
                        else
                        {
                            newIndex1 += count;
                        }
                        break;

                    default:
                        return false;
                }
            }
            else
            {
                switch (direction)
                {
                    case CursorMoveDirection.Left://左クソル
                        newIndex1 = 0;
                        newIndex2 = newIndex1 + width;
                        break;

                    case CursorMoveDirection.Right://右クソル
                        newIndex2 = maximumIndex;
                        newIndex1 = newIndex2 - width;
                        break;

                    default:
                        return false;
                }
            }




            // Final clamp of each end. The method reports true whatever SetIndex returns.
            if (newIndex1 < 0)
            {
                newIndex1 = 0;
            }
            if (newIndex2 > maximumIndex)
            {
                newIndex2 = maximumIndex;
            }



            SetIndex(newIndex1, newIndex2, owner, notifyChange);

            return true;
        }

        protected override bool OnSynchronize(
            ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            if (sourceCursor == null)
            {
                return false;
            }

            IDoubleIndexCursor doubleIndexCursor = sourceCursor as IDoubleIndexCursor;
            if (doubleIndexCursor == null)
            {
                return false;
            }


            // Passing true for synchronizing marks the owner notification as caused by another
            // cursor.
            return SetIndexEx(doubleIndexCursor.Index1, doubleIndexCursor.Index2, owner, notifyChange, true);
        }


        public int Index1
        {
            get
            {
                return index1;
            }
        }

        public int Index2
        {
            get
            {
                return index2;
            }
        }

        public int Width
        {
            get
            {
                return Math.Abs(Index2 - index1);
            }
        }


        /// <summary>
        /// A center exists only when the distance is even: 3 and 7 give 5, while 3 and 8 return
        /// false with index -1.
        /// </summary>
        public bool TryGetCenter(out int index)
        {
            index = -1;

            if (index1 < 0)
            {
                return false;
            }
            if (index2 < 0)
            {
                return false;
            }

            if (index1 == index2)
            {
                index = index1;
                return true;

            }

            // When x1 and x2 is not the same.
            int temp = Math.Min(index1, index2);
            int width = Width;

            int remainder = 0;
            int intermediate = Math.DivRem(width, 2, out remainder);

            if (remainder == 0)
            {
                index = temp + intermediate;
                return true;
            }



            return false;
        }


        public bool SetIndex(int index1, int index2, ICursorContainer owner, bool notifyChange)
        {
            return SetIndexEx(
                index1, index2, owner, notifyChange, false);
        }



        private bool SetIndexEx(
            int index1, int index2, ICursorContainer owner, bool notifyChange, bool synchronizing)
        {
            // Returns false for an unchanged pair, so the owner is not notified again, and for a
            // reversed pair, which leaves the position as it was.
            if ((this.index1 == index1) && (this.index2 == index2))
            {
                return false;
            }

            if (index1 > index2)
            {
                return false;
            }

            this.index1 = index1;
            this.index2 = index2;



            ICursorContainerInternal cursorContainerInternal = owner as ICursorContainerInternal;
            if (cursorContainerInternal != null)
            {
                cursorContainerInternal.OnCursorPositionChanged(this, notifyChange, synchronizing);
            }



            return true;
        }
        //--------------------------------------------------------------
    }
}
