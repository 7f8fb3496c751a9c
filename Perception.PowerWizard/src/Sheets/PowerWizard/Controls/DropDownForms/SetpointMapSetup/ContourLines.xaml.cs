/*
 * Exposes the contour-line settings of a setpoint map as WPF dependency properties in three
 * groups: how lines are placed (automatic, a fixed count, or a distance with units), whether and
 * how they are labelled (on or off, label lines, decimals, spacing picked from LabelSpaces), and
 * enabled flags for each option and its value. Each option has separate Enabled and Checked
 * properties, so the owner can grey out a choice independently of whether it is selected. The
 * constructor gives each instance its own LineGroup and LabelGroup strings. The wrappers only call
 * GetValue and SetValue, so defaults come solely from the registered metadata.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup
{
    /// <summary>
    /// Interaction logic for ContourLines.xaml
    /// </summary>
    public partial class ContourLines : UserControl
    {
        /// <summary>
        /// Auto placement and label-off are the only options enabled by default; every other enable
        /// flag in this class starts false.
        /// </summary>
        public static readonly DependencyProperty AutoEnabledProperty = DependencyProperty.Register("AutoEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(true));
        public static readonly DependencyProperty FixedEnabledProperty = DependencyProperty.Register("FixedEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty DistanceEnabledProperty = DependencyProperty.Register("DistanceEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));

        /// <summary>
        /// FixedValue is an int defaulting to 0, so an unset fixed count reads as zero lines rather
        /// than as missing, and nothing here rejects zero or negative counts.
        /// </summary>
        public static readonly DependencyProperty FixedValueProperty = DependencyProperty.Register("FixedValue", typeof(int), typeof(ContourLines), new PropertyMetadata(0));
        /// <summary>
        /// The distance and its units are strings defaulting to empty, so the empty string is the
        /// unset state and a numeric distance must be parsed by the consumer.
        /// </summary>
        public static readonly DependencyProperty DistanceValueProperty = DependencyProperty.Register("DistanceValue", typeof(string), typeof(ContourLines), new PropertyMetadata(""));
        public static readonly DependencyProperty DistanceUnitsProperty = DependencyProperty.Register("DistanceUnits", typeof(string), typeof(ContourLines), new PropertyMetadata(""));

        public static readonly DependencyProperty LabelOffEnabledProperty = DependencyProperty.Register("LabelOffEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(true));
        public static readonly DependencyProperty LabelOnEnabledProperty = DependencyProperty.Register("LabelOnEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        /// <summary>
        /// LabelLines, LabelDecimals and LabelSpace are ints defaulting to 0 with no coercion, so
        /// any value is stored as given.
        /// </summary>
        public static readonly DependencyProperty LabelLinesProperty = DependencyProperty.Register("LabelLines", typeof(int), typeof(ContourLines), new PropertyMetadata(0));
        public static readonly DependencyProperty LabelDecimalsProperty = DependencyProperty.Register("LabelDecimals", typeof(int), typeof(ContourLines), new PropertyMetadata(0));
        public static readonly DependencyProperty LabelSpaceProperty = DependencyProperty.Register("LabelSpace", typeof(int), typeof(ContourLines), new PropertyMetadata(0));
        /// <summary>
        /// LabelSpaces has no default, so it is null until supplied, and because List&lt;int&gt;
        /// raises no collection-change notifications, adding items after assignment is not seen by
        /// bindings while replacing the whole list is.
        /// </summary>
        public static readonly DependencyProperty LabelSpacesProperty = DependencyProperty.Register("LabelSpaces", typeof(List<int>), typeof(ContourLines));

        /// <summary>
        /// All five Checked flags start false even though AutoEnabled and LabelOffEnabled start
        /// true, so nothing is selected until a value is set, and the class does not enforce one
        /// choice per group.
        /// </summary>
        public static readonly DependencyProperty AutoCheckedProperty = DependencyProperty.Register("AutoChecked", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty FixedCheckedProperty = DependencyProperty.Register("FixedChecked", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty DistanceCheckedProperty = DependencyProperty.Register("DistanceChecked", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty LabelOnCheckedProperty = DependencyProperty.Register("LabelOnChecked", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty LabelOffCheckedProperty = DependencyProperty.Register("LabelOffChecked", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));

        /// <summary>
        /// A second tier of enable flags for the fixed value, distance value, label line, decimal
        /// and spacing settings; they are independent of the option flags above and all start
        /// false, so enabling or checking an option does not by itself enable its value.
        /// </summary>
        public static readonly DependencyProperty FixedValueEnabledProperty = DependencyProperty.Register("FixedValueEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty DistanceValueEnabledProperty = DependencyProperty.Register("DistanceValueEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty LabelLineEnabledProperty = DependencyProperty.Register("LabelLineEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty DecimalEnabledProperty = DependencyProperty.Register("DecimalEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));
        public static readonly DependencyProperty SpaceEnabledProperty = DependencyProperty.Register("SpaceEnabled", typeof(bool), typeof(ContourLines), new PropertyMetadata(false));

        /// <summary>
        /// No default metadata here; the constructor supplies both values.
        /// </summary>
        public static readonly DependencyProperty LineGroupProperty = DependencyProperty.Register("LineGroup", typeof(string), typeof(ContourLines));
        public static readonly DependencyProperty LabelGroupProperty = DependencyProperty.Register("LabelGroup", typeof(string), typeof(ContourLines));

        /// <summary>
        /// InitializeComponent runs before the group strings are set, so a binding to LineGroup or
        /// LabelGroup in the markup first sees null and then updates when they are assigned.
        /// </summary>
        public ContourLines()
        {
            InitializeComponent();

            // A fresh GUID string per instance keeps the line group distinct from the label group
            // and from those of any other ContourLines on the same form, so grouping keyed by
            // these values does not span instances.
            LineGroup = Guid.NewGuid().ToString();
            LabelGroup = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Like every wrapper below, this only forwards to GetValue/SetValue; bindings bypass it,
        /// so change handling belongs in metadata callbacks.
        /// </summary>
        public bool AutoEnabled
        {
            get { return (bool)GetValue(AutoEnabledProperty); }
            set { SetValue(AutoEnabledProperty, value); }
        }

        public bool FixedEnabled
        {
            get { return (bool)GetValue(FixedEnabledProperty); }
            set { SetValue(FixedEnabledProperty, value); }
        }

        public bool DistanceEnabled
        {
            get { return (bool)GetValue(DistanceEnabledProperty); }
            set { SetValue(DistanceEnabledProperty, value); }
        }

        /// <summary>
        /// The direct cast of the boxed value is valid because the property is registered as int
        /// with an int default.
        /// </summary>
        public int FixedValue
        {
            get { return (int)GetValue(FixedValueProperty); }
            set { SetValue(FixedValueProperty, value); }
        }

        public string DistanceValue
        {
            get { return (string)GetValue(DistanceValueProperty); }
            set { SetValue(DistanceValueProperty, value); }
        }

        public string DistanceUnits
        {
            get { return (string)GetValue(DistanceUnitsProperty); }
            set { SetValue(DistanceUnitsProperty, value); }
        }


        public bool LabelOffEnabled
        {
            get { return (bool)GetValue(LabelOffEnabledProperty); }
            set { SetValue(LabelOffEnabledProperty, value); }
        }

        public bool LabelOnEnabled
        {
            get { return (bool)GetValue(LabelOnEnabledProperty); }
            set { SetValue(LabelOnEnabledProperty, value); }
        }

        public int LabelLines
        {
            get { return (int)GetValue(LabelLinesProperty); }
            set { SetValue(LabelLinesProperty, value); }
        }

        public int LabelDecimals
        {
            get { return (int)GetValue(LabelDecimalsProperty); }
            set { SetValue(LabelDecimalsProperty, value); }
        }

        public int LabelSpace
        {
            get { return (int)GetValue(LabelSpaceProperty); }
            set { SetValue(LabelSpaceProperty, value); }
        }

        /// <summary>
        /// Returns the stored reference itself, so a caller that mutates the returned list changes
        /// the control's list without any notification.
        /// </summary>
        public List<int> LabelSpaces
        {
            get { return (List<int>)GetValue(LabelSpacesProperty); }
            set { SetValue(LabelSpacesProperty, value); }
        }


        public bool AutoChecked
        {
            get { return (bool)GetValue(AutoCheckedProperty); }
            set { SetValue(AutoCheckedProperty, value); }
        }

        public bool FixedChecked
        {
            get { return (bool)GetValue(FixedCheckedProperty); }
            set { SetValue(FixedCheckedProperty, value); }
        }

        public bool DistanceChecked
        {
            get { return (bool)GetValue(DistanceCheckedProperty); }
            set { SetValue(DistanceCheckedProperty, value); }
        }

        public bool LabelOnChecked
        {
            get { return (bool)GetValue(LabelOnCheckedProperty); }
            set { SetValue(LabelOnCheckedProperty, value); }
        }

        public bool LabelOffChecked
        {
            get { return (bool)GetValue(LabelOffCheckedProperty); }
            set { SetValue(LabelOffCheckedProperty, value); }
        }


        public bool FixedValueEnabled
        {
            get { return (bool)GetValue(FixedValueEnabledProperty); }
            set { SetValue(FixedValueEnabledProperty, value); }
        }

        public bool DistanceValueEnabled
        {
            get { return (bool)GetValue(DistanceValueEnabledProperty); }
            set { SetValue(DistanceValueEnabledProperty, value); }
        }

        public bool LabelLineEnabled
        {
            get { return (bool)GetValue(LabelLineEnabledProperty); }
            set { SetValue(LabelLineEnabledProperty, value); }
        }

        public bool DecimalEnabled
        {
            get { return (bool)GetValue(DecimalEnabledProperty); }
            set { SetValue(DecimalEnabledProperty, value); }
        }

        public bool SpaceEnabled
        {
            get { return (bool)GetValue(SpaceEnabledProperty); }
            set { SetValue(SpaceEnabledProperty, value); }
        }


        /// <summary>
        /// Holds the per-instance string from the constructor; giving two instances the same value
        /// removes the separation the GUID provided.
        /// </summary>
        public string LineGroup
        {
            get { return (string)GetValue(LineGroupProperty); }
            set { SetValue(LineGroupProperty, value); }
        }

        public string LabelGroup
        {
            get { return (string)GetValue(LabelGroupProperty); }
            set { SetValue(LabelGroupProperty, value); }
        }
    }
}
