namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows.Media;

    /// <summary>
    /// Provides a IGraphData collection, to be fixed for tuning/overlaping curve algorithm with minimal effort.
    /// </summary>
    public class GraphDataCollection : FixedCollection<IGraphData>, IGraphDataCollection
    {
        /// <summary>
        /// Every collection is built through this constructor, so all factory methods return
        /// instances the base class has taken its items from.
        /// </summary>
        private GraphDataCollection(IEnumerable<IGraphData> items)
            : base(items)
        {
        }

        /// <summary>
        /// Gets an <see cref="IGraphDataCollection"/> instace with no items inside.
        /// </summary>
        public static IGraphDataCollection Empty
        {
            // A new instance is built on every read, so two reads of Empty are never the same
            // reference.
            get { return new GraphDataCollection(new IGraphData[] { }); }
        }

        /// <summary>
        /// Creates a <see cref="IGraphDataCollection"/> instance with the same items of source enumerable.
        /// </summary>
        /// <param name="source">An enumerable collection to copy the items from.</param>
        /// <returns>A <see cref="IGraphDataCollection"/> instance with the same items of source enumerable.</returns>
        public static IGraphDataCollection Create(IEnumerable<IGraphData> source)
        {
            if (source == null)
            {
                return GraphDataCollection.Empty;
            }

            return new GraphDataCollection(source);
        }

        /// <summary>
        /// Creates a <see cref="IGraphDataCollection"/> instance with the sigle parameter if not null or empty <see cref="IGraphDataCollection"/> otherwise.
        /// </summary>
        /// <param name="sigle">The item to create the collection instance with, or null to return an empty <see cref="IGraphDataCollection"/>.</param>
        /// <returns>A <see cref="IGraphDataCollection"/> instance with the same items of source enumerable.</returns>
        public static IGraphDataCollection Create(IGraphData sigle)
        {
            if (sigle == null)
            {
                return GraphDataCollection.Empty;
            }

            return GraphDataCollection.Create(new IGraphData[] { sigle });
        }

        /// <summary>
        /// Creates a <see cref="IGraphDataCollection"/> instance with all items of the existing collection that are not contained in the source collection.
        /// </summary>
        public static IGraphDataCollection Subtract(IGraphDataCollection existingCollection, IEnumerable<IGraphData> source)
        {
            if (existingCollection == null)
            {
                return null;
            }

            // Returning the same instance for empty inputs lets callers compare references to tell
            // that nothing was removed.
            if (!existingCollection.Any())
            {
                return existingCollection;
            }

            if (source == null)
            {
                return existingCollection;
            }

            if (!source.Any())
            {
                return existingCollection;
            }

            // Matching uses source.Contains, so items are compared by the source's equality and
            // not by Id; order of the existing collection is kept.
            LinkedList<IGraphData> subtracted = new LinkedList<IGraphData>();
            foreach (IGraphData data in existingCollection)
            {
                // Contains is evaluated once per existing item, so a lazy source is enumerated
                // again each time.
                if (!source.Contains(data))
                {
                    subtracted.AddLast(data);
                }
            }

            return new GraphDataCollection(subtracted);
        }

        /// <summary>
        /// Creates a <see cref="IGraphDataCollection"/> instance that merges the graph collection items from the two passed graph collection parameters
        /// checking the inner items Id to detect duplicates and replace them by the source list object.
        /// </summary>
        public static IGraphDataCollection Merge(IGraphDataCollection existingCollection, IEnumerable<IGraphData> source)
        {
            if (existingCollection == null && source == null)
            {
                DebugSettings.Trace("GraphDataCollection.Merge both existingCollection and source is empty. Returning empty");
                return GraphDataCollection.Empty;
            }
            else if (existingCollection == null && source != null)
            {
                DebugSettings.Trace("GraphDataCollection.Merge existingCollection is null. Returning full source");
                return new GraphDataCollection(source.ToList());
            }
            else if (source == null && existingCollection != null)
            {
                DebugSettings.Trace("GraphDataCollection.Merge source is null. Returning existingCollection");
                return existingCollection;
            }
            else if (!existingCollection.Any() && source.Any())
            {
                DebugSettings.Trace("GraphDataCollection.Merge empty existingCollection with full source");
                return new GraphDataCollection(source);
            }
            else if (existingCollection.Any() && !source.Any())
            {
                DebugSettings.Trace("GraphDataCollection.Merge full existingCollection with empty source");
                return existingCollection;
            }

            // Only items with a non-empty Id are merged by key; an Id repeated inside
            // existingCollection keeps its last item.
            Dictionary<Guid, IGraphData> wellKnown = new Dictionary<Guid, IGraphData>();

            foreach (IGraphData ri in existingCollection)
            {
                if (Guid.Empty != ri.Id)
                {
                    wellKnown[ri.Id] = ri;
                }
            }

            foreach (IGraphData gd in source)
            {
                if (Guid.Empty != gd.Id)
                {
                    // A source item with the same Id replaces the existing one, so the source wins
                    // on duplicates, e.g. existing {A1, B} and source {A2} give {A2, B}.
                    if (wellKnown.ContainsKey(gd.Id))
                    {
                        wellKnown[gd.Id] = gd;
                    }
                    else
                    {
                        wellKnown.Add(gd.Id, gd);
                    }
                }
            }

            // Keyed items come first in dictionary order, then unkeyed existing items, then
            // unkeyed source items.
            LinkedList<IGraphData> union = new LinkedList<IGraphData>(wellKnown.Values);
            foreach (IGraphData ri in existingCollection)
            {
                if (Guid.Empty == ri.Id)
                {
                    union.AddLast(ri);
                }
            }

            foreach (IGraphData gd in source)
            {
                if (Guid.Empty == gd.Id)
                {
                    union.AddLast(gd);
                }
            }

            // Distinct drops the same unkeyed reference appearing in both inputs, so it is added
            // only once.
            GraphDataCollection graphDataCollection = new GraphDataCollection(union.Distinct());

            if (DebugSettings.IsTraceEnabledCached)
            {
                DebugSettings.Trace(string.Format("GraphDataCollection.Merge returning Count={0}", graphDataCollection.Count));
            }

            return graphDataCollection;
        }

        /// <summary>
        /// Creates an <see cref="IGraphDataCollection"/> instance removing the first item of the param collection and
        /// adding it at the end of the new collection instance.
        /// </summary>
        /// <param name="collection">The graph data collection to be used as base to a shuffle operation.</param>
        /// <returns>A new Instance of <see cref="IGraphDataCollection"/> with the first item of the param collection
        /// removed from the index 0 to the last index of the collection instance.
        /// How in: null if null in <see cref="IGraphDataCollection">collection</see>,
        /// the same instance if <see cref="IGraphDataCollection">collection</see> has at most one item
        /// and a new <see cref="IGraphDataCollection"/> for any other case.</returns>
        public static IGraphDataCollection Shuffle(IGraphDataCollection collection)
        {
            if (collection == null)
            {
                return null;
            }

            // Empty and one-item collections are returned unchanged since rotating them has no
            // effect.
            if (collection.Count <= 1)
            {
                return collection;
            }

            // Rotates left by one, e.g. {A, B, C} becomes {B, C, A}.
            LinkedList<IGraphData> newCollection = new LinkedList<IGraphData>(collection.SkipFirst());
            newCollection.AddLast(collection.First());
            return new GraphDataCollection(newCollection);
        }

        /// <summary>
        /// Tries to obtains the <see cref="RangeSingle"/> instance from the specified <see cref="IGraphDataCollection"/>.
        /// </summary>
        /// <param name="dataCollection">The graph data collection to get the range from.</param>
        /// <param name="useLevel">True to use level axis,
        /// False to use the horizontal data axis.</param>
        /// <param name="range">If success a <see cref="RangeSingle"/> instance that represent
        /// the available range or <see cref="RangeSingle.Empty"/> on failure cases.</param>
        /// <returns>True when success or False otherwise.</returns>
        public static bool TryGetRange(IGraphDataCollection dataCollection, bool useLevel, out RangeSingle range)
        {
            // The out value is set first so every false return leaves range as Empty.
            range = RangeSingle.Empty;
            if (dataCollection == null)
            {
                return false;
            }

            if (dataCollection.IsEmpty)
            {
                return false;
            }

            // Starting at the infinities lets the first finite value replace both bounds; if they
            // stay infinite, no curve gave a usable value.
            float min = float.PositiveInfinity;
            float max = float.NegativeInfinity;

            foreach (IGraphData data in dataCollection)
            {
                if (data != null)
                {
                    float gdMin = float.NaN;
                    float gdMax = float.NaN;
                    if (useLevel)
                    {
                        float[] dataValues = data.GetValues();
                        // Level mode takes the bounds of the curve values; curves whose min/max
                        // cannot be read are skipped.
                        if (Normalize.GetArrayMinMax(dataValues, out gdMin, out gdMax))
                        {
                            if (gdMin < min)
                            {
                                min = gdMin;
                            }

                            if (gdMax > max)
                            {
                                max = gdMax;
                            }
                        }
                    }
                    else
                    {
                        IDataAxis dataAxis = data.Axis;
                        if (dataAxis == null)
                        {
                            // A curve without an axis is measured on an index axis built from its
                            // length.
                            dataAxis = new IndexDataAxis(data.Length);
                        }

                        gdMin = dataAxis.Minimum;
                        gdMax = dataAxis.Maximum;

                        // Non-numeric axis bounds are ignored so one curve cannot make the whole
                        // range unusable.
                        if (gdMin.IsNumber() && gdMin < min)
                        {
                            min = gdMin;
                        }

                        if (gdMax.IsNumber() && gdMax > max)
                        {
                            max = gdMax;
                        }
                    }
                }
            }

            // False when no curve contributed, for example all items are null.
            if (float.IsInfinity(min) || float.IsInfinity(max))
            {
                return false;
            }

            range = new RangeSingle(min, max);
            return true;
        }

        /// <summary>
        /// Creates an <see cref="IGraphDataCollection"/> instance according to a specified property value.
        /// </summary>
        /// <param name="dataCollection">The graph data collection to be used as base for the filtering operation.</param>
        /// <param name="propertyName">The property name to lookup values in.</param>
        /// <param name="value">The property value to search for in the collection.</param>
        /// <returns>A new Instance of <see cref="IGraphDataCollection"/> with the items whose property matches the value.
        /// Null in case of dataCollection as null and the same collection when nothing matches.</returns>
        public static IGraphDataCollection QueryPropertyValue(IGraphDataCollection dataCollection, string propertyName, object value)
        {
            if (dataCollection == null)
            {
                return null;
            }

            if (dataCollection.IsEmpty)
            {
                return dataCollection;
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                return dataCollection;
            }

            if (value == null)
            {
                return dataCollection;
            }

            // An empty string counts as no filter, like a null value.
            if (value.GetType() == typeof(string) && string.IsNullOrEmpty((string)value))
            {
                return dataCollection;
            }

            LinkedList<IGraphData> querySortedList = new LinkedList<IGraphData>();
            foreach (IGraphData data in dataCollection)
            {
                object propVal;
                if (data.PropertyMap.GetValue(propertyName, out propVal))
                {
                    if (propVal != null)
                    {
                        // Matching uses the stored value's Equals, so the type must match as well,
                        // e.g. a boxed int 1 does not equal a boxed long 1.
                        if (propVal.Equals(value))
                        {
                            querySortedList.AddLast(data);
                        }
                    }
                }
            }

            if (querySortedList.Any())
            {
                return new GraphDataCollection(querySortedList);
            }

            // When nothing matches the input collection comes back unfiltered, not an empty one,
            // so callers cannot tell "no match" from "no filter" by content.
            return dataCollection;
        }

        /// <summary>
        /// Gets a value indicating whether this collection instance does not have any items inside.
        /// </summary>
        public bool IsEmpty
        {
            get { return !this.Any(); }
        }

        /// <summary>
        /// Creates an enumerator where the first item is removed.
        /// </summary>
        /// <returns>An enumerator starting from index 1 to the last item in this collection instance.</returns>
        public IEnumerable<IGraphData> SkipFirst()
        {
            return this.Skip(1);
        }

        /// <summary>
        /// Performs an action for each item inside this collection instance.
        /// </summary>
        /// <param name="action">The action to invoke on each iteration.</param>
        public void ForEach(Action<IGraphData> action)
        {
            foreach (IGraphData data in this)
            {
                action.Invoke(data);
            }
        }

        /// <summary>
        /// Creates a new collection with a clone of each item.
        /// </summary>
        public object Clone()
        {
            LinkedList<IGraphData> clone = new LinkedList<IGraphData>();
            foreach (IGraphData data in this)
            {
                // A clone that is not an IGraphData ends up as a null item.
                clone.AddLast(data.Clone() as IGraphData);
            }

            return new GraphDataCollection(clone);
        }

        /// <summary>
        /// Verifies if both GraphDataCollection are equal.
        /// </summary>
        public static bool Equals(IGraphDataCollection col1, IGraphDataCollection col2)
        {
            if (col1 == null && col2 == null)
            {
                return true;
            }

            if (col1 == null && col2 != null)
            {
                return false;
            }

            if (col1 != null && col2 == null)
            {
                return false;
            }

            // Equality is ordered: the same items in a different order are not equal.
            if (col1.Count != col2.Count)
            {
                return false;
            }

            for (int i = 0; i < col1.Count; i++)
            {
                if (!GraphData.Equals(col1[i], col2[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }

    [DebuggerDisplay("IsBold = {isBold}")]
    internal class GraphStyle : IGraphStyle
    {
        private readonly GraphRenderStyle renderStyle;
        private readonly bool isBold;
        private readonly bool isHot;
        private readonly Color color = Colors.Black;

        public GraphStyle(GraphRenderStyle renderStyle, Color color, bool isBold, bool isHot)
        {
            this.renderStyle = renderStyle;
            this.color = color;
            this.isBold = isBold;
            this.isHot = isHot;
        }

        public GraphStyle(Color color, bool isBold, bool isHot)
            : this(GraphRenderStyle.Curve, color, isBold, isHot)
        {
        }

        public GraphStyle(Color color, bool isBold)
            : this(color, isBold, false)
        {
        }

        public GraphStyle(GraphRenderStyle renderStyle, Color color)
            : this(renderStyle, color, false, false)
        {
        }

        public GraphRenderStyle RenderStyle
        {
            get { return this.renderStyle; }
        }

        public bool IsBold
        {
            get { return this.isBold; }
        }

        public bool IsHot
        {
            get { return this.isHot; }
        }

        public Color Color
        {
            get { return this.color; }
        }
    }

    #region GraphStyleCollection

    [DebuggerDisplay("Count = {Count}")]
    internal class GraphStyleCollection : IGraphStyleCollectionInternal
    {
        private readonly IList<IGraphStyle> internalList;
        private readonly IDictionary<Color, int> colorMap;

        public GraphStyleCollection(IList<IGraphStyle> list)
        {
            this.colorMap = new Dictionary<Color, int>();

            if (list != null)
            {
                this.internalList = new List<IGraphStyle>(list);

                // The first style with a given colour wins, so GetWithColor returns the lowest
                // index for repeated colours.
                for (int i = 0; i < list.Count; i++)
                {
                    if (!this.colorMap.Keys.Contains(list[i].Color))
                    {
                        this.colorMap.Add(list[i].Color, i);
                    }
                }
            }
            else
            {
                this.internalList = new List<IGraphStyle>();
            }
        }

        public static IGraphStyleCollection Empty
        {
            get { return new GraphStyleCollection(new IGraphStyle[] { }); }
        }

        public static IGraphStyleCollection Create(
            IGraphDataCollection dataCollection,
            GraphColors colors,
            GraphRenderStyle renderStyle,
            GraphRenderStyle overlayedRenderStyle,
            int selectedIndex)
        {
            if (dataCollection == null || dataCollection.IsEmpty)
            {
                return GraphStyleCollection.Empty;
            }

            if (null == colors)
            {
                return GraphStyleCollection.Empty;
            }

            int internalCount = dataCollection.Count;
            Color[] colorsArray = new Color[internalCount];
            int firstIndex = 0;
            int lastIndex = 0;
            // firstIndex is the slot in the data; lastIndex counts only curves that fall back to
            // the palette, so reference and explicitly coloured curves do not use up palette
            // entries.
            foreach (IGraphData data in dataCollection)
            {
                if (data.IsReference())
                {
                    colorsArray[firstIndex] = colors.ReferenceCurve;
                }
                else
                {
                    Color gtColor;
                    if (colors.GetGraphColor(data, out gtColor))
                    {
                        colorsArray[firstIndex] = gtColor;
                    }
                    else
                    {
                        colorsArray[firstIndex] = colors.GetGraphColor(lastIndex++);
                    }
                }

                firstIndex++;
            }

            // Runs after all colours are assigned, before any style is built from them.
            ColorManager.ValidateUniqueColors(colorsArray);

            // The first curve gets the main render style and all later ones the overlay style; the
            // collection is known to be non-empty here.
            List<IGraphStyle> styles = new List<IGraphStyle>(internalCount)
            {
                new GraphStyle(renderStyle, colorsArray[0], false, false)
            };

            for (int i = 1; i < internalCount; i++)
            {
                styles.Add(new GraphStyle(overlayedRenderStyle, colorsArray[i], false, false));
            }

            GraphStyleCollection collection = new GraphStyleCollection(styles);
            // An out-of-range index leaves every style non-bold; no owner is passed, so no change
            // notification is raised.
            if (selectedIndex >= 0 && selectedIndex <= (collection.Count - 1))
            {
                collection.SetBold(selectedIndex, true, null);
            }

            return collection;
        }

        /// <summary>
        /// The cached styles are removed as they are read, so a second call returns false until
        /// SetCachedStyles runs again.
        /// </summary>
        public static bool GetCachedStylesOnce(object data, out IGraphStyleCollection graphStyles)
        {
            graphStyles = null;
            CompositeGraphData composite = data as CompositeGraphData;
            if (composite == null)
            {
                return false;
            }

            IGraphStyleCollection cached;
            if (!composite.InternalPropertyMap.GetValue<IGraphStyleCollection>(PropertyMap.GraphStyle, out cached))
            {
                return false;
            }

            composite.InternalPropertyMap.Remove(PropertyMap.GraphStyle);
            graphStyles = cached;
            return true;
        }

        public static bool SetCachedStyles(object data, IGraphStyleCollection graphStyles)
        {
            CompositeGraphData composite = data as CompositeGraphData;
            if (composite == null)
            {
                return false;
            }

            composite.InternalPropertyMap.SetValue(PropertyMap.GraphStyle, graphStyles);
            return true;
        }

        public bool IsEmpty
        {
            get { return !this.internalList.Any(); }
        }

        public IGraphStyle GetAt(int index)
        {
            if (index < 0)
            {
                return null;
            }

            if (!this.internalList.Any())
            {
                return null;
            }

            if (index > this.internalList.Count - 1)
            {
                return null;
            }

            return this.internalList[index];
        }

        public IGraphStyle GetBold(out int index)
        {
            index = -1;
            // Only the first bold style is found; index is -1 when none is bold.
            IGraphStyle bold = this.FirstOrDefault(style => style.IsBold);
            if (bold != null)
            {
                index = this.internalList.IndexOf(bold);
            }

            return bold;
        }

        public IGraphStyle GetWithColor(Color color, out int index)
        {
            index = -1;
            if (!this.colorMap.Keys.Contains(color))
            {
                return null;
            }

            // The colour map is built in the constructor and not updated by SetColor, so after a
            // colour change it can point at an index whose style has a different colour.
            index = this.colorMap[color];
            return this.internalList[index];
        }

        public bool SetBold(int index, bool isBold, IGraphStyleContainer owner)
        {
            return this.SetBold(index, isBold, owner, false, false);
        }

        public bool SetHot(int index, bool isHot, IGraphStyleContainer owner)
        {
            IGraphStyle style = this.GetAt(index);
            if (style == null)
            {
                return false;
            }

            // Returns false and sends no notification when nothing changes.
            if (style.IsHot == isHot)
            {
                return false;
            }

            // Styles are immutable, so a change replaces the list entry with a new style.
            GraphStyle newStyle = new GraphStyle(style.RenderStyle, style.Color, style.IsBold, isHot);
            this.internalList[index] = newStyle;
            IGraphStyleContainerInternal internalCont = owner as IGraphStyleContainerInternal;
            if (internalCont != null)
            {
                internalCont.OnGraphStyleHotChanged(newStyle, index, false);
            }

            return true;
        }

        public bool SetColor(int index, Color color, IGraphStyleContainer owner)
        {
            IGraphStyle style = this.GetAt(index);
            if (style == null)
            {
                return false;
            }

            if (style.Color == color)
            {
                return false;
            }

            GraphStyle newStyle = new GraphStyle(style.RenderStyle, color, style.IsBold, style.IsHot);
            this.internalList[index] = newStyle;
            IGraphStyleContainerInternal internalCont = owner as IGraphStyleContainerInternal;
            if (internalCont != null)
            {
                internalCont.OnGraphStyleColorChanged(newStyle, index, false);
            }

            return true;
        }

        public bool SetRenderStyle(int index, GraphRenderStyle renderStyle)
        {
            return false;
        }

        public bool ClearBold(int skipIndex, IGraphStyleContainer owner)
        {
            return this.ClearBold(skipIndex, owner, false, false);
        }

        public bool ClearHot(IGraphStyleContainer owner)
        {
            // Every entry is replaced, but the result is true only if at least one was hot; no
            // owner is notified.
            bool hasChanged = false;
            for (int i = 0; i < this.internalList.Count; i++)
            {
                var current = this.internalList[i];
                this.internalList[i] = new GraphStyle(current.RenderStyle, current.Color, current.IsBold, false);
                if (current.IsHot)
                {
                    hasChanged = true;
                }
            }

            return hasChanged;
        }

        public int Count
        {
            get { return this.internalList.Count; }
        }

        public bool SetBold(int index, bool isBold, IGraphStyleContainer owner, bool synchronizing, bool pendingStyleChangeExists)
        {
            IGraphStyle style = this.GetAt(index);
            if (style == null)
            {
                return false;
            }

            if (style.IsBold == isBold)
            {
                return false;
            }

            GraphStyle newStyle = new GraphStyle(style.RenderStyle, style.Color, isBold, style.IsHot);
            this.internalList[index] = newStyle;
            IGraphStyleContainerInternal internalCont = owner as IGraphStyleContainerInternal;
            if (internalCont != null)
            {
                internalCont.OnGraphStyleBoldChanged(newStyle, index, synchronizing, pendingStyleChangeExists);
            }

            return true;
        }

        public bool ClearBold(int skipIndex, IGraphStyleContainer owner, bool synchronizing, bool pendingStyleChangeExists)
        {
            IGraphStyle currentBold = this.internalList.FirstOrDefault(x => x.IsBold);
            if (currentBold == null)
            {
                return false;
            }

            int currentIndex = this.internalList.IndexOf(currentBold);

            // The skip index keeps the wanted style bold, so clearing before setting a new bold
            // does not undo a reselection.
            if (currentIndex == skipIndex)
            {
                return false;
            }

            GraphStyle newStyle = new GraphStyle(currentBold.RenderStyle, currentBold.Color, false, currentBold.IsHot);
            this.internalList[currentIndex] = newStyle;
            IGraphStyleContainerInternal internalCont = owner as IGraphStyleContainerInternal;
            if (internalCont != null)
            {
                internalCont.OnGraphStyleBoldChanged(newStyle, currentIndex, synchronizing, pendingStyleChangeExists);
            }

            return true;
        }

        public IEnumerator<IGraphStyle> GetEnumerator()
        {
            return this.internalList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        object ICloneable.Clone()
        {
            // The list is copied, but the style objects are shared between the collections.
            return new GraphStyleCollection(this.internalList);
        }
    }
    #endregion // GraphStyleCollection
}
