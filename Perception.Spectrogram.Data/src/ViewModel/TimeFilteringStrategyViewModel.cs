/*
 * Presents time filtering settings as bindable values: start and end times as strings, a one-of-N
 * factor, and an auto/fixed scale pair. Reads and writes go straight to the time filtering
 * properties object, with some validation on writes. The subscription made in the constructor
 * relays that object's changes under this class's property names until disposal removes it.
 */
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Interfaces.Components;
using PRIROLOR.Platform.Presentation.Contour;
using PRIROLOR.Platform.Presentation.Contour.Data;
using PRIROLOR.Platform.Presentation.Contour.Plotting.Series;
using System.ComponentModel;

namespace Perception.Spectrogram.Data.ViewModel
{
    public class TimeFilteringStrategyViewModel:PropertyChanged
    {
        private readonly ITimeFilteringProperties _timeFilteringProperties;

        public TimeFilteringStrategyViewModel(ITimeFilteringProperties timeSkippingProperties)
        {
            _timeFilteringProperties = timeSkippingProperties;
            _timeFilteringProperties.HookPropertyChanged(TimeSkippingPropertiesChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if(disposing)
            {
                _timeFilteringProperties.UnhookPropertyChanged(TimeSkippingPropertiesChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Maps each source name to the matching view-facing name; AutoScale raises both
        /// IsAutoScale and IsFixedScale because each is derived from it.
        /// </summary>
        private void TimeSkippingPropertiesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(_timeFilteringProperties.XMinFixed):
                    NotifyPropertyChanged(nameof(StartTime));
                    break;
                case nameof(_timeFilteringProperties.XMaxFixed):
                    NotifyPropertyChanged(nameof(EndTime));
                    break;
                case nameof(_timeFilteringProperties.OneOfNFactor):
                    NotifyPropertyChanged(nameof(OneOfNFactor));
                    break;
                case nameof(_timeFilteringProperties.AutoScale):
                    NotifyPropertyChanged(nameof(IsAutoScale));
                    NotifyPropertyChanged(nameof(IsFixedScale));
                    break;
            }
        }

        /// <summary>
        /// A NaN start shows as "0"; other values are narrowed to float and formatted by
        /// FloatingPointString.Format with argument 2, so digits beyond float precision are lost in
        /// the text.
        /// </summary>
        public string StartTime
        {
            get
            {
                if (double.IsNaN(_timeFilteringProperties.XMinFixed))
                {
                    return "0";
                }

                return FloatingPointString.Format((float)_timeFilteringProperties.XMinFixed, 2);
            }

            set
            {
                double result = FloatingPoint.ConvertStringToDouble(value);
                // A start later than the current end is dropped without error: with end 10, "12"
                // is ignored and "5" is stored. If the end is NaN the comparison is false and any
                // start is accepted.
                if (result > _timeFilteringProperties.XMaxFixed)
                {
                    return;
                }
                _timeFilteringProperties.XMinFixed = result;
            }
        }

        public string EndTime
        {
            get
            {
                if (double.IsNaN(_timeFilteringProperties.XMaxFixed))
                {
                    return "0";
                }

                return FloatingPointString.Format((float)_timeFilteringProperties.XMaxFixed, 2);
            }

            // The end time is stored as converted, with no comparison against the start time.
            set
            {
                _timeFilteringProperties.XMaxFixed = FloatingPoint.ConvertStringToDouble(value);
            }
        }

        public int OneOfNFactor
        {
            get
            {
                return _timeFilteringProperties.OneOfNFactor;
            }

            set
            {
                // Factors below 1 are ignored, so 0 or -3 leave the stored value unchanged.
                if (value < 1)
                {
                    return;
                }
                _timeFilteringProperties.OneOfNFactor = value;
            }
        }

        public bool IsAutoScale
        {
            get
            {
                return _timeFilteringProperties.AutoScale;
            }
            set
            {
                _timeFilteringProperties.AutoScale = value;
            }
        }

        /// <summary>
        /// Inverse view of AutoScale, so setting true turns auto scale off.
        /// </summary>
        public bool IsFixedScale
        {
            get
            {
                return !_timeFilteringProperties.AutoScale;
            }
            set
            {
                _timeFilteringProperties.AutoScale = !value;
            }
        }

        /// <summary>
        /// Always decimal.MaxValue, independent of the filtering properties.
        /// </summary>
        public decimal MaxValue
        {
            get
            {
                return decimal.MaxValue;
            }
        }
    }
}
