/*
 * Hosts a list of legend items, bound through its DataContext, and turns item commands into
 * selection changes and edits of the surrounding graph's data. The select and toggle commands, and
 * SelectItemWithColor, go through HandleSelectItem or HandleToggleItem, which set IsSelected
 * across the collection and raise SelectionChanged or SelectionClicked. Delete, copy and paste
 * find the nearest CompositeGraph ancestor and act on its CompositeGraphData, with the clipboard
 * carrying XML text. After the template is applied, the items control's first Loaded event hooks
 * the AutoUniformGrid panel so that column changes come out as LayoutChanged, and Dispose unhooks
 * it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public class Legends : Control, IContextMenuSupport, IDisposable
    {
        public delegate void LayoutChangedEventHandler(object sender, LegendLayoutChangedEventArgs e);
        public delegate void SelectionChangedEventHandler(object sender, LegendSelectionChangedEventArgs e);
        public delegate void SelectionClickedEventHandler(object sender, LegendSelectionClickedEventArgs e);
        /// <summary>
        /// When false (the default), selecting is disabled while the collection holds exactly one
        /// item; see CanExecuteSelectLegend.
        /// </summary>
        public static DependencyProperty CanSingleSelectProperty;
        public static DependencyProperty IsKeyboardFocusWithinHostProperty;
        private bool disposed;
        /// <summary>
        /// Both properties default to false; the style key override makes WPF look up the theme
        /// style keyed by Legends rather than the Control style.
        /// </summary>
        static Legends()
        {
            Legends.CanSingleSelectProperty = DependencyProperty.Register("CanSingleSelect", typeof(bool), typeof(Legends), new PropertyMetadata(false));
            Legends.IsKeyboardFocusWithinHostProperty = DependencyProperty.Register("IsKeyboardFocusWithinHost", typeof(bool), typeof(Legends), new PropertyMetadata(false));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Legends), new FrameworkPropertyMetadata(typeof(Legends)));
        }
        public Legends()
        {
            // Select and toggle share one CanExecute check, while delete and copy are always
            // enabled, and paste depends on the clipboard holding parseable graph XML.
            base.CommandBindings.Add(new CommandBinding(Commands.SelectLegend, new ExecutedRoutedEventHandler(SelectLegendCommandExecuted), new CanExecuteRoutedEventHandler(CanExecuteSelectLegend)));
            base.CommandBindings.Add(new CommandBinding(Commands.ToggleLegend, new ExecutedRoutedEventHandler(ToggleLegendCommandExecuted), new CanExecuteRoutedEventHandler(CanExecuteSelectLegend)));
            base.CommandBindings.Add(new CommandBinding(Commands.DeleteLegend, new ExecutedRoutedEventHandler(DeleteLegendCommandExecuted), new CanExecuteRoutedEventHandler(CompositeCommands.CanExecuteAlways)));
            base.CommandBindings.Add(new CommandBinding(Commands.CopyLegend, new ExecutedRoutedEventHandler(CopyLegendCommandExecuted), new CanExecuteRoutedEventHandler(CompositeCommands.CanExecuteAlways)));
            base.CommandBindings.Add(new CommandBinding(Commands.PasteLegend, new ExecutedRoutedEventHandler(PasteLegendCommandExecuted), new CanExecuteRoutedEventHandler(CanExecutePasteLegend)));
            // The control itself never takes keyboard focus or shows a focus rectangle.
            base.Focusable = false;
            base.FocusVisualStyle = null;
            // The menu starts empty and is filled per item in OnContextMenuOpening; clearing this
            // property to null turns that filling off.
            base.ContextMenu = new ContextMenu();
        }
        public event LayoutChangedEventHandler LayoutChanged;
        public event SelectionChangedEventHandler SelectionChanged;
        public event SelectionClickedEventHandler SelectionClicked;
        public bool CanSingleSelect
        {
            get
            {
                return (bool)base.GetValue(Legends.CanSingleSelectProperty);
            }
            set
            {
                base.SetValue(Legends.CanSingleSelectProperty, value);
            }
        }
        public bool IsKeyboardFocusWithinHost
        {
            get
            {
                return (bool)base.GetValue(Legends.IsKeyboardFocusWithinHostProperty);
            }
            set
            {
                base.SetValue(Legends.IsKeyboardFocusWithinHostProperty, value);
            }
        }
        protected void NotifySelectionChanged(ILegendItem item, bool pendingSelection)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new LegendSelectionChangedEventArgs(item, pendingSelection));
            }
        }
        protected void NotifySelectionClicked(ILegendItem item)
        {
            if (this.SelectionClicked != null)
            {
                this.SelectionClicked(this, new LegendSelectionClickedEventArgs(item));
            }
        }
        protected void NotifyLayoutChanged(int newColumns)
        {
            if (this.LayoutChanged != null)
            {
                this.LayoutChanged(this, new LegendLayoutChangedEventArgs(newColumns, 0));
            }
        }
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return null;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Only the template part named "itemsControl" is hooked, since its panel is reachable
            // only after it has loaded.
            ItemsControl itemsControl = this.GetItemsControl();
            if (itemsControl != null)
            {
                itemsControl.Loaded += new RoutedEventHandler(this.OnItemsControlLoaded);
            }
        }
        /// <summary>
        /// Selects or toggles the first item whose Color equals the given color, returning false if
        /// there is no LegendItemCollection, it is empty or no color matches; otherwise it returns
        /// the handler's result.
        /// </summary>
        internal bool SelectItemWithColor(Color color, bool toggle)
        {
            LegendItemCollection legendItemCollection = base.DataContext as LegendItemCollection;
            if (legendItemCollection == null)
            {
                return false;
            }
            if (!legendItemCollection.Any<ILegendItem>())
            {
                return false;
            }
            ILegendItem legendItem = legendItemCollection.FirstOrDefault((ILegendItem x) => x.Color == color);
            if (legendItem == null)
            {
                return false;
            }
            if (!toggle)
            {
                return this.HandleSelectItem(legendItem);
            }
            return this.HandleToggleItem(legendItem);
        }
        /// <summary>
        /// Rebuilds the menu for the item under the mouse each time it opens, found through the
        /// DataContext of the clicked element.
        /// </summary>
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            base.OnContextMenuOpening(e);
            if (base.ContextMenu == null)
            {
                return;
            }
            FrameworkElement frameworkElement = e.OriginalSource as FrameworkElement;
            if (frameworkElement == null)
            {
                return;
            }
            ILegendItem legendItem = frameworkElement.DataContext as ILegendItem;
            if (legendItem == null)
            {
                return;
            }
            base.ContextMenu.Items.Clear();
            // Copy, paste and delete are offered only while WPF trace output is enabled; otherwise
            // the event is marked handled, which keeps the menu from opening at all.
            if (DebugSettings.IsTraceEnabled)
            {
                base.ContextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("Copy", Commands.CopyLegend, legendItem, this));
                // Paste gets a null parameter because it reads its content from the clipboard, not
                // from the item.
                base.ContextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("Paste", Commands.PasteLegend, null, this));
                base.ContextMenu.Items.Add(ContextMenuBuilder.CreateMenuItem("Delete", Commands.DeleteLegend, legendItem, this));
                e.Handled = false;
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Runs once: the handler removes itself before looking for the AutoUniformGrid, so
        /// reloading the items control does not subscribe ColumnsChanged again.
        /// </summary>
        private void OnItemsControlLoaded(object sender, RoutedEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }
            itemsControl.Loaded -= new RoutedEventHandler(this.OnItemsControlLoaded);
            AutoUniformGrid autoUniformGrid = VisualFinder.FindFirstVisualChildOfType<AutoUniformGrid>(sender as DependencyObject);
            if (autoUniformGrid != null)
            {
                autoUniformGrid.ColumnsChanged += new AutoUniformGrid.ColumnsChangedEventHandler(this.OnItemsPanelColumnsChanged);
            }
        }
        private void OnItemsPanelColumnsChanged(object sender, int newColumns)
        {
            this.NotifyLayoutChanged(newColumns);
        }
        /// <summary>
        /// Any point tested against this element counts as a hit on the control, so empty or
        /// transparent areas still receive mouse input.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return new PointHitTestResult(this, hitTestParameters.HitPoint);
        }
        private ItemsControl GetItemsControl()
        {
            if (base.Template == null)
            {
                return null;
            }
            return base.Template.FindName("itemsControl", this) as ItemsControl;
        }
        /// <summary>
        /// Removes the graph data at the item's Index from the nearest CompositeGraph's data; this
        /// relies on legend Index matching positions in CompositeGraphData.Data.
        /// </summary>
        private void DeleteLegendCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            ILegendItem legendItem = e.Parameter as ILegendItem;
            if (legendItem == null)
            {
                return;
            }
            CompositeGraph compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph == null)
            {
                return;
            }
            CompositeGraphData compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
            if (compositeGraphData == null)
            {
                return;
            }
            IGraphData graphData = compositeGraphData.Data[legendItem.Index];
            if (graphData == null)
            {
                return;
            }
            compositeGraphData.SubstractData(new IGraphData[]
            {
                graphData
            });
        }
        private void CopyLegendCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            ILegendItem legendItem = e.Parameter as ILegendItem;
            if (legendItem == null)
            {
                return;
            }
            CompositeGraph compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph == null)
            {
                return;
            }
            CompositeGraphData compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
            if (compositeGraphData == null)
            {
                return;
            }
            IGraphData graphData = compositeGraphData.Data[legendItem.Index];
            if (graphData == null)
            {
                return;
            }
            // Only graph data that can write itself as XML is copied; an empty XML string leaves
            // the clipboard unchanged.
            IXmlPersist xmlPersist = graphData as IXmlPersist;
            if (xmlPersist == null)
            {
                return;
            }
            string text = xmlPersist.ToXml();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Clipboard.SetText(text);
        }
        /// <summary>
        /// Parses the clipboard text with the second argument false and merges the resulting graph
        /// data into the nearest CompositeGraph's data; it returns quietly if parsing fails or no
        /// graph is found.
        /// </summary>
        private void PasteLegendCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IGraphData graphData;
            if (!GraphData.CreateFromXml(Clipboard.GetText(), false, out graphData))
            {
                return;
            }
            CompositeGraph compositeGraph = VisualFinder.FindFirstVisualParentOfType<CompositeGraph>(this);
            if (compositeGraph == null)
            {
                return;
            }
            CompositeGraphData compositeGraphData = compositeGraph.DataContext as CompositeGraphData;
            if (compositeGraphData == null)
            {
                return;
            }
            compositeGraphData.MergeData(new IGraphData[]
            {
                graphData
            });
        }
        /// <summary>
        /// Re-reads and parses the clipboard each time WPF queries the command, with the second
        /// argument true, so paste is enabled only while the clipboard holds text that parses.
        /// </summary>
        private void CanExecutePasteLegend(object sender, CanExecuteRoutedEventArgs e)
        {
            IGraphData graphData;
            e.CanExecute = GraphData.CreateFromXml(Clipboard.GetText(), true, out graphData);
            e.Handled = true;
        }
        /// <summary>
        /// For example, a collection with one item and CanSingleSelect false disables select and
        /// toggle; two or more items, or CanSingleSelect true, enable them for any non-null item
        /// parameter.
        /// </summary>
        private void CanExecuteSelectLegend(object sender, CanExecuteRoutedEventArgs e)
        {
            ILegendItem legendItem = e.Parameter as ILegendItem;
            if (legendItem == null)
            {
                e.CanExecute = false;
            }
            else
            {
                LegendItemCollection legendItemCollection = base.DataContext as LegendItemCollection;
                if (legendItemCollection == null || !legendItemCollection.Any<ILegendItem>())
                {
                    e.CanExecute = false;
                }
                else if (legendItemCollection.Count == 1 && !this.CanSingleSelect)
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = true;
                }
            }
            e.Handled = true;
        }
        private void SelectLegendCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only commands handled through this control's own bindings change selection.
            if (sender != this)
            {
                return;
            }
            this.HandleSelectItem(e.Parameter as ILegendItem);
        }
        private void ToggleLegendCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (sender != this)
            {
                return;
            }
            this.HandleToggleItem(e.Parameter as ILegendItem);
        }
        /// <summary>
        /// Clears every other item without raising events, flips the target, and raises one
        /// SelectionChanged for the target with pendingSelection false. For example, toggling an
        /// already selected B leaves nothing selected and reports B.
        /// </summary>
        private bool HandleToggleItem(ILegendItem item)
        {
            if (item == null)
            {
                return false;
            }
            LegendItemCollection legendItemCollection = base.DataContext as LegendItemCollection;
            if (legendItemCollection == null)
            {
                return false;
            }
            foreach (ILegendItem current in legendItemCollection)
            {
                if (current != item)
                {
                    current.IsSelected = false;
                }
            }
            item.IsSelected = !item.IsSelected;
            this.NotifySelectionChanged(item, false);
            return true;
        }
        /// <summary>
        /// Keeps a single selection. If A is selected and B is chosen, A is cleared with
        /// SelectionChanged(A, true), because a new selection follows, and then B is set with
        /// SelectionChanged(B, false). Choosing the already selected A changes nothing and raises
        /// SelectionClicked(A).
        /// </summary>
        private bool HandleSelectItem(ILegendItem item)
        {
            if (item == null)
            {
                return false;
            }
            LegendItemCollection legendItemCollection = base.DataContext as LegendItemCollection;
            if (legendItemCollection == null)
            {
                return false;
            }
            foreach (ILegendItem current in legendItemCollection)
            {
                if (current != item && current.IsSelected)
                {
                    current.IsSelected = false;
                    // Computed per cleared item but depends only on the target, which is not yet
                    // modified inside this loop.
                    bool pendingSelection = !item.IsSelected;
                    this.NotifySelectionChanged(current, pendingSelection);
                }
            }
            if (!item.IsSelected)
            {
                item.IsSelected = true;
                this.NotifySelectionChanged(item, false);
            }
            else
            {
                this.NotifySelectionClicked(item);
            }
            return true;
        }
        /// <summary>
        /// When a new item collection arrives, scrolls the container of its SelectedItem into view.
        /// The items control is found by a visual tree search here, not by the template name used
        /// elsewhere.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "DataContext")
            {
                ILegendItemCollection legendItemCollection = base.DataContext as ILegendItemCollection;
                if (legendItemCollection != null)
                {
                    ILegendItem selectedItem = legendItemCollection.SelectedItem;
                    if (selectedItem != null)
                    {
                        ItemsControl itemsControl = VisualFinder.FindFirstVisualChildOfType<ItemsControl>(this);
                        if (itemsControl != null)
                        {
                            ContentPresenter contentPresenter = itemsControl.ItemContainerGenerator.ContainerFromItem(selectedItem) as ContentPresenter;
                            if (contentPresenter != null)
                            {
                                contentPresenter.BringIntoView();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds nothing to the given menu and reports 0 whether or not dryRun is set.
        /// </summary>
        public int MergeMenu(ContextMenu contextMenu, bool dryRun)
        {
            return 0;
        }
        /// <summary>
        /// Detaches the column handler from the panel found in the current template; the disposed
        /// flag makes later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            ItemsControl itemsControl = this.GetItemsControl();
            if (itemsControl != null)
            {
                AutoUniformGrid autoUniformGrid = VisualFinder.FindFirstVisualChildOfType<AutoUniformGrid>(itemsControl);
                if (autoUniformGrid != null)
                {
                    autoUniformGrid.ColumnsChanged -= new AutoUniformGrid.ColumnsChangedEventHandler(this.OnItemsPanelColumnsChanged);
                }
            }
            this.disposed = true;
        }
    }
}
