/*
 * Base type for axis limits: each subclass supplies its axis type, start and stop values,
 * per-index values and copies. The base holds an origin, a user object and a unit postfix, all
 * fixed at construction, and gives default scrolling, scaling and tick operations that change
 * nothing. Limits persist as a single AxisLimits element whose type attribute selects the subclass
 * that CreateFromXml rebuilds. Equals compares the values shared by all kinds, then the extra
 * fields of time, relative-time and per-division limits. Static helpers classify limits as
 * user-set, initial, empty or default, and CreateFromDataAxis maps data axes to matching limits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PRIROLOR.Platform.Presentation.Contour.PerceptionClasses;

namespace PRIROLOR.Platform.Presentation.Contour
{
    public abstract class AxisLimits : ICloneable, IXmlPersist
    {
        private readonly AxisLimitOrigin origin;
        private readonly object userObject;
        private readonly string postFix;

        public abstract AxisType AxisType { get; }

        public abstract float StartValue { get; }

        public abstract float StopValue { get; }

        public abstract float GetValueAt(int index);

        public abstract AxisLimits OnClone();

        public abstract AxisLimits Copy(float newMax, AxisLimitOrigin origin);

        public abstract AxisLimits Copy(string postFix);

        /// <summary>
        /// Round-trips the limits through ToXml and CreateFromXml, compares the result with Equals
        /// and traces the outcome. Null limits, empty XML or an unparsable result return false
        /// before anything is traced.
        /// </summary>
        private static bool RunPersistTest(AxisLimits axisLimits)
        {
            if (axisLimits == null)
            {
                return false;
            }
            var xmlPersist = axisLimits as IXmlPersist;
            if (xmlPersist == null)
            {
                return false;
            }
            var ordString = xmlPersist.ToXml();
            if (string.IsNullOrEmpty(ordString))
            {
                return false;
            }
            var result = CreateFromXml(ordString);
            if (result == null)
            {
                return false;
            }
            var rv = Equals(result, axisLimits);
            Trace.WriteLine(string.Format("{0} AxisLimits persist test on {1}", rv ? "Succeeded" : "Failed", axisLimits));
            return rv;
        }

        static AxisLimits()
        {
        }

        public AxisLimits(AxisLimitOrigin origin, object userObject, string postFix)
        {
            this.origin = origin;
            this.userObject = userObject;
            this.postFix = postFix;
        }

        public AxisLimits(AxisLimitOrigin origin, object userObject)
            : this(origin, userObject, null)
        { 
        }

        public AxisLimits()
            : this(AxisLimitOrigin.Initial, null)
        {
        }

        /// <summary>
        /// A missing origin leaves the field at the enum's default value and a missing postfix
        /// leaves it null; the user object is never restored from attributes.
        /// </summary>
        internal AxisLimits(IEnumerable<Attribute> attributes)
        {
            var collection = new AttributeCollection(attributes);
            if (collection.TryParse("origin", out AxisLimitOrigin tempOrigin))
            {
                origin = tempOrigin;
            }
            if (collection.TryParse("postfix", out string tempPostFix))
            {
                postFix = tempPostFix;
            }
        }

        public override string ToString()
        {
            return string.Format("{0} - {1}", GetType().Name, Origin);
        }

        /// <summary>
        /// Overrides add their own attributes. The type attribute written here is what
        /// CreateFromXml uses to pick the subclass, and ToXml skips empty attributes.
        /// </summary>
        protected virtual void AttachXmlAttributes(IList<Attribute> list)
        {
            list.Add(Attribute.Create("type", GetType()));
            list.Add(Attribute.Create("origin", Origin.ToString()));
            list.Add(Attribute.Create("postfix", PostFix));
        }

        public static AxisLimits CreateFromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            // Requires the space after the element name, so XML from limits whose attributes were
            // all empty, written as "<AxisLimits/>", yields null.
            if (!xml.StartsWith("<AxisLimits "))
            {
                return null;
            }
            var collection = AttributeCollection.Create(xml, out string _, out string _);
            if (!collection.Any())
            {
                return null;
            }
            if (!collection.TryParse("type", out string typeName))
            {
                return null;
            }
            // Names are compared with each subclass's short type name; any other name, including
            // IndexAxisLimits, gives null.
            if (typeName == typeof(LinearAxisLimits).Name)
            {
                return new LinearAxisLimits(collection);
            }
            if (typeName == typeof(LogarithmicAxisLimits).Name)
            {
                return new LogarithmicAxisLimits(collection);
            }
            if (typeName == typeof(DecibelAxisLimits).Name)
            {
                return new DecibelAxisLimits(collection);
            }
            if (typeName == typeof(BipolarAxisLimits).Name)
            {
                return new BipolarAxisLimits(collection);
            }
            if (typeName == typeof(TableAxisLimits).Name)
            {
                return new TableAxisLimits(collection);
            }
            if (typeName == typeof(TimeAxisLimits).Name)
            {
                return new TimeAxisLimits(collection);
            }
            if (typeName == typeof(RelativeTimeAxisLimits).Name)
            {
                return new RelativeTimeAxisLimits(collection);
            }
            if (typeName == typeof(OctaveAxisLimits).Name)
            {
                return new OctaveAxisLimits(collection);
            }
            return null;
        }

        /// <summary>
        /// Time axes keep their absolute start. Table axes become linear limits over their minimum
        /// and maximum, built without the origin argument. Null or any other axis gives the shared
        /// IndexAxisLimits.Unity.
        /// </summary>
        public static AxisLimits CreateFromDataAxis(IDataAxis dataAxis, AxisLimitOrigin origin = AxisLimitOrigin.Initial)
        {
            if (dataAxis is TimeDataAxis)
            {
                var timeAxis = dataAxis as TimeDataAxis;
                return new TimeAxisLimits(timeAxis.AbsoluteStart, timeAxis.Minimum, timeAxis.Step, timeAxis.Length, origin, null);
            }
            if (dataAxis is LinearDataAxis)
            {
                var linearAxis = dataAxis as LinearDataAxis;
                return new LinearAxisLimits(linearAxis.Minimum, linearAxis.Step, linearAxis.Length, origin, null);
            }
            if (dataAxis is OctaveDataAxis)
            {
                var octaveAxis = dataAxis as OctaveDataAxis;
                return new OctaveAxisLimits(octaveAxis.NumberOfOctaveFractions, octaveAxis.FirstBand, octaveAxis.Length, origin, null);
            }
            if (dataAxis is TableDataAxis)
            {
                var tableAxis = dataAxis as TableDataAxis;
                return new LinearAxisLimits(tableAxis.Minimum, tableAxis.Maximum);
            }
            return IndexAxisLimits.Unity;
        }

        /// <summary>
        /// This flag is neither written by ToXml nor compared by Equals.
        /// </summary>
        public bool LabelOnAllTicks { get; set; }

        public virtual int GetIndexOf(float val)
        {
            return -1;
        }

        /// <summary>
        /// Two limits are equal when both are null, when they are the same instance, or when their
        /// shared values match. Each extra check below applies only when both arguments are of that
        /// kind. UserObject and LabelOnAllTicks take no part.
        /// </summary>
        public static bool Equals(AxisLimits x, AxisLimits y)
        {
            if (x == null && y == null)
            {
                return true;
            }
            if (x != null && y == null)
            {
                return false;
            }
            if (x == null && y != null)
            {
                return false;
            }
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x.AxisType != y.AxisType)
            {
                return false;
            }

            // Float values are compared exactly, so limits whose start or stop is NaN are equal
            // only when both arguments are the same instance.
            if (x.StartValue != y.StartValue)
            {
                return false;
            }

            if (x.StopValue != y.StopValue)
            {
                return false;
            }

            if (x.PostFix != y.PostFix)
            {
                return false;
            }

            if (x.Origin != y.Origin)
            {
                return false;
            }

            // check specifics
            if (x is TimeAxisLimits && y is TimeAxisLimits)
            {
                var xTime = x as TimeAxisLimits;
                var yTime = y as TimeAxisLimits;
                if (xTime.AbsoluteStart != yTime.AbsoluteStart)
                {
                    return false;
                }
            }
            if (x is RelativeTimeAxisLimits && y is RelativeTimeAxisLimits)
            {
                var xTime = x as RelativeTimeAxisLimits;
                var yTime = y as RelativeTimeAxisLimits;
                if (xTime.ActualStart != yTime.ActualStart)
                {
                    return false;
                }
            }
            if (x is IPerDivAxis && y is IPerDivAxis)
            {
                var xRange = x as IPerDivAxis;
                var yRange = y as IPerDivAxis;
                if (xRange.AnnotationPerTick != yRange.AnnotationPerTick)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the amount of discrete areas that can be scrolled.
        /// Zero value means infinite
        /// </summary>
        public virtual int GetScrollAreaCount()
        {
            return 0;
        }

        public virtual string GetFormattedTick(float val)
        {
            // NaN formats as "?" and never reaches the loop.
            if (float.IsNaN(val))
            {
                return "?";
            }
            // Lower the significant figures while the result is longer than five chars and ends in a digit.
            int significationFigures = 2;
            string result;
            // Runs at most twice, first with 2 and then with 1 significant figure; a result that
            // ends in a non-digit is kept even when it is longer than five characters.
            do
            {
                result = FloatingPointString.Format(val, significationFigures);
                significationFigures--;
            }
            while (result.Length > 5 && significationFigures > 0 && char.IsDigit(result[result.Length - 1]));
            return result;
        }

        /// <param name="source">
        /// Source array.
        /// </param>
        /// <param name="tickValues">
        /// True if comodity axis limits should behave towards tick values. False otherways.
        /// Note that some axis limits may disregard this value, since its primary
        /// targeted towards tags and toggle buttons.
        /// </param>
        public virtual bool NormalizeValues(float[] source, bool tickValues)
        {
            return false;
        }

        public virtual bool InverseNormalizedValues(float[] source)
        {
            return false;
        }

        public virtual float ValidateValue(float value)
        {
            return value;
        }

        public virtual string ValidateUnit(string unit)
        {
            return ValidateUnit(unit, PostFix);
        }

        /// <summary>
        /// Appends the postfix to the unit, so "V" with the postfix "rms" gives "Vrms"; a null or
        /// empty postfix returns the unit unchanged, even when the unit is null.
        /// </summary>
        public virtual string ValidateUnit(string unit, string postfix)
        {
            if (string.IsNullOrEmpty(postfix))
            {
                return unit;
            }
            return unit + postfix;
        }

        /// <summary>
        /// True only when both values pass IsNumber and value is below half of holdValue; with
        /// holdValue 10, a value of 4.9 gives true and 5 gives false.
        /// </summary>
        public virtual bool ValidateScaleDown(float value, float holdValue)
        {
            if (!value.IsNumber())
            {
                return false;
            }
            if (!holdValue.IsNumber())
            {
                return false;
            }
            return value < (holdValue / 2);
        }

        /// <summary>
        /// These defaults return the same instance unchanged.
        /// </summary>
        public virtual AxisLimits Scroll(ScrollOperation operation, AxisBound bounds)
        {
            return this;
        }

        public virtual AxisLimits AutoScale(IGraphDataCollection dataCollection, bool useLevel)
        {
            return this;
        }

        public virtual AxisLimits AutoScale(IPlotData plotData, AxisOrientation orientation)
        {
            return this;
        }

        public virtual AxisLimits SetValue(float newValue, AxisBound bound)
        {
            return this;
        }

        public virtual AxisLimits SetRange(float startValue, float stopValue)
        {
            return this;
        }

        public virtual float[] GetTickmarks(bool majorOnly)
        {
            return null;
        }

        public object Clone()
        {
            return OnClone();
        }

        public AxisLimitOrigin Origin
        {
            get => origin;
        }

        public string PostFix
        {
            get => postFix;
        }

        public object UserObject
        {
            get => userObject;
        }

        public virtual float MakeNice(float val, int inc)
        {
            return Rounding.MakeNiceLin(val, inc);
        }

        /// <summary>
        /// Reads the Ctrl key state at the moment of access, so the same call can behave
        /// differently while Ctrl is held.
        /// </summary>
        protected bool AlternativeAction => KeyboardHelper.IsCtrlDown;

        /// <summary>
        /// True if the binding target value should not be changed
        /// </summary>
        /// <param name="limits">
        /// The AxisLimits object that you are about to test if it "IsReadOnly"
        /// </param>
        /// <returns>
        /// True is either "IsUserSet" is true
        /// </returns>
        public static bool IsReadOnly(AxisLimits limits)
        {
            return IsUserSet(limits);
        }

        /// <summary>
        /// True if user (or feature) has changed the limits
        /// </summary>
        /// <param name="limits">
        /// The AxisLimits object that you are about to test if it "IsUserSet"
        /// </param>
        public static bool IsUserSet(AxisLimits limits)
        {
            if (limits == null)
            {
                return false;
            }
            // Null limits count as not user-set; otherwise the origin's IsUserSet extension
            // decides.
            return limits.Origin.IsUserSet();
        }

        /// <summary>
        /// True if AxisLimits is freshly spawned
        /// </summary>
        public static bool IsNullOrInitial(AxisLimits limits)
        {
            if (limits == null)
            {
                return true;
            }
            return limits.Origin == AxisLimitOrigin.Initial;
        }

        /// <summary>
        /// Limits count as empty when they are null or when the start or stop value fails IsNumber.
        /// </summary>
        public static bool IsNullOrEmpty(AxisLimits limits)
        {
            if (limits == null)
            {
                return true;
            }
            if (!limits.StartValue.IsNumber())
            {
                return true;
            }
            if (!limits.StopValue.IsNumber())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses the single-argument Equals of the shared Unity and Empty instances, not the static
        /// two-argument Equals above.
        /// </summary>
        public static bool IsNullOrDefault(AxisLimits axisLimits)
        {
            if (axisLimits == null)
            {
                return true;
            }
            if (IndexAxisLimits.Unity.Equals(axisLimits))
            {
                return true;
            }
            if (IndexAxisLimits.Empty.Equals(axisLimits))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Explicit implementation, so callers reach it through an IXmlPersist reference. The
        /// element opens with "&lt;AxisLimits" and each non-empty attribute is preceded by a space,
        /// which is what the prefix check in CreateFromXml expects.
        /// </summary>
        string IXmlPersist.ToXml()
        {
            var sb = new StringBuilder();
            sb.Append("<AxisLimits");
            IList<Attribute> attributeList = new List<Attribute>();
            AttachXmlAttributes(attributeList);
            foreach (var attribute in attributeList)
            {
                if (attribute.IsEmpty)
                {
                    continue;
                }
                sb.Append(" ");
                sb.Append(attribute.ToString());
            }
            sb.Append("/>");
            return sb.ToString();
        }
    }
}
