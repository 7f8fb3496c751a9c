/*
 * Holds the settings for one map axis as WPF dependency properties: header, placeholder and
 * tooltip text, a list of data sources with the chosen provider, enabled and checked flags for the
 * auto and fixed modes, and minimum and maximum bounds. Every CLR property is a bare
 * GetValue/SetValue wrapper, so values set from code and values pushed by bindings land in the
 * same store, and the control applies no checks of its own. InitializeComponent in the constructor
 * loads the markup that binds to these properties.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Perception.Sheets.PowerWizard.Controls.DropDownForms.SetpointMapSetup
{
    /// <summary>
    /// Interaction logic for AxisSetup.xaml
    /// </summary>
    public partial class AxisSetup : UserControl
    {
        /// <summary>
        /// No default metadata, so Header reads as null until set, unlike Placeholder, Minimum and
        /// Maximum, which start as empty strings.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(AxisSetup));
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register("Placeholder", typeof(string), typeof(AxisSetup), new PropertyMetadata(""));
        public static readonly DependencyProperty SourceTooltipProperty = DependencyProperty.Register("SourceTooltip", typeof(string), typeof(AxisSetup));
        public static readonly DependencyProperty MinimumTooltipProperty = DependencyProperty.Register("MinimumTooltip", typeof(string), typeof(AxisSetup));
        public static readonly DependencyProperty MaximumTooltipProperty = DependencyProperty.Register("MaximumTooltip", typeof(string), typeof(AxisSetup));
        /// <summary>
        /// DataProvider is a plain string with a null default, and nothing in this class checks
        /// that it is one of the entries in DataSources.
        /// </summary>
        public static readonly DependencyProperty DataProviderProperty = DependencyProperty.Register("DataProvider", typeof(string), typeof(AxisSetup));
        /// <summary>
        /// Both mode-enable flags start false, so the auto and fixed choices stay disabled until
        /// the owner turns them on.
        /// </summary>
        public static readonly DependencyProperty AutoEnabledProperty = DependencyProperty.Register("AutoEnabled", typeof(bool), typeof(AxisSetup), new PropertyMetadata(false));
        public static readonly DependencyProperty FixedEnabledProperty = DependencyProperty.Register("FixedEnabled", typeof(bool), typeof(AxisSetup), new PropertyMetadata(false));
        /// <summary>
        /// Minimum and Maximum are kept as text rather than numbers, so any parsing, or any check
        /// that minimum is below maximum, falls to whoever reads them.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(string), typeof(AxisSetup), new PropertyMetadata(""));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(string), typeof(AxisSetup), new PropertyMetadata(""));
        /// <summary>
        /// Registered without a default instance, so DataSources is null until assigned and no
        /// collection is shared between AxisSetup instances.
        /// </summary>
        public static readonly DependencyProperty DataSourcesProperty = DependencyProperty.Register("DataSources", typeof(ObservableCollection<string>), typeof(AxisSetup));
        /// <summary>
        /// The checked flags are separate from the enable flags and also start false, so at first
        /// neither mode is selected, and this class does not keep AutoChecked and FixedChecked
        /// mutually exclusive.
        /// </summary>
        public static readonly DependencyProperty AutoCheckedProperty = DependencyProperty.Register("AutoChecked", typeof(bool), typeof(AxisSetup), new PropertyMetadata(false));
        public static readonly DependencyProperty FixedCheckedProperty = DependencyProperty.Register("FixedChecked", typeof(bool), typeof(AxisSetup), new PropertyMetadata(false));

        public AxisSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings call SetValue directly rather than this setter, so logic added to these
        /// wrappers would be skipped for bound values, and a property-changed callback in the
        /// metadata is the place for it.
        /// </summary>
        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public string SourceTooltip
        {
            get { return (string)GetValue(SourceTooltipProperty); }
            set { SetValue(SourceTooltipProperty, value); }
        }

        public string MinimumTooltip
        {
            get { return (string)GetValue(MinimumTooltipProperty); }
            set { SetValue(MinimumTooltipProperty, value); }
        }

        public string MaximumTooltip
        {
            get { return (string)GetValue(MaximumTooltipProperty); }
            set { SetValue(MaximumTooltipProperty, value); }
        }

        public string DataProvider
        {
            get { return (string)GetValue(DataProviderProperty); }
            set { SetValue(DataProviderProperty, value); }
        }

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

        public string Minimum
        {
            get { return (string)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public string Maximum
        {
            get { return (string)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public ObservableCollection<string> DataSources
        {
            get { return (ObservableCollection<string>)GetValue(DataSourcesProperty); }
            set { SetValue(DataSourcesProperty, value); }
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
    }
}
