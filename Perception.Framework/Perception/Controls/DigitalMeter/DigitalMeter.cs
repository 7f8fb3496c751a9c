/*
 * Draws one pool value as a meter from a cache: CacheValues reads the live or review pool entry
 * into a number and a unit string, and OnPaint only renders that cache, so a new value shows only
 * after CacheValues runs and the control repaints. The name strip, digit area and unit area follow
 * one layout, the top quarter for the name, then three quarters of the width for the digits and
 * the rest for the unit. HandleClick uses the same three-quarter split to find clicks on the unit.
 * CurrentUnit and DecimalIndicatorPosition scale and format the cached number at paint time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Common;

namespace Perception.Controls.DigitalMeter
{
    /// <summary>
    /// A meter showing one value of the data pool: its name, the value with a fixed number of digits and the
    /// decimal point where the user sets it, scaled to a unit prefix (milli, kilo, mega) the user picks by
    /// clicking the unit. Live it reads the live pool entry, in review the review entry (e.g. at a cursor).
    /// </summary>
    public class DigitalMeter : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Unit prefixes a value can be shown in; UnitFactor and UnitPrefix map each to its divisor
        /// and symbol, and Base to 1 with no symbol.
        /// </summary>
        public enum Units
        {
            Base,
            MilliUnit,
            KiloUnit,
            MegaUnit,
        }

        public enum AutoSizeBehaviourStyle
        {
            Fixed,
            AutoSize,
            GrowHeight,
            EnableVertically,
        }

        /// <summary>
        /// Default digit count, which sets both the width of the dash placeholder and the precision
        /// of the value format.
        /// </summary>
        private const int NumberFieldWidthInDigits = 6;
        private string _reviewPoolEntryName;
        private string _tooltipText;
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// -1 means no fixed decimal point, and FormatValue then uses general format with
        /// NumberOfDigits significant digits.
        /// </summary>
        private int _decimalIndicatorPosition = -1;
        private Units _currentUnit = Units.Base;
        /// <summary>
        /// NaN stands for no readable value, and FormatValue draws it as a row of dashes.
        /// </summary>
        private double _cachedValue = double.NaN;
        private string _cachedUnit = string.Empty;

        public DigitalMeter()
        {
            // Double buffering keeps every repaint inside OnPaint without flicker, and
            // ResizeRedraw repaints the whole control on each resize because the layout scales
            // with its size.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            UnitsSelection = new List<Units>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Width to height of a meter: a digital (number) meter is wider than an analog one.</summary>
        public static double GetAspectRatio(bool digital)
        {
            // Width over height: a digital meter 40 high would be 120 wide, any other 60 wide.
            return digital ? 3.0 : 1.5;
        }

        public string LivePoolEntryName { get; private set; }
        public int NumberOfDigits { get; set; } = NumberFieldWidthInDigits;
        public bool LargeMeter { get; set; }
        public bool DigitalValue { get; set; } = true;
        public bool Review { get; set; }
        public double ReviewTime { get; set; }
        public bool ShowUnitsSelection { get; set; }
        public List<Units> UnitsSelection { get; set; }
        public bool UpdateOnValueChange { get; set; }
        public AutoSizeBehaviourStyle AutoSizeBehaviour { get; set; }
        public Color BorderColor { get; set; } = Color.Gray;
        public Color NameBackColor { get; set; } = Color.Transparent;
        public Color NameFontColor { get; set; } = Color.Black;
        public Color UnitsBackColor { get; set; } = Color.Transparent;
        public Color UnitsFontColor { get; set; } = Color.Black;
        public Color DigitsBackColor { get; set; } = Color.Black;
        public Color DigitsBeforeDecSepOnColor { get; set; } = Color.Lime;
        public Color DigitsBeforeDecSepOffColor { get; set; } = Color.DarkGreen;
        public Color DigitsAfterDecSepOnColor { get; set; } = Color.Lime;
        public Color DigitsAfterDecSepOffColor { get; set; } = Color.DarkGreen;

        /// <summary>The digit before which the decimal point stands (from 0), -1 for the value's own format.</summary>
        public int DecimalIndicatorPosition
        {
            get { return _decimalIndicatorPosition; }
            set
            {
                // Equal values return early so PropertyChanged fires only on a real change.
                if (_decimalIndicatorPosition == value)
                    return;
                _decimalIndicatorPosition = value;
                NotifyPropertyChanged();
            }
        }

        public Units CurrentUnit
        {
            get { return _currentUnit; }
            set
            {
                // The setter does not repaint; HandleClick invalidates after stepping, other
                // callers must do so themselves.
                if (_currentUnit == value)
                    return;
                _currentUnit = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>The pool entries the meter reads: live and in review.</summary>
        public void SetPoolEntryNames(string livePoolEntryName, string reviewPoolEntryName)
        {
            LivePoolEntryName = livePoolEntryName;
            _reviewPoolEntryName = reviewPoolEntryName;
            // The entry is read at once so the next paint shows it, and the repaint happens even
            // when UpdateOnValueChange is off.
            CacheValues();
            Invalidate();
        }

        public void SetTooltipText(string text)
        {
            _tooltipText = text;
            _toolTip.SetToolTip(this, text);
        }

        /// <summary>Reads the value and unit the meter shows from its pool entry.</summary>
        public void CacheValues()
        {
            // The review entry is read only while Review is set and it has a name; otherwise the
            // live entry is read, even in review.
            string name = Review && !string.IsNullOrEmpty(_reviewPoolEntryName) ? _reviewPoolEntryName : LivePoolEntryName;
            // Reset first so a missing entry, a null value or a failed conversion leaves NaN and
            // an empty unit, not the previous reading.
            _cachedValue = double.NaN;
            _cachedUnit = string.Empty;
            if (string.IsNullOrEmpty(name) || !DataManagerWrapper.DataManager.PoolEntries.EntryExists(name))
                return;
            PoolEntry entry = DataManagerWrapper.DataManager.PoolEntries[name];
            _cachedUnit = entry.Unit ?? string.Empty;
            if (entry.Value != null)
            {
                try
                {
                    // The invariant culture parses string values with a dot separator whatever the
                    // user's locale; only format and cast failures are caught, and both leave NaN.
                    _cachedValue = Convert.ToDouble(entry.Value, CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
                catch (InvalidCastException)
                {
                }
            }
            // Without UpdateOnValueChange the new value waits for the next repaint caused by
            // something else.
            if (UpdateOnValueChange)
                Invalidate();
        }

        /// <summary>A click on the unit (right quarter) steps to the next unit the meter offers.</summary>
        public void HandleClick(MouseEventArgs e)
        {
            if (e == null || !ShowUnitsSelection || UnitsSelection == null || UnitsSelection.Count == 0)
                return;
            // Only the right quarter counts: with Width 200, clicks from X 150 up step the unit.
            if (e.X < Width * 3 / 4)
                return;
            // A current unit missing from the list gives -1, so the step lands on the first entry;
            // otherwise it wraps, e.g. index 2 of 3 goes to 0.
            int index = UnitsSelection.IndexOf(CurrentUnit);
            CurrentUnit = UnitsSelection[(index + 1) % UnitsSelection.Count];
            Invalidate();
        }

        /// <summary>The value as shown: scaled to the unit prefix, with the decimal point at its position.</summary>
        private string FormatValue(double value)
        {
            // With NumberOfDigits 6 a missing value shows as six dashes.
            if (double.IsNaN(value))
                return new string('-', NumberOfDigits);
            // Dividing by the factor rescales to the prefix: 2500 in kilo gives 2.5, and 0.0025 in
            // milli gives 2.5.
            double scaled = value / UnitFactor(CurrentUnit);
            // A position of -1, or at or past NumberOfDigits, falls back to general format: G6
            // turns 12.3456789 into 12.3457.
            if (_decimalIndicatorPosition < 0 || _decimalIndicatorPosition >= NumberOfDigits)
                return scaled.ToString("G" + NumberOfDigits, CultureInfo.CurrentCulture);
            // Fixed format with NumberOfDigits minus the position as decimals: 6 digits and
            // position 2 give F4, so 12.3456789 shows as 12.3457.
            int decimals = NumberOfDigits - _decimalIndicatorPosition;
            return scaled.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }

        private static double UnitFactor(Units unit)
        {
            switch (unit)
            {
                case Units.MilliUnit: return 1e-3;
                case Units.KiloUnit: return 1e3;
                case Units.MegaUnit: return 1e6;
                default: return 1.0;
            }
        }

        private static string UnitPrefix(Units unit)
        {
            switch (unit)
            {
                case Units.MilliUnit: return "m";
                case Units.KiloUnit: return "k";
                case Units.MegaUnit: return "M";
                default: return string.Empty;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bounds = ClientRectangle;
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            // Integer layout: a 200 by 100 meter gets a 200 by 25 name strip, 150 by 75 digits and
            // a 50 by 75 unit area; the unit takes the remainder, so width 201 gives it 51.
            int nameHeight = bounds.Height / 4;
            var nameRect = new Rectangle(bounds.X, bounds.Y, bounds.Width, nameHeight);
            var valueRect = new Rectangle(bounds.X, bounds.Y + nameHeight, bounds.Width * 3 / 4, bounds.Height - nameHeight);
            var unitRect = new Rectangle(valueRect.Right, valueRect.Y, bounds.Width - valueRect.Width, valueRect.Height);
            using (var nameBack = new SolidBrush(NameBackColor))
            using (var digitsBack = new SolidBrush(DigitsBackColor))
            using (var unitsBack = new SolidBrush(UnitsBackColor))
            {
                e.Graphics.FillRectangle(nameBack, nameRect);
                e.Graphics.FillRectangle(digitsBack, valueRect);
                e.Graphics.FillRectangle(unitsBack, unitRect);
            }
            // The tooltip text, when set, replaces the pool entry name as the caption.
            TextRenderer.DrawText(e.Graphics, _tooltipText ?? LivePoolEntryName ?? string.Empty, Font, nameRect, NameFontColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(e.Graphics, FormatValue(_cachedValue), Font, valueRect, DigitsBeforeDecSepOnColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            // The prefix and the cached unit are joined, e.g. k and V give kV.
            TextRenderer.DrawText(e.Graphics, UnitPrefix(CurrentUnit) + _cachedUnit, Font, unitRect, UnitsFontColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            // Drawn last so the filled areas do not cover the border.
            ControlPaint.DrawBorder(e.Graphics, bounds, BorderColor, ButtonBorderStyle.Solid);
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call it without
        /// arguments.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
