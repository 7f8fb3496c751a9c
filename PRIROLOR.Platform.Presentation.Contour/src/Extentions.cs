using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

namespace PRIROLOR.Platform.Presentation.Contour
{
    /// <summary>
    /// Contour UI Extentions class. 
    /// </summary>
    public static class Extentions
    {
        /// <summary>
        /// Attempts to serialize the source to xml.
        /// </summary>
        /// <param name="xmlPersist">The source object.</param>
        /// <param name="xml">The xml output.</param>
        /// <returns>True if xml is serialized otherwise false.</returns>
        public static bool TryToXml(this IXmlPersist xmlPersist, out string xml)
        {
            // The out value is cleared before the null check, so it is always assigned. An empty
            // or null string from ToXml counts as failure.
            xml = null;
            if (xmlPersist == null) return false;
            xml = xmlPersist.ToXml();
            return !string.IsNullOrEmpty(xml);
        }

        /// <summary>
        /// Attempts to serialize the source to xml.
        /// </summary>
        /// <param name="xmlPersist">The source object.</param>
        /// <param name="xml">The xml output.</param>
        /// <returns>True if xml is serialized otherwise false.</returns>
        public static bool TryToXml(this IXmlPersist xmlPersist, out XElement xml)
        {
            xml = null;
            string xmlString;
            // The string overload handles a null source. Nothing is parsed unless a non-empty
            // string came back.
            if (!xmlPersist.TryToXml(out xmlString)) return false;

            // Malformed XML is swallowed here, so the method returns false with xml still null.
            try
            {
                var d = XDocument.Parse(xmlString);
                // Only the root element is handed out; the declaration and any top-level comments
                // are dropped.
                xml = d.Root;
                return true;
            }
            catch (XmlException)
            {
            }

            return false;
        }

        /// <summary>
        /// Gets the absolute cursor position.
        /// </summary>
        /// <param name="args">The <see cref="ContextMenuEventArgs"/> instance that contains the event data.</param>        
        /// <returns>Cursor position.</returns>
        public static Point CursorPosition(this ContextMenuEventArgs args)
        {
            // This is the point exactly as the event reports it, with no translation to any
            // element.
            return new Point(args.CursorLeft, args.CursorTop);
        }

        /// <summary>
        /// Gets the relative refering <see cref="UIElement"/>Cursor position.
        /// </summary>
        /// <param name="args">The <see cref="ContextMenuEventArgs"/> instance that contains the event data.</param>
        /// <param name="relativeTo">The <see cref="UIElement"/> to present cursor relative to.</param>
        /// <returns>Cursor position.</returns>
        public static Point CursorPosition(this ContextMenuEventArgs args, UIElement relativeTo)
        {
            Point cursorPosition = args.CursorPosition();

            // The point is only translated when the event source is a UIElement. Otherwise the
            // untranslated point comes back, which may not be relative to relativeTo.
            var source = args.OriginalSource as UIElement;
            if (source != null)
            {
                return source.TranslatePoint(cursorPosition, relativeTo);
            }

            return cursorPosition;
        }

        /// <summary>
        /// Gets the mapped valued on either success or on failure null. 
        /// </summary>
        /// <typeparam name="T">The type on the expected value.</typeparam>
        /// <param name="map">The <see cref="IPropertyMap"/> enumerator.</param>
        /// <param name="name">The key to retrieve value.</param>        
        /// <returns>The value or null.</returns>
        public static T GetValueOrNull<T>(this IPropertyMap map, string name) where T : class
        {
            T value = null;
            // A failed lookup yields null even if GetValue wrote something into value.
            return !map.GetValue(name, out value) ? null : value;
        }

        /// <summary>
        /// Checks the <see cref="ContextMenu"/> object having an <see cref="ICommand"/> item.
        /// </summary>
        /// <param name="menu">The <see cref="ContextMenu"/> object.</param>
        /// <param name="cmd">The <see cref="ICommand"/> item.</param>
        /// <returns>True if object is found otherwise false.</returns>
        public static bool HasMenuItemWithCmd(this ContextMenu menu, ICommand cmd)
        {
            if (menu == null) return false;
            if (menu.Items == null) return false;

            // Only direct MenuItem children are checked, not nested submenus. Commands are
            // compared by reference.
            foreach (var item in menu.Items)
            {
                var menuitem = item as MenuItem;
                if (menuitem == null) continue;
                if (menuitem.Command == cmd) return true;
            }

            return false;
        }

