/*
 * Wraps a DigitalMeter control in a power-wizard meter and keeps it in step with a data source and
 * with the global Preferences. The constructor styles the inner meter, hooks its mouse and
 * property events, subscribes to Preferences, and then pushes names, tooltip, colors, units,
 * number format and display style from the data source. Changes flow both ways. Data source and
 * preference changes are re-applied to the inner meter, while a user change of the meter's decimal
 * position or unit is turned back into a format string on the data source. OnDisposed removes the
 * subscriptions the constructor made.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Perception.Controls.DigitalMeter;
using System.Threading.Tasks;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Data;
using Perception.Core.Property;

using Perception.Core.TechnicalUnits;
using Perception.Common.Helpers;
using Perception.Win32;

namespace Perception.PowerWizard
{
    internal partial class PowerWizardMeter : PowerWizardMeterBase
    {
        #region Constructor / Destructor / Initialization


        /// <summary>
        /// Builds the meter for one data source, whose values may be null, and applies the current
        /// Preferences to it before the control is first shown.
        /// </summary>
        public PowerWizardMeter(PowerWizardMeterContainer powerWizardMeterContainer, 
                                IPWDataProvidersSetup dataProvidersSetup, 
                                DataConsumerMeterDataSource dataSource, 
                                PWMeterStyles meterStyle) 
                                : 
                                base(powerWizardMeterContainer, 
                                     dataProvidersSetup, 
                                     dataSource, 
                                     meterStyle)
        {
            // Creates the digitalMeter field, so every later line that touches digitalMeter
            // depends on this call coming first.
            InitializeComponent();

            // Transparent back colors plus double buffering let the inner meter draw over the
            // parent without flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            // Resizing does not invalidate the whole control, so repaint on resize is left to the
            // inner meter, which is docked.
            SetStyle(ControlStyles.ResizeRedraw, false);

            digitalMeter.BackColor = Color.Transparent;
            digitalMeter.BorderColor = ColorHelper.SELDAVIK_DARK_BLUE;

            digitalMeter.DigitsBackColor = Color.Transparent;
            digitalMeter.DigitsBeforeDecSepOnColor = Color.Black;
            digitalMeter.DigitsBeforeDecSepOffColor = Color.Transparent;
            digitalMeter.DigitsAfterDecSepOnColor = Color.Black;
            digitalMeter.DigitsAfterDecSepOffColor = Color.Transparent;

            // Event hooks are attached only after the styling above, so the initial property
            // assignments do not reach OnDigitalMeterPropertyChanged.
            HookUIControls();

            // The Preferences singleton keeps a reference to this handler until OnDisposed unhooks
            // it. Without that, a disposed meter would stay alive and keep reacting to preference
            // changes.
            Preferences.Instance.HookPropertyChanged(OnPreferencesPropertyChanged);

            // In the setup below, the meter is large unless meterStyle has the FloatingMeter bit set.
            new Action(() =>
            {
                // large or small meter
                digitalMeter.LargeMeter = (meterStyle & PWMeterStyles.FloatingMeter) != PWMeterStyles.FloatingMeter;

                // name
                var sourceNamesProvider = dataSource?.DataProvider as ISourceNamesProvider;

                // Pool entry names are set only when the provider is enabled or has a non-empty
                // real-time formula source name. Otherwise the names from the designer resources
                // stay in place. For example, a FloatingMeter style gives LargeMeter false, and a
                // style without that bit gives true.
                if ((dataSource?.DataProvider?.Enabled ?? false) ||
                    !String.IsNullOrEmpty(sourceNamesProvider?.RealTimeFormulaSourceName))
                {
                    var originalDataSourceNamesProvider = dataSource?.OriginalDataProvider as ISourceNamesProvider;
                    digitalMeter.SetPoolEntryNames(dataSource?.DataSourceName, originalDataSourceNamesProvider?.DataSourceName);
                }

                // tooltip
                digitalMeter.SetTooltipText(GetTooltipName(dataSource?.DataProvider));

                // name, units, colors, number format, meter style
                SetupMeterFromDataSource(dataSource,
                                         Preferences.Instance.UseColoredMeters,
                                         Preferences.Instance.UseDigitalMeters,
                                         Preferences.Instance.UseShortenedMeterNames);
            }).Invoke();

        }

        /// <summary>
        /// Mirrors the constructor by releasing the Preferences subscription and the inner meter's
        /// event handlers.
        /// </summary>
        protected override void OnDisposed(object sender, EventArgs e)
        {
            base.OnDisposed(sender, e);
            Preferences.Instance.UnhookPropertyChanged(OnPreferencesPropertyChanged);
            UnhookUIControls();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Click handling is passed to the inner meter after the base class has seen the event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {

            base.OnMouseUp(e);
            digitalMeter.HandleClick(e);
        }

        /// <summary>
        /// Repaints so the focus state is drawn again when focus arrives.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        /// <summary>
        /// Repaints so the focus appearance is cleared when focus leaves.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        /// <summary>
        /// Re-applies only the single aspect of the data source that changed, reading the current
        /// preference values. Property names not listed here are ignored.
        /// </summary>
        protected override void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var dataSrc = DataSource;
            if (dataSrc == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case nameof(DataConsumerMeterDataSource.NumberFormatting):
                    SetNumberFormattingToDigitalMeter(dataSrc.NumberFormatting);
                    break;
                case nameof(DataConsumerMeterDataSource.Units):
                    SetUnitsToDigitalMeter(dataSrc);
                    break;
                case nameof(DataConsumerMeterDataSource.Color):
                    SetColorsToDigitalMeter(dataSrc, Preferences.Instance.UseColoredMeters);
                    break;
                case nameof(DataConsumerMeterDataSource.Name):
                    SetNameToDigitalMeter(dataSrc, Preferences.Instance.UseShortenedMeterNames);
                    break;
            }
        }

        /// <summary>
        /// Returns early while the inner meter has not yet been created. Otherwise it rebuilds
        /// names, tooltip and appearance for the new source, then refreshes cached values.
        /// </summary>
        protected override void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (digitalMeter == null)
            {
                return;
            }
            // Only the data source name is replaced, and the live pool entry name already on the
            // meter is kept.
            digitalMeter.SetPoolEntryNames(DataSource?.DataSourceName, digitalMeter.LivePoolEntryName);
            digitalMeter.SetTooltipText(GetTooltipName(DataSource?.DataProvider));
            SetupMeterFromDataSource(DataSource,
                         Preferences.Instance.UseColoredMeters,
                         Preferences.Instance.UseDigitalMeters,
                         Preferences.Instance.UseShortenedMeterNames);
            
            CacheValues();
        }

        /// <summary>
        /// Exposes the inner meter's auto-size mode. Setting it also changes the docking, so the
        /// inner meter grows along the chosen axis.
        /// </summary>
        public override DigitalMeter.AutoSizeBehaviourStyle AutoSizeBehaviour
        {
            get
            {
                return digitalMeter.AutoSizeBehaviour;
            }

            internal set
            {
                // set control docking as well
                if (value == DigitalMeter.AutoSizeBehaviourStyle.EnableVertically)
                {
                    // With vertical auto-size the meter is docked to the top, taking the full
                    // width while its height follows the content.
                    digitalMeter.Dock = DockStyle.Top;
                }
                else
                {
                    digitalMeter.Dock = DockStyle.Left;
                }

                digitalMeter.AutoSizeBehaviour = value;
                // The base class is updated as well, so its copy of the value matches the inner
                // meter.
                base.AutoSizeBehaviour = value;
            }
        }


        #endregion

        #region Misc Helpers

        /// <summary>
        /// Returns a weighted brightness from 0 to 255. White gives 255. Pure red gives
        /// sqrt(0.299*255²) ≈ 139, which is above the 130 threshold, so it gets black text. Pure
        /// blue gives about 86, so it gets white text.
        /// </summary>
        private int PerceivedBrightness(Color c)
        {
            //http://stackoverflow.com/questions/3942878/how-to-decide-font-color-in-white-or-black-depending-on-background-color

            return (int)Math.Sqrt(
               c.R * c.R * 0.299 +
               c.G * c.G * 0.587 +
               c.B * c.B * 0.114);
        }

        /// <summary>
        /// Only scientific formats change the meter, and empty or other format types leave it
        /// untouched. The decimal position is the character index of the first '.', so "##.###"
        /// gives 2. A string without '.' gives -1.
        /// </summary>
        private void SetNumberFormattingToDigitalMeter(string numberFormatting)
        {
            if (String.IsNullOrEmpty(numberFormatting))
            {
                return;
            }
            var builder = new Perception.Common.NumericalFormattingBuilder(numberFormatting);
            if (builder.FormattingType != Common.FormattingType.Scientific)
            {
                return;
            }

            var decimalIndicatorPosition = numberFormatting.IndexOf('.');
            var unit = DigitalMeter.Units.Base;
            if (builder.UseUnitPrefix)
            {
                // Only the prefixes m, k and M map to meter units, and any other prefix falls back
                // to the base unit.
                switch (builder.UnitPrefix)
                {
                    case 'm':
                        unit = DigitalMeter.Units.MilliUnit;
                        break;
                    case 'k':
                        unit = DigitalMeter.Units.KiloUnit;
                        break;
                    case 'M':
                        unit = DigitalMeter.Units.MegaUnit;
                        break;
                    default:
                        unit = DigitalMeter.Units.Base;
                        break;
                }
            }

            digitalMeter.DecimalIndicatorPosition = decimalIndicatorPosition;
            digitalMeter.CurrentUnit = unit;
            digitalMeter.Invalidate();
        }

        /// <summary>
        /// Rebuilds a format string from the meter state, one '#' per digit with '.' inserted
        /// before the digit at the decimal position. With 5 digits and position 2 this gives
        /// "##.###", whose '.' index 2 matches what SetNumberFormattingToDigitalMeter reads back. A
        /// position outside 0..digits-1 adds no '.'.
        /// </summary>
        private string GetNumberFormattingFromDigitalMeter()
        {
            var decPos = digitalMeter.DecimalIndicatorPosition;
            var ret = string.Empty;
            for (int i=0; i<digitalMeter.NumberOfDigits; i++)
            {
                if (i == decPos)
                {
                    ret += ".";
                }
                ret += "#";
            }

            // '\0' means no prefix. Base, and any unit not listed, append nothing.
            var unitPrefix = '\0';
            bool appendUnitPrefix = false;
            switch (digitalMeter.CurrentUnit)
            {
                case DigitalMeter.Units.MilliUnit:
                    {
                        unitPrefix = 'm';
                        appendUnitPrefix = true;
                        break;
                    }
                case DigitalMeter.Units.Base:
                    {
                        unitPrefix = '\0';
                        appendUnitPrefix = false;
                        break;
                    }
                case DigitalMeter.Units.KiloUnit:
                    {
                        unitPrefix = 'k';
                        appendUnitPrefix = true;
                        break;
                    }
                case DigitalMeter.Units.MegaUnit:
                    {
                        unitPrefix = 'M';
                        appendUnitPrefix = true;
                        break;
                    }
            }
            if (appendUnitPrefix)
            {
                // A prefix is appended as 'u' followed by the letter, so KiloUnit turns "##.###"
                // into "##.###uk".
                ret += String.Format("u{0}",unitPrefix);
            }

            return ret;
        }

        /// <summary>
        /// Applies the full appearance in a fixed order: colors, units, number format, digital
        /// style and then the name. A null source leaves the meter unchanged.
        /// </summary>
        private void SetupMeterFromDataSource(DataConsumerMeterDataSource dataSource, bool blackWhite, bool digital, bool shortened)
        {
            if (dataSource == null)
            {
                return;
            }

            // colors
            SetColorsToDigitalMeter(dataSource, blackWhite);
            
            // units
            SetUnitsToDigitalMeter(dataSource);

            // number formatting
            SetNumberFormattingToDigitalMeter(dataSource.NumberFormatting);
            
            // digitalvalue
            SetDigitalMeterStyle(digital);

            // name
            SetNameToDigitalMeter(dataSource, shortened);            
        }

        /// <summary>
        /// The background stays white unless colored meters are enabled or the meter style contains
        /// every ColorMask bit. Name and unit text turn black on backgrounds brighter than 130 and
        /// white otherwise, and the units area uses the same color at alpha 200.
        /// </summary>
        private void SetColorsToDigitalMeter(DataConsumerMeterDataSource dataSource, bool colored)
        {
            if (dataSource == null)
            {
                return;
            }
            // colors
            var bkColor = Color.White;
            if (colored || ((MeterStyle & PWMeterStyles.ColorMask) == PWMeterStyles.ColorMask))
            {
                bkColor = dataSource.Color;
            }
            digitalMeter.NameFontColor = PerceivedBrightness(bkColor) > 130 ? System.Drawing.Color.Black : System.Drawing.Color.White;
            digitalMeter.UnitsFontColor = PerceivedBrightness(bkColor) > 130 ? System.Drawing.Color.Black : System.Drawing.Color.White;
            digitalMeter.NameBackColor = bkColor;
            digitalMeter.UnitsBackColor = Color.FromArgb(200, bkColor);
                     
        }

        /// <summary>
        /// Computes the displayed name and stores it on the data source, then refreshes the meter's
        /// cache.
        /// </summary>
        private void SetNameToDigitalMeter(DataConsumerMeterDataSource dataSource, bool shortened)
        {
            if (dataSource == null)
            {
                return;
            }

            var theDataProviderName = dataSource?.DataProviderName;
            var identifier = dataSource?.Identifier;
            // name
            if (shortened)
            {
                // Shortened names keep only the last dot-separated segment, so "A.B.C" becomes
                // "C".
                var splitted = theDataProviderName?.Split('.');
                if (splitted != null && splitted.Length > 0)
                {
                    theDataProviderName = splitted[splitted.Length - 1];
                }
            }
            else
            {
                // remove dataBlockString if dataProvider is not in the channel mode
                if (!String.IsNullOrEmpty(identifier) && theDataProviderName != null && theDataProviderName.StartsWith(identifier))
                {
                    // The identifier prefix and one following dot are stripped, so identifier
                    // "Blk" with name "Blk.Ch1" gives "Ch1".
                    theDataProviderName = theDataProviderName.Remove(0, identifier.Length);
                    if (theDataProviderName.StartsWith("."))
                    {
                        theDataProviderName = theDataProviderName.Remove(0, 1);
                    }
                }
            }
            dataSource.Name = theDataProviderName;

            digitalMeter.CacheValues();
        }

        /// <summary>
        /// Derives which engineering units the meter may offer from the source's unit string. An
        /// empty unit string gives None, which hides the selection.
        /// </summary>
        private void SetUnitsToDigitalMeter(DataConsumerMeterDataSource dataSource)
        {
            if (dataSource == null)
            {
                return;
            }

            // units
            var allowEngineeringUnits = AllowEngineeringUnits.None;
            var units = dataSource.Units;
            if (!String.IsNullOrEmpty(units))
            {
                var unitString = UnitStrings.Instance[units];
                if (unitString != null)
                {
                    // A known unit brings its own flags. An unknown unit string gets Base and
                    // Exponent.
                    allowEngineeringUnits = unitString.EngineeringAllowedFlag;
                }
                else
                {
                    // Custom user variable.
                    allowEngineeringUnits = (AllowEngineeringUnits.Base | AllowEngineeringUnits.Exponent);
                }
            }
            digitalMeter.ShowUnitsSelection = allowEngineeringUnits != AllowEngineeringUnits.None;

            var unitsSelection = new List<DigitalMeter.Units>();
            if ((allowEngineeringUnits & AllowEngineeringUnits.Milli) == AllowEngineeringUnits.Milli)
            {
                unitsSelection.Add(DigitalMeter.Units.MilliUnit);
            }
            // Base is offered only when the flags equal exactly Exponent|Base. For example, an
            // unknown unit gives the list [Base, Kilo, Mega], and a unit whose flags also include
            // Milli gets no Base entry.
            if (allowEngineeringUnits == (AllowEngineeringUnits.Exponent | AllowEngineeringUnits.Base))
            {
                unitsSelection.Add(DigitalMeter.Units.Base);
            }
            if ((allowEngineeringUnits & AllowEngineeringUnits.Exponent) == AllowEngineeringUnits.Exponent)
            {
                unitsSelection.Add(DigitalMeter.Units.KiloUnit);
                unitsSelection.Add(DigitalMeter.Units.MegaUnit);
            }

            digitalMeter.UnitsSelection = unitsSelection;
        }

        private void SetDigitalMeterStyle(bool digital)
        {
            digitalMeter.DigitalValue = digital;
        }

        /// <summary>
        /// Returns an empty tooltip when there is no provider.
        /// </summary>
        private string GetTooltipName(IPWDataProvider dataProvider)
        {
            if (dataProvider == null)
            {
                return string.Empty;
            }

            return dataProvider.Name;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Must stay symmetrical with UnhookUIControls so that each handler added here is removed
        /// again.
        /// </summary>
        private void HookUIControls()
        {
            digitalMeter.MouseDown += DigitalMeter_MouseDown;
            var notifier = (INotifyPropertyChanged)digitalMeter;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnDigitalMeterPropertyChanged;
            }
        }

        private void UnhookUIControls()
        {
            digitalMeter.MouseDown -= DigitalMeter_MouseDown;
            var notifier = (INotifyPropertyChanged)digitalMeter;
            if (notifier != null)
            {
                notifier.PropertyChanged -= OnDigitalMeterPropertyChanged;
            }
        }

        /// <summary>
        /// Re-raises a mouse-down on the inner meter as this control's own mouse-down, so base
        /// handling also sees clicks that land on the child.
        /// </summary>
        private void DigitalMeter_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        /// <summary>
        /// When the user changes the decimal position or the unit on the meter, the rebuilt format
        /// string is written back to the data source.
        /// </summary>
        private void OnDigitalMeterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(DigitalMeter.DecimalIndicatorPosition):
                case nameof(DigitalMeter.CurrentUnit):
                    {
                        var newNumberFormatting = GetNumberFormattingFromDigitalMeter();
                        if (DataSource != null)
                        {
                            DataSource.NumberFormatting = newNumberFormatting;
                        }
                        break;
                    }
            }
            
        }

        /// <summary>
        /// Re-applies only the preference that changed. Color and name updates need a data source
        /// and are skipped without one, while the digital style does not need one.
        /// </summary>
        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Preferences.UseColoredMeters):
                    {
                        var dataSource = DataSource;
                        if (dataSource == null)
                        {
                            return;
                        }
                        SetColorsToDigitalMeter(dataSource, Preferences.Instance.UseColoredMeters);
                        break;
                    }
                case nameof(Preferences.UseDigitalMeters):
                    {
                        SetDigitalMeterStyle(Preferences.Instance.UseDigitalMeters);
                        break;
                    }
                case nameof(Preferences.UseShortenedMeterNames):
                    {
                        var dataSource = DataSource;
                        if (dataSource == null)
                        {
                            return;
                        }
                        SetNameToDigitalMeter(dataSource, Preferences.Instance.UseShortenedMeterNames);
                        break;
                    }
            }
        }

        #endregion

        /// <summary>
        /// Forwards to the inner meter so its cached values are refreshed after a data source
        /// change.
        /// </summary>
        internal void CacheValues()
        {
            digitalMeter.CacheValues();
        }

        internal bool Review
        {
            set
            {
                digitalMeter.Review = value;
            }
        }

        internal double ReviewTime
        {
            set
            {
                digitalMeter.ReviewTime = value;
            }
        }

        /// <summary>
        /// Uses the inner meter's border color once it exists and falls back to the base value
        /// before then. A value set before the inner meter exists is not stored.
        /// </summary>
        public override System.Drawing.Color BorderColor     
        { 
            get
            {          
                if (digitalMeter != null)
                {
                    return digitalMeter.BorderColor;
                }
                return base.BorderColor;
            }
            set
            {           
                if (digitalMeter != null)
                {               
                    digitalMeter.BorderColor = value;
                }
            } 
        }
    }
}
