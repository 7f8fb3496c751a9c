/*
 * Holds one axis's limits, label, prefix and selection state, and raises PropertyChanged when the
 * limits, label, prefix or selection change. ValidatedLabel is derived from the label, prefix and
 * limits. So the Limits, Label and Prefix setters capture it before assigning, and raise a second
 * notification only if it changed. CreateFromXml and IXmlPersist.ToXml round-trip the object
 * through an AxisData element whose inner content is the limits' own XML. The static helpers
 * compare and classify instances without raising events.
 */
using System;
using System.ComponentModel;
using System.Linq;
namespace PRIROLOR.Platform.Presentation.Contour
{
    public class AxisData : System.ComponentModel.INotifyPropertyChanged, ICloneable, IXmlPersist
    {
        public AxisData(AxisLimits limits, string label, string prefix, bool isSelected, bool isFirstOrDefault)
        {
            this.limits = limits;
            this.label = label;
            this.prefix = prefix;
            this.isSelected = isSelected;
            this.isFirstOrDefault = isFirstOrDefault;
        }

        /// <summary>
        /// Shorthand constructor: no prefix, not selected, and first-or-default set to true.
        /// </summary>
        public AxisData(AxisLimits limits, string label) : this(limits, label, null, false, true)
        {
        }

        /// <summary>
        /// Returns null instead of throwing in four cases: the input is null or empty, it does not
        /// begin with "&lt;AxisData " (a trailing space is required, so an element with no
        /// attributes fails), no attributes are found, or the limits cannot be rebuilt.
        /// </summary>
        public static AxisData CreateFromXml(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            if (!xml.StartsWith("<AxisData "))
            {
                return null;
            }

            // Splits the element's attributes from its inner limits XML, which is handed to
            // AxisLimits.CreateFromXml below.
            AttributeCollection attributes = AttributeCollection.Create(xml, out string limitsXml, out string axisXml);
            if (!attributes.Any())
            {
                return null;
            }

            attributes.TryParse("label", out string lbl);
            attributes.TryParse("prefix", out string pref);
            attributes.TryParse("sel", out bool sel);
            attributes.TryParse("first", out bool first);

            // Without valid limits the whole axis is rejected, even when the label and flags
            // parsed.
            AxisLimits limits = AxisLimits.CreateFromXml(limitsXml);
            if (limits == null)
            {
                return null;
            }

            return new AxisData(limits, lbl, pref, sel, first);
        }

        public static AxisData Empty()
        {
            return new AxisData(IndexAxisLimits.Unity, string.Empty);
        }

        public static AxisData Undefined()
        {
            // Both bounds are NaN, so this is a linear axis with no usable range.
            return new AxisData(new LinearAxisLimits(float.NaN, float.NaN), string.Empty);
        }

        private AxisLimits limits;
        /// <summary>
        /// Kept without any change notification and not copied by Clone, Equals or ToXml; the
        /// equality check only skips redundant assignments.
        /// </summary>
        public AxisLimits OriginalLimits
        {
            get { return originalLimits; }
            set
            {
                if (AxisLimits.Equals(originalLimits, value))
                {
                    return;
                }

                originalLimits = value;
            }
        }

        private AxisLimits originalLimits;
        public AxisLimits Limits
        {
            get { return limits; }
            set
            {
                if (AxisLimits.Equals(limits, value))
                {
                    return;
                }

                // Both derived values are read before the assignment so that each follow-up
                // notification fires only on a real change. A null limits counts as Unknown,
                // matching the AxisType getter.
                string originalValidatedLabel = ValidatedLabel;
                AxisType oldAxisType = limits?.AxisType ?? AxisType.Unknown;

                limits = value;

                NotifyPropertyChanged("Limits");

                if (originalValidatedLabel != ValidatedLabel)
                {
                    NotifyPropertyChanged("ValidatedLabel");
                }

                AxisType newAxisType = limits?.AxisType ?? AxisType.Unknown;
                if (newAxisType != oldAxisType)
                {
                    NotifyPropertyChanged("AxisType");
                }
            }
        }

        public AxisType AxisType
        {
            get
            {
                if (limits == null)
                {
                    return AxisType.Unknown;
                }

                return limits.AxisType;
            }
        }