        /// <summary>
        /// Remove a <see cref="UIElement"/> from <see cref="UIElementCollection"/> by name.
        /// </summary>
        /// <param name="collection">The collection of <see cref="UIElement"/>.</param>
        /// <param name="name">The name of element.</param>
        /// <returns>True if removed otherwise false.</returns>
        public static bool RemoveWithName(this UIElementCollection collection, string name)
        {
            // Only the first element with a matching name is removed. Returning at once also stops
            // the enumeration right after the collection is changed.
            foreach (UIElement element in collection)
            {
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement == null) continue;
                if (frameworkElement.Name.Equals(name))
                {
                    collection.Remove(element);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a <see cref="UIElement"/> from <see cref="UIElementCollection"/> by name.
        /// </summary>
        /// <param name="collection">The collection of <see cref="UIElement"/>.</param>
        /// <param name="name">The name of element.</param>
        /// <returns>The element if found otherwise null.</returns>
        public static UIElement GetWithName(this UIElementCollection collection, string name)
        {
            foreach (UIElement element in collection)
            {
                var frameworkElement = element as FrameworkElement;
                if (frameworkElement == null) continue;
                // This returns the first match; later elements with the same name are not
                // reachable here.
                if (frameworkElement.Name.Equals(name))
                {
                    return element;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a position hover with in panel.
        /// </summary>
        /// <param name="element">The source <see cref="FrameworkElement"/>.</param>
        /// <param name="p">The position relative to element.</param>
        /// <returns>Position.</returns>
        public static Point GetClippedPosition(this FrameworkElement element, Point p)
        {
            // A NaN size or coordinate returns the input point unchanged, not clamped.
            if (double.IsNaN(element.ActualWidth)) return p;
            if (double.IsNaN(element.ActualHeight)) return p;

            double x = p.X;
            double y = p.Y;

            if (double.IsNaN(x)) return p;
            if (double.IsNaN(y)) return p;

            // The point is clamped to the last pixel inside the element. With a width of 200, x =
            // 250 becomes 199 and x = -5 becomes 0.
            if (x < 0) x = 0;
            if (x > element.ActualWidth - 1) x = element.ActualWidth - 1;

            if (y < 0) y = 0;
            if (y > element.ActualHeight - 1) y = element.ActualHeight - 1;

            return new Point(x, y);
        } 

        /// <summary>
        /// Adds a range of data to the end of list.
        /// </summary>
        /// <typeparam name="T">Any type.</typeparam>
        /// <param name="self">The source linked list.</param>
        /// <param name="range">The source range.</param>
        public static void AddLastRange<T>(this LinkedList<T> self, IEnumerable<T> range)
        {
            // A null list or a null range is a silent no-op. Items are appended in enumeration
            // order.
            if (self == null) return;
            if (range == null) return;

            foreach (T item in range)
            {
                self.AddLast(item);
            }
        }

        /// <summary>
        /// Determines whether the specified value is number.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if value is number; otherwise false.</returns>
        public static bool IsNumber(this float value)
        {
            // Both positive and negative infinity count as not a number, as does NaN.
            if (float.IsInfinity(value)) return false;
            if (float.IsNaN(value)) return false;
            return true;
        }

        /// <summary>
        /// Determines whether specified axis limits has been changed from inital configuration.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if value is initialized by user; otherwise false.</returns>
        public static bool IsUserSet(this AxisLimitOrigin value)
        {
            // Only Scroll and Fixed count as user-set. Every other origin, including Initial, does
            // not.
            return value == AxisLimitOrigin.Scroll
                || value == AxisLimitOrigin.Fixed;
        }

        /// <summary>
        /// Determines whether specified graph data alignment is complex or real ordered pair.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if it is even alignment; otherwise false.</returns>
        public static bool IsPair(this DataAlignment value)
        {
            // Complex and RealXRealY both carry two values per point. Every other alignment
            // returns false.
            return value == DataAlignment.Complex 
                || value == DataAlignment.RealXRealY;
        }

        /// <summary>
        /// Determines whether specified complex mode has dual variant.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if it is a dual mode; otherwise false.</returns>
        public static bool IsDual(this ComplexMode value)
        {
            // MagnitudePhase, MagnitudeReal, MagnitudeImaginary and RealImaginary are the dual
            // modes. Magnitude alone is not.
            return value == ComplexMode.MagnitudePhase
                || value == ComplexMode.MagnitudeReal
                || value == ComplexMode.MagnitudeImaginary
                || value == ComplexMode.RealImaginary;
        }

        /// <summary>
        /// Determines whether specified complex mode has magnitude value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>True if it has a magnitude value; otherwise false.</returns>
        public static bool HasMagnitude(this ComplexMode value)
        {
            // Plain Magnitude counts here but is not dual. RealImaginary is dual but has no
            // magnitude.
            return value == ComplexMode.Magnitude
                || value == ComplexMode.MagnitudePhase
                || value == ComplexMode.MagnitudeReal
                || value == ComplexMode.MagnitudeImaginary;
        }

        /// <summary>
        /// Converts to graph data collection to its pair variant.
        /// </summary>
        /// <param name="first">The first source.</param>
        /// <returns>Graph pair collection.</returns>
        public static IGraphDataCollectionPair ToPair(this IGraphDataCollection first)
        {
            return new GraphDataCollectionPair(first);
        }

        /// <summary>
        /// Determines whether specified graph collection pair object is empty.
        /// </summary>
        /// <param name="pair">The target source.</param>
        /// <returns>True if object is empty otherwise false.</returns>
        public static bool IsEmpty(this IGraphDataCollectionPair pair)
        {
            // A side that is null counts the same as a side with no items. The pair is empty only
            // when both sides are.
            if (pair.First != null && pair.First.Any()) return false;
            if (pair.Second != null && pair.Second.Any()) return false;
            return true;
        }

        /// <summary>
        /// Determines whether specified graph collection is symmetric.
        /// </summary>
        /// <param name="pair">The target source.</param>
        /// <returns>True if objects are symmetric otherwise false.</returns>
        public static bool IsSymmetric(this IGraphDataCollectionPair pair)
        {
            // Both sides must exist and have equal counts. Two empty collections count as
            // symmetric.
            return pair.First != null
                && pair.Second != null
                && pair.First.Count == pair.Second.Count;
        }

        /// <summary>
        /// Gets the counter part of specified index of graph data collection.
        /// </summary>
        /// <param name="pair">The target source.</param>
        /// <param name="first">The first source.</param>
        /// <returns>Counter part graph data if exists otherwise null value.</returns>
        public static IGraphData GetCounterPart(this IGraphDataCollectionPair pair, IGraphData first)
        {
            // Each missing or empty input yields null instead of an exception.
            if (first == null) return null;
            if (pair.First == null) return null;
            if (!pair.First.Any()) return null;
            if (pair.Second == null) return null;
            if (!pair.Second.Any()) return null;

            var exists = false;
            var index = 0;
            // The position of the first element that Equals the argument selects the counterpart.
            // Duplicates in First always map to the earliest index.
            foreach (var graphData in pair.First)
            {
                if (graphData.Equals(first))
                {
                    exists = true; 
                    break;
                }

                index++;
            }

            if (!exists) return null;
            // If Second is shorter than First, a match past its end has no counterpart.
            if (index > pair.Second.Count - 1) return null;

            return pair.Second[index];
        } 

        /// <summary>
        /// Determines whether specified graph data has complex alignment.
        /// </summary>
        /// <param name="data">The target data.</param>
        /// <returns>True if data object is complex otherwise false.</returns>
        public static bool IsComplex(this IGraphData data)
        {
            if (data == null) return false;
            return data.Alignment == DataAlignment.Complex;
        }
        
        /// <summary>
        /// Determines whether specified graph data contains reference curve configured in its property map.
        /// </summary>
        /// <param name="data">The target data.</param>
        /// <returns>True if data object is reference curve otherwise false.</returns>
        public static bool IsReference(this IGraphData data)
        {
            if (data == null) return false;
            bool value;
            // A missing or non-bool IsReference entry is read as false.
            if (data.PropertyMap.GetValue(PropertyMap.IsReference, out value)) return value;
            return false;
        }

        /// <summary>
        /// Determines whether specified graph data contains values.
        /// </summary>
        /// <param name="data">The target data.</param>
        /// <returns>True if data object has values (length grater than zero) otherwise false.</returns>
        public static bool HasValues(this IGraphData data)
        {
            if (data == null) return false;
            // LongLength is used so that data longer than int.MaxValue is still counted.
            return data.LongLength > 0;
        }

        /// <summary>
        /// Determines whether specified reference counted object has any referrences.
        /// </summary>
        /// <param name="data">The target object.</param>
        /// <returns>True if data refferenceed object <see cref="IReferenceCountedObject2"/> otherwise false.</returns>
        public static bool HasReference(this IGraphData data)
        {
            // Data that does not implement IReferenceCountedObject2 is reported as having no
            // reference.
            var refObject = data as IReferenceCountedObject2;
            if (refObject == null) return false;
            return refObject.HasReference;
        }

        /// <summary>
        /// Merges other map into specified property map.
        /// </summary>
        /// <param name="map">The target property map.</param>
        /// <param name="other">The other source.</param>
        /// <param name="exclude">The excluded property names.</param>
        public static void Merge(this IPropertyMap map, IPropertyMap other, IEnumerable<string> exclude = null)
        {
            // A null or empty source leaves map untouched.
            if (other == null) return;
            if (!other.Any()) return;

            foreach (var item in other)
            {
                // Values from other overwrite existing keys in map. Names in exclude are matched
                // with the default equality comparer.
                if (exclude == null || !exclude.Contains(item.Key))
                {
                    map.SetValue(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// Gets the left value of rectangle.
        /// </summary>
        /// <param name="value">The source rectangle.</param>
        /// <returns>Distance.</returns>
        public static int Left(this Int32Rect value)
        {
            return value.X;
        }

        /// <summary>
        /// Gets the top value of rectangle.
        /// </summary>
        /// <param name="value">The source rectangle.</param>
        /// <returns>Distance.</returns>
        public static int Top(this Int32Rect value)
        {
            return value.Y;
        }

        /// <summary>
        /// Gets the right value of rectangle.
        /// </summary>
        /// <param name="value">The source rectangle.</param>
        /// <returns>Distance.</returns>
        public static int Right(this Int32Rect value)
        {
            // Right is exclusive: X = 10 and Width = 5 give 15. The sum is unchecked int
            // arithmetic.
            return value.X + value.Width;
        }

        /// <summary>
        /// Gets the bottom value of rectangle.
        /// </summary>
        /// <param name="value">The source rectangle.</param>
        /// <returns>Distance.</returns>
        public static int Bottom(this Int32Rect value)
        {
            // Bottom is exclusive, in the same way as Right.
            return value.Y + value.Height;
        }

        /// <summary>
        /// Converts to filled style variant.
        /// </summary>
        /// <param name="style">The source style.</param>
        /// <returns>Filled style variant.</returns>
        public static GraphRenderStyle FilledVersion(this GraphRenderStyle style)
        {
            // LineCurve maps to FillCurve and InvertedBar maps to Bar. The filled styles map to
            // themselves, and any other style is returned unchanged.
            switch (style)
            {
                case GraphRenderStyle.LineCurve:
                case GraphRenderStyle.FillCurve:
                    return GraphRenderStyle.FillCurve;
                case GraphRenderStyle.InvertedBar:
                case GraphRenderStyle.Bar:
                    return GraphRenderStyle.Bar;
            }

            return style;
        }

        /// <summary>
        /// Copies with new origin.
        /// </summary>
        /// <param name="limits">The source limits.</param>
        /// <param name="origin">The new origin.</param>
        /// <returns>New object.</returns>
        public static AxisLimits Copy(this AxisLimits limits, AxisLimitOrigin origin)
        {
            if (limits == null) return null;
            // The stop value is kept; only the origin changes. Null limits give null.
            return limits.Copy(limits.StopValue, origin);
        }

        /// <summary>
        /// Converts to axis limits.
        /// </summary>
        /// <param name="axis">The source axis.</param>
        /// <returns>Axis limit.</returns>
        public static AxisLimits ToAxisLimits(this IDataAxis axis)
        {
            // Limits built from an axis are marked Initial, so IsUserSet is false for them.
            return AxisLimits.CreateFromDataAxis(axis, AxisLimitOrigin.Initial);
        }

        /// <summary>
        /// Gets the index of axis value.
        /// </summary>
        /// <param name="axis">The source axis.</param>
        /// <param name="value">The value to lookup.</param>
        /// <param name="index">The index.</param>
        /// <returns>True if value is found otherwise false.</returns>
        public static bool TryGetIndexOf(this IDataAxis axis, float value, out int index)
        {
            index = axis.GetIndexOf(value);
            // A negative index from GetIndexOf means not found.
            return index >= 0;
        }

        /// <summary>
        /// Gets the horizontal axis value.
        /// </summary>
        /// <param name="data">The source data.</param>        
        /// <returns>Horizontal data axis.</returns>
        public static DataAxis HorizontalDataAxis(this IPlotData data)
        {
            DataAxis value;
            return !data.GetHorizontalDataAxis(out value) ? null : value;
        }

        /// <summary>
        /// Gets the horizontal axis value.
        /// </summary>
        /// <param name="data">The source data.</param>
        /// <param name="dataAxis">The target axis value.</param>
        /// <returns>True if has axis horizontal axis, otherwise false.</returns>
        public static bool GetHorizontalDataAxis(this IPlotData data, out DataAxis dataAxis)
        {
            dataAxis = null;
            // Null data gives false with a null axis, and the property map is never touched.
            return data != null && data.PropertyMap.GetValue(PropertyMap.HorizontalDataAxis, out dataAxis);
        }

        /// <summary>
        /// Gets the vertical axis value.
        /// </summary>
        /// <param name="data">The source data.</param>        
        /// <returns>Vertical data axis.</returns>
        public static DataAxis VerticalDataAxis(this IPlotData data)
        {
            DataAxis value;
            return !data.GetVerticalDataAxis(out value) ? null : value;
        }

        /// <summary>
        /// Gets the vertical axis value.
        /// </summary>
        /// <param name="data">The source data.</param>
        /// <param name="dataAxis">The target axis value.</param>
        /// <returns>True if has axis vertical axis, otherwise false.</returns>
        public static bool GetVerticalDataAxis(this IPlotData data, out DataAxis dataAxis)
        {
            dataAxis = null;
            return data != null && data.PropertyMap.GetValue(PropertyMap.VerticalDataAxis, out dataAxis);
        }

        /// <summary>
        /// Gets the data axis range of horizontal axis.
        /// </summary>
        /// <param name="data">The source data.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="stopIndex">The length.</param>
        /// <param name="range">The desired range.</param>
        /// <returns>True on targeted succes otherwise false.</returns>
        public static bool GetHorizontalDataAxisRange(this IPlotData data, int startIndex, int stopIndex, out RangeSingle range)
        {
            range = RangeSingle.Empty;

            DataAxis dataAxis;
            // Without a horizontal axis, range stays RangeSingle.Empty.
            if (!data.GetHorizontalDataAxis(out dataAxis)) return false;

            // The range runs between the centre values of the two indices. It only counts as
            // success if the result is not empty.
            range = new RangeSingle(dataAxis.GetCenterValue(startIndex), dataAxis.GetCenterValue(stopIndex));
            return !range.IsEmpty;
        }

        /// <summary>
        /// Gets the data axis range of vertical axis.
        /// </summary>
        /// <param name="data">The source data.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="stopIndex">The length.</param>
        /// <param name="range">The desired range.</param>
        /// <returns>True on targeted succes otherwise false.</returns>
        public static bool GetVerticalDataAxisRange(this IPlotData data, int startIndex, int stopIndex, out RangeSingle range)
        {
            range = RangeSingle.Empty;

            DataAxis dataAxis;
            // Without a vertical axis, range stays RangeSingle.Empty.
            if (!data.GetVerticalDataAxis(out dataAxis)) return false;

            range = new RangeSingle(dataAxis.GetCenterValue(startIndex), dataAxis.GetCenterValue(stopIndex));
            return !range.IsEmpty;
        }
    
        /// <summary>
        /// The opposite direction.
        /// </summary>
        public static HorizontalAxisDir Reverse(this HorizontalAxisDir dir)
        {
            return dir == HorizontalAxisDir.LeftToRight ? HorizontalAxisDir.RightToLeft : HorizontalAxisDir.LeftToRight;
        }
    }
}
