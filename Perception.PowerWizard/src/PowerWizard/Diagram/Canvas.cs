/*
 * Draws the block diagram of the setup's diagram and turns mouse clicks into a selection. Each
 * item's cell (column, row) is mapped to a rectangle in unscaled units by GetBlockRectangle and
 * GetConnectorRectangle. OnPaint and HitTest both rely on those rectangles: painting shifts by the
 * scroll offset and then scales by the zoom, and hit testing undoes the same steps, so the two
 * must change together. The canvas subscribes to the diagram's block and efficiency-block
 * collections, so any change resizes the scroll area, repaints, and drops a selection whose item
 * was removed. A selection change raises ActiveObjectChanged with the old and new object.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Raised when the selected diagram item changes.
    /// </summary>
    internal delegate void ActiveObjectChangedEventHandler(object oldActiveObject, object newActiveObject);

    /// <summary>
    /// The drawing of the setup's block diagram: blocks at their column/row with their image and
    /// name, their input (left) and output (right) connectors, the wires between connectors and
    /// the efficiency blocks on the row below. A click selects the item under the mouse (the
    /// active object); a double click asks for its properties.
    /// </summary>
    internal class Canvas : UserControl
    {
        /// <summary>
        /// Each diagram item occupies a cell of CellWidth by CellHeight unscaled units. A block is
        /// a BlockSize square, centred horizontally in its cell and 10 units below the cell's top.
        /// Connectors are ConnectorSize circles on the block's sides.
        /// </summary>
        const int CellWidth = 160;
        const int CellHeight = 130;
        const int BlockSize = 90;
        const int ConnectorSize = 12;

        /// <summary>
        /// The setup whose diagram is drawn. When it is null nothing is drawn, because Blocks and
        /// EfficiencyBlocks then yield empty sequences.
        /// </summary>
        IPWSetup _powerWizardSetup;
        object _activeObject;
        double _zoom = 1.0;

        internal event ActiveObjectChangedEventHandler ActiveObjectChanged;
        internal event EventHandler ActiveObjectDoubleClicked;

        public Canvas()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            AutoScroll = true;
        }

        /// <summary>
        /// Unhooks from the previous diagram before the setup is replaced, so the old collections
        /// stop calling OnDiagramChanged, and then hooks the new one. The selection is cleared,
        /// which raises ActiveObjectChanged if something was selected, and the scroll area is
        /// recomputed.
        /// </summary>
        internal void SetupControl(IPWSetup powerWizardSetup, PowerWizardUserControl powerWizardUserControl)
        {
            HookDiagram(false);
            _powerWizardSetup = powerWizardSetup;
            HookDiagram(true);
            ActiveObject = null;
            UpdateScrollSize();
            Invalidate();
        }

        /// <summary>
        /// The selected block, measurement point (connector) or efficiency block (null for none).
        /// </summary>
        internal object ActiveObject
        {
            get { return _activeObject; }
            set
            {
                // Reference comparison: assigning the current object again neither repaints nor
                // raises ActiveObjectChanged. The repaint moves the blue highlight to the new
                // item.
                if (_activeObject != value)
                {
                    object old = _activeObject;
                    _activeObject = value;
                    Invalidate();
                    ActiveObjectChanged?.Invoke(old, value);
                }
            }
        }

        /// <summary>
        /// Selects <paramref name="activeObject"/> (the diagram itself selects nothing); the
        /// container, when given, is scrolled into view.
        /// </summary>
        internal void SetActiveObjects(object activeObject, BlockContainer blockContainer)
        {
            ActiveObject = activeObject is IPWDiagram ? null : activeObject;
            if (blockContainer != null)
            {
                Rectangle bounds = blockContainer.Bounds;
                // AutoScrollPosition is set with positive offsets scaled by the zoom. At zoom 2, a
                // block at (355, 140) scrolls the view to (710, 280).
                AutoScrollPosition = new Point((int)(bounds.Left * _zoom), (int)(bounds.Top * _zoom));
            }
        }

        /// <summary>
        /// Where <paramref name="block"/> is drawn; null for a block not on the diagram.
        /// </summary>
        internal BlockContainer GetBlockContainerForBlock(IPWBlock block)
        {
            // Null when the block is null, has no location, or is not among the diagram's drawn
            // blocks. The rectangle is in unscaled units.
            return block?.Location != null && Blocks.Contains(block) ? new BlockContainer(block, GetBlockRectangle(block.Location)) : null;
        }

        /// <summary>
        /// Scale of the drawing (1 = 100 %).
        /// </summary>
        internal double Zoom
        {
            get { return _zoom; }
            set
            {
                // Clamped to 0.25–4, so 5 becomes 4 and 0.1 becomes 0.25. The scroll area then
                // follows the new scale.
                _zoom = Math.Max(0.25, Math.Min(4.0, value));
                UpdateScrollSize();
                Invalidate();
            }
        }

        /// <summary>
        /// The heights at which the splitter below the canvas may rest: the bottom of each diagram
        /// row (efficiency row included).
        /// </summary>
        internal List<int> SplitterVerticalPositions()
        {
            // Positions are scaled to control pixels: three rows at zoom 1.5 give 195, 390 and
            // 585. With no items RowCount is 0 and the list is empty.
            int rows = RowCount;
            return Enumerable.Range(1, rows).Select(r => (int)(r * CellHeight * _zoom)).ToList();
        }

        /// <summary>
        /// The name shown for a diagram item.
        /// </summary>
        internal static string GetDisplayName(object item)
        {
            // A null item matches no case and yields the empty string.
            switch (item)
            {
                case IPWBlock block:
                    return block.Name;
                case IPWMeasurementPoint measurementPoint:
                    return measurementPoint.Identifier;
                case IPWEfficiencyBlock efficiencyBlock:
                    return efficiencyBlock.Name;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Items without a location are left out of drawing, hit testing and sizing. A missing
        /// setup, diagram or collection yields an empty sequence.
        /// </summary>
        IEnumerable<IPWBlock> Blocks => _powerWizardSetup?.Diagram?.Blocks?.Where(b => b?.Location != null) ?? Enumerable.Empty<IPWBlock>();

        IEnumerable<IPWEfficiencyBlock> EfficiencyBlocks => _powerWizardSetup?.Diagram?.EfficiencyBlocks?.Where(b => b?.Location != null) ?? Enumerable.Empty<IPWEfficiencyBlock>();

        /// <summary>
        /// The highest row index plus one, taken over blocks and efficiency blocks; 0 when there
        /// are none.
        /// </summary>
        int RowCount => Blocks.Select(b => b.Location.Item2 + 1).Concat(EfficiencyBlocks.Select(b => b.Location.Item2 + 1)).DefaultIfEmpty(0).Max();

        /// <summary>
        /// Subscribes or unsubscribes OnDiagramChanged on both diagram collections. For a setup
        /// without a diagram it does nothing.
        /// </summary>
        void HookDiagram(bool hook)
        {
            var diagram = _powerWizardSetup?.Diagram;
            if (diagram == null)
            {
                return;
            }

            if (hook)
            {
                diagram.Blocks.CollectionChanged += OnDiagramChanged;
                diagram.EfficiencyBlocks.CollectionChanged += OnDiagramChanged;
            }
            else
            {
                diagram.Blocks.CollectionChanged -= OnDiagramChanged;
                diagram.EfficiencyBlocks.CollectionChanged -= OnDiagramChanged;
            }
        }

        void OnDiagramChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If the selected item was among the removed ones, the selection is cleared so it no
            // longer refers to it.
            if (e.OldItems != null && e.OldItems.Contains(_activeObject))
            {
                ActiveObject = null;
            }
            UpdateScrollSize();
            Invalidate();
        }

        void UpdateScrollSize()
        {
            // Columns are counted like rows: the highest column index plus one. Items in columns
            // 0–2 and rows 0–1 at zoom 1 need 480 by 260 pixels.
            int columns = Blocks.Select(b => b.Location.Item1 + 1).Concat(EfficiencyBlocks.Select(b => b.Location.Item1 + 1)).DefaultIfEmpty(0).Max();
            AutoScrollMinSize = new Size((int)(columns * CellWidth * _zoom), (int)(RowCount * CellHeight * _zoom));
        }

        /// <summary>
        /// Where an item of the given cell is drawn, unscaled.
        /// </summary>
        static Rectangle GetBlockRectangle(Tuple<int, int> location)
        {
            // Cell (2, 1) gives x = 2*160 + 35 = 355 and y = 130 + 10 = 140, a 90 by 90 square.
            return new Rectangle(location.Item1 * CellWidth + (CellWidth - BlockSize) / 2, location.Item2 * CellHeight + 10, BlockSize, BlockSize);
        }

        static Rectangle GetConnectorRectangle(IPWBlock block, IPWBlockConnector connector)
        {
            Rectangle blockRect = GetBlockRectangle(block.Location);
            bool input = block.Inputs.Contains(connector);
            var side = input ? block.Inputs : block.Outputs;
            int index = side.IndexOf(connector);
            // Connectors are spread evenly down their side. With two inputs, the first is centred
            // a third of the way down, at top + 30 - 6 = top + 24. Inputs sit just left of the
            // block and outputs just right of it.
            int y = blockRect.Top + (index + 1) * blockRect.Height / (side.Count + 1) - ConnectorSize / 2;
            int x = input ? blockRect.Left - ConnectorSize : blockRect.Right;
            return new Rectangle(x, y, ConnectorSize, ConnectorSize);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The scroll offset is applied before the scale, so everything below draws in unscaled
            // cell coordinates; HitTest reverses both steps.
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform((float)_zoom, (float)_zoom);

            // Wires are drawn before blocks so the blocks and connectors cover their ends. A link
            // is drawn only while visiting its source output, and only if its destination's block
            // has a location. It runs from the output's right centre to the input's left centre.
            using (var linkPen = new Pen(Color.DimGray, 2))
            {
                foreach (IPWBlock block in Blocks)
                {
                    foreach (IPWBlockConnector output in block.Outputs)
                    {
                        foreach (IPWBlockConnectorLink link in output.Connections.Where(l => l?.Source == output && l.Destination?.Block?.Location != null))
                        {
                            Rectangle from = GetConnectorRectangle(block, output);
                            Rectangle to = GetConnectorRectangle(link.Destination.Block, link.Destination);
                            g.DrawLine(linkPen, from.Right, from.Top + from.Height / 2, to.Left, to.Top + to.Height / 2);
                        }
                    }
                }
            }

            foreach (IPWBlock block in Blocks)
            {
                Rectangle rect = GetBlockRectangle(block.Location);
                // The image is decoded anew and disposed on every paint. Without image data the
                // block shows only its frame.
                using (Image image = ToImage(block.LargeImage))
                {
                    if (image != null)
                    {
                        g.DrawImage(image, rect);
                    }
                }
                // Reference comparison with the selection picks the border colour, style and
                // width.
                bool active = block == _activeObject;
                BlockContainer.DrawRoundedRect(rect, active ? Color.DodgerBlue : Color.Gray, Color.Transparent, BlockContainer.GetBorderStyle(active), g, BlockContainer.GetBorderWidth(active), true);
                DrawName(g, block.Name, rect);

                foreach (IPWBlockConnector connector in block.InAndOutputs)
                {
                    Rectangle c = GetConnectorRectangle(block, connector);
                    // Green marks a valid connector and orange-red an invalid one. A selected
                    // measurement point gets a blue ring 2 units wider than the connector.
                    g.FillEllipse(connector.Valid ? Brushes.ForestGreen : Brushes.OrangeRed, c);
                    if (connector.MeasurementPoint == _activeObject)
                    {
                        g.DrawEllipse(Pens.DodgerBlue, Rectangle.Inflate(c, 2, 2));
                    }
                }
            }

            foreach (IPWEfficiencyBlock efficiencyBlock in EfficiencyBlocks)
            {
                Rectangle rect = GetBlockRectangle(efficiencyBlock.Location);
                // Efficiency blocks use the top half of a block square, 45 units tall; HitTest
                // uses the same rectangle.
                rect.Height = BlockSize / 2;
                g.FillRectangle(efficiencyBlock.Valid ? Brushes.Honeydew : Brushes.MistyRose, rect);
                g.DrawRectangle(efficiencyBlock == _activeObject ? Pens.DodgerBlue : Pens.Gray, rect);
                DrawName(g, efficiencyBlock.Name, rect);
            }
        }

        void DrawName(Graphics g, string name, Rectangle rect)
        {
            // The text area starts 2 units below the shape, reaches 20 units past each side, and
            // is two font lines tall, with the text centred.
            var nameRect = new RectangleF(rect.Left - 20, rect.Bottom + 2, rect.Width + 40, Font.Height * 2);
            using (var format = new StringFormat { Alignment = StringAlignment.Center })
            {
                g.DrawString(name ?? string.Empty, Font, Brushes.Black, nameRect, format);
            }
        }

        static Image ToImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }

            try
            {
                using (var stream = new MemoryStream(bytes))
                {
                    // The Bitmap copy lets the stream be disposed, since an image from
                    // Image.FromStream needs its stream open for its lifetime. Data that is not an
                    // image raises ArgumentException and yields null.
                    return new Bitmap(Image.FromStream(stream));
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The item drawn at a point of the control: a connector's measurement point, a block or an
        /// efficiency block.
        /// </summary>
        internal object HitTest(Point location)
        {
            // This is the inverse of the paint transform. AutoScrollPosition is negative when
            // scrolled, so a click at (100, 50) with scroll (-200, 0) at zoom 2 maps to (150, 25).
            var p = new Point((int)((location.X - AutoScrollPosition.X) / _zoom), (int)((location.Y - AutoScrollPosition.Y) / _zoom));
            foreach (IPWBlock block in Blocks)
            {
                // For each block, its connectors are tried before the block itself, with a hit
                // area enlarged by 2 units on each side. A connector hit returns that connector's
                // measurement point and ends the search. Efficiency blocks are tried only when no
                // block or connector matched.
                IPWBlockConnector connector = block.InAndOutputs.FirstOrDefault(c => Rectangle.Inflate(GetConnectorRectangle(block, c), 2, 2).Contains(p));
                if (connector != null)
                {
                    return connector.MeasurementPoint;
                }
                if (GetBlockRectangle(block.Location).Contains(p))
                {
                    return block;
                }
            }
            return EfficiencyBlocks.FirstOrDefault(b =>
            {
                Rectangle rect = GetBlockRectangle(b.Location);
                rect.Height = BlockSize / 2;
                return rect.Contains(p);
            });
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A click on empty space selects nothing.
            ActiveObject = HitTest(e.Location);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ActiveObject = HitTest(e.Location);
            // A double click on empty space clears the selection but raises no
            // ActiveObjectDoubleClicked.
            if (ActiveObject != null)
            {
                ActiveObjectDoubleClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking stops the diagram's collections from holding and calling into the
                // disposed control.
                HookDiagram(false);
                _powerWizardSetup = null;
            }
            base.Dispose(disposing);
        }
    }
}
