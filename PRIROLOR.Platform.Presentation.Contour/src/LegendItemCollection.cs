/*
 * Builds and refreshes legend entries for plotted graph data. Rebuild walks the data and style
 * collections together, creating one item per kept data entry from the data's name, the style's
 * color, bold and hot flags, and warning, info and icon text from the data's property map. The
 * static update methods then change existing items in place, copying names and map text from data,
 * and selection and preview flags from styles, matching items to entries by position. Every entry
 * point returns early, or returns Empty, when given a null collection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Media;
using System.Collections;
using System.Collections.Concurrent;

namespace PRIROLOR.Platform.Presentation.Contour
{
    [DebuggerDisplay("Count = {Count}")]
    class LegendItemCollection : FixedCollection<ILegendItem>, ILegendItemCollection
    {
        public LegendItemCollection(IEnumerable<ILegendItem> list): base(list)
        {
        }

        /// <summary>
        /// Each read creates a new empty instance, so callers never share one object.
        /// </summary>
        public static ILegendItemCollection Empty => new LegendItemCollection(new ILegendItem[] {});

        /// <summary>
        /// Returns the first item whose IsSelected is set, or null when none is set or the
        /// collection is empty.
        /// </summary>
        public  ILegendItem SelectedItem => this.FirstOrDefault(x => x.IsSelected);

        /// <summary>
        /// Shared worker for the public overloads; it sets Name whenever an item exists, and
        /// changes the other fields only when a property map is given.
        /// </summary>
        private static void UpdateNameWarningInfoUser(ILegendItem legendItem, string name, IPropertyMap map)
        {
            if (legendItem == null) return;

            legendItem.Name = name;

            if (map != null)
            {
                Color color;
                if (map.GetValue(PropertyMap.DotColor, out color))
                {
                    legendItem.Color = color;
                }
                // Warning, Info and UserIcon are overwritten with null when absent; Color is kept
                // unless the map holds a DotColor.
                legendItem.Warning = map.GetValueOrNull<string>(PropertyMap.Warning);
                legendItem.Info = map.GetValueOrNull<string>(PropertyMap.Info);
                legendItem.UserIcon = map.GetValueOrNull<string>(PropertyMap.UserIcon);
            }
        }

        /// <summary>
        /// An empty collection gives a null item from FirstOrDefault, which the worker ignores.
        /// </summary>
        public static void UpdateNameWarningInfoUser(ILegendItemCollection itemCollection, string name, IPlotData plotData)
        {
            if (itemCollection == null) return;
            if (plotData == null) return;

            // Only the first legend item is updated.
            UpdateNameWarningInfoUser(itemCollection.FirstOrDefault(), name, plotData.PropertyMap);
        }

        public static void UpdateNameWarningInfoUser(ILegendItemCollection itemCollection, IGraphDataCollection dataCollection)
        {
            if (itemCollection == null) return;
            if (dataCollection == null) return;
            // The counter i advances only for referenced data, the same filter Rebuild applies
            // before numbering items.
            int i = 0;
            foreach (IGraphData data in dataCollection)
            {
                if (!data.HasReference())
                    continue;

                // Pairs referenced data and items by position; this relies on the indexer accepting indexes
                // past the end.
                UpdateNameWarningInfoUser(itemCollection[i], data.Name, data.PropertyMap);
                i++;
            }
        }

        public static void UpdateSelection(ILegendItemCollection itemCollection, IGraphStyleCollection styleCollection)
        {
            if (itemCollection == null) return;
            if (styleCollection == null) return;

            // The counter i advances for every style, even when its item is null, so each later
            // style still lands on its own position.
            int i = 0;
            foreach (IGraphStyle style in styleCollection)
            {
                // Items are matched to styles by position, so both collections must be in the same
                // order.
                ILegendItem item = itemCollection[i];
                if (item != null)
                    item.IsSelected = style.IsBold;
                i++;
            }
        }

        public static void UpdatePreview(ILegendItemCollection itemCollection, IGraphStyleCollection styleCollection)
        {
            if (itemCollection == null) return;
            if (styleCollection == null) return;

            int i = 0;
            foreach (IGraphStyle style in styleCollection)
            {
                // This is the same positional walk as UpdateSelection, copying IsHot into
                // IsPreview instead of IsBold into IsSelected.
                ILegendItem item = itemCollection[i];
                if (item != null)
                    item.IsPreview = style.IsHot;
                i++;
            }
        }

        public static ILegendItemCollection Rebuild(IGraphDataCollection dataCollection, IGraphStyleCollection styleCollection)
        {
            // Missing or empty input yields an empty collection rather than null.
            if (dataCollection == null) return Empty;
            if (styleCollection == null) return Empty;
            if (!dataCollection.Any()) return Empty;
            if (!styleCollection.Any()) return Empty;

            LinkedList<ILegendItem> legendItemList = new LinkedList<ILegendItem>();

            // The index only advances for data that is kept, so both the style lookup and the
            // stored index count kept entries, not positions in dataCollection.
            int index = 0;
            // Example: data [A referenced, B unreferenced, C referenced] with styles [S0, S1]
            // gives A with S0 at index 0 and C with S1 at index 1, producing two items.
            foreach (IGraphData data in dataCollection)
            {
                if (data == null) continue;

                if (!data.HasReference())
                    continue;

                string name = data.Name;

                IGraphStyle style = styleCollection?.GetAt(index);
                // A missing style skips this data without advancing index, so the next kept data
                // asks for the same style slot again.
                if (style == null)
                    continue;

                // Here the color comes from the style, while the update path later takes it from
                // DotColor in the property map.
                Color color = style.Color;
                string warning = data.PropertyMap.GetValueOrNull<string>(PropertyMap.Warning);
                string info = data.PropertyMap.GetValueOrNull<string>(PropertyMap.Info);
                string userIcon = data.PropertyMap.GetValueOrNull<string>(PropertyMap.UserIcon);

                // Legend items get an empty Guid key.
                ILegendItem legendItem = new LegendItem(Guid.Empty, name, color, style.IsBold, style.IsHot, index, warning, info, userIcon);
                legendItemList.AddLast(legendItem);

                index++;
            }

            // The items keep the order of dataCollection, and each item's stored index equals its
            // position in this result.
            return new LegendItemCollection(legendItemList);
        }
    }
}