        private string label;
        public string Label
        {
            get { return label; }
            set
            {
                if (label == value)
                {
                    return;
                }

                string originalValidatedLabel = ValidatedLabel;
                label = value;

                NotifyPropertyChanged("Label");

                if (originalValidatedLabel != ValidatedLabel)
                {
                    NotifyPropertyChanged("ValidatedLabel");
                }
            }
        }

        private string prefix;
        public string Prefix
        {
            get { return prefix; }
            set
            {
                if (prefix == value)
                {
                    return;
                }

                string originalValidatedLabel = ValidatedLabel;
                prefix = value;

                NotifyPropertyChanged("Prefix");

                if (originalValidatedLabel != ValidatedLabel)
                {
                    NotifyPropertyChanged("ValidatedLabel");
                }
            }
        }

        /// <summary>
        /// If limits exist, the label is passed through the limits' ValidateUnit, and the prefix is
        /// then joined with one space. For example, prefix "Depth" and a validated label "m" give
        /// "Depth m". With no prefix the result has no leading space; with null limits the raw
        /// label is used.
        /// </summary>
        public string ValidatedLabel
        {
            get
            {
                string result = label;
                if (limits != null)
                {
                    result = limits.ValidateUnit(label);
                }

                if (!string.IsNullOrEmpty(prefix))
                {
                    result = string.Format("{0} {1}", prefix, result);
                }

                return result;
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;

                NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// The initializer is always overwritten by the constructor, so the only way to set this
        /// flag is at construction.
        /// </summary>
        private readonly bool isFirstOrDefault = true;
        public bool IsFirstOrDefault
        {
            get { return isFirstOrDefault; }
        }

        private bool isTouched;
        /// <summary>
        /// Plain internal flag with no notification; Clone, Equals and ToXml all ignore it.
        /// </summary>
        internal bool IsTouched
        {
            get
            {
                return isTouched;
            }
            set
            {
                isTouched = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public object Clone()
        {
            // The limits are deep-copied through their own Clone, and null limits stay null. The
            // clone has no event subscribers, and it leaves out OriginalLimits and IsTouched.
            return new AxisData(Limits?.Clone() as AxisLimits, Label, Prefix, IsSelected, IsFirstOrDefault);
        }

        /// <summary>
        /// Value comparison of label, prefix, first-or-default and limits; selection state is not
        /// compared. The x == y test is a reference check that short-circuits when both arguments
        /// are the same instance.
        /// </summary>
        public static bool Equals(AxisData x, AxisData y)
        {
            if (x == null && y != null)
            {
                return false;
            }

            if (x != null && y == null)
            {
                return false;
            }

            if (x == null && y == null)
            {
                return true;
            }

            if (x == y)
            {
                return true;
            }

            if (x.Label != y.Label)
            {
                return false;
            }

            if (x.Prefix != y.Prefix)
            {
                return false;
            }

            if (x.IsFirstOrDefault != y.IsFirstOrDefault)
            {
                return false;
            }

            if (!AxisLimits.Equals(x.Limits, y.Limits))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only an index axis needs a label to count as non-empty; an axis of any other type with
        /// an empty label still counts as present.
        /// </summary>
        public static bool IsNullOrEmpty(AxisData x)
        {
            if (x == null)
            {
                return true;
            }

            if (x.Limits == null)
            {
                return true;
            }

            if (x.Limits.AxisType == AxisType.Index && string.IsNullOrEmpty(x.Label))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to the limits' origin; a null axis or null limits counts as not user-set.
        /// </summary>
        public static bool HasUserSetLimits(AxisData x)
        {
            if (x == null)
            {
                return false;
            }

            if (x.Limits == null)
            {
                return false;
            }

            return x.Limits.Origin.IsUserSet();
        }

        string IXmlPersist.ToXml()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Label and prefix are XML-escaped. The booleans are written as "True" or "False" and
            // read back by CreateFromXml through TryParse. The opening text matches the "<AxisData
            // " check there.
            sb.Append(string.Format("<AxisData label='{0}' prefix='{1}' sel='{2}' first='{3}'>", System.Security.SecurityElement.Escape(Label), System.Security.SecurityElement.Escape(Prefix), IsSelected, IsFirstOrDefault));
            // Limits that are null, or that do not implement IXmlPersist, produce an element with
            // no inner limits XML.
            if (Limits is IXmlPersist xmlLimits)
            {
                sb.Append(xmlLimits.ToXml());
            }

            sb.Append("</AxisData>");
            return sb.ToString();
        }
    }
}
