/*
 * Backs a compact toolbar over the same spectral-setup object, presenting each choice as a list of
 * strings plus a selected index for combo-style binding. The Idx properties translate between
 * positions in those lists and values in the setup, and their setters ignore negative indexes.
 * Setup changes are relayed by raising both the text name and the index name. The "More" command
 * raises SpectralSetupMoreNotification; the explicit interface property of that name always
 * returns null, so listeners react to the notification itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Perception.Controls.Generic;
using Perception.Core.Binding;
using Perception.Core.Conversion;
using Perception.Core.Property;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using Perception.SpectralDisplay.Data.Properties;
using System.Collections.ObjectModel;
using System.Linq;
using Perception.FFT;
using DevExpress.Mvvm.Native;

namespace Perception.SpectralDisplay.Data.ViewModel
{
	public class SpectralToolbarViewModel : PropertyChanged, ISpectralToolbarViewModel
	{
        /// <summary>
        /// Filled on the first read of SpectrumTypes, so SpectrumTypeIdx finds no match until that
        /// list has been read.
        /// </summary>
        List<string> _spectrumTypes = new List<string>();
        private readonly ISpectralDisplaySpectralSetup _spectralSetup;
        /// <summary>
        /// Supplied by the caller and converted into _spectrogramPropertiesImage on first use.
        /// </summary>
        private readonly Bitmap _propertiesImage;

        private System.Windows.Input.ICommand _moreCommand;
        private System.Windows.Media.Imaging.BitmapSource _spectrogramPropertiesImage;
        /// <summary>
        /// The order matters: index 0 is "on" and index 1 is "off", matching the mapping in
        /// AveragingEnabledIdx.
        /// </summary>
        List<string> _OnOff = new List<string> { Resources.IDS_AVERAGING_ON, Resources.IDS_AVERAGING_OFF };
        /// <summary>
        /// Built once on the first read of AllowedResolutions and then reused.
        /// </summary>
        private ObservableCollection<string> _allowedResolutions;
        /// <summary>
        /// Stored only; changing it raises no notification.
        /// </summary>
        private bool _averagingSupported = true;

        public SpectralToolbarViewModel(ISpectralDisplaySpectralSetup spectralSetup, Bitmap propertiesImage)
        {
            _propertiesImage = propertiesImage;
            _spectralSetup = spectralSetup;
            HookPropertyChanged<ISpectralDisplaySpectralSetup>(_spectralSetup, OnSpectralSetupChanged);
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                UnhookPropertyChanged<ISpectralDisplaySpectralSetup>(_spectralSetup, OnSpectralSetupChanged);
            }
            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Each relayed source change raises both the display text and the index property, so a
        /// combo box updates its caption and its selection together.
        /// </summary>
        private void OnSpectralSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SpectrumType":
                    NotifyPropertyChanged("SpectrumType");
                    NotifyPropertyChanged("SpectrumTypeIdx");
                    break;
                case "FrequencyAttributtes":
                    NotifyPropertyChanged("Resolution");
                    NotifyPropertyChanged("ResolutionIdx");
                    NotifyPropertyChanged("ResolutionEnabled");
                    NotifyPropertyChanged("NumberOfLines");
                    NotifyPropertyChanged("NumberOfLinesIdx");
                    break;
                case "AveragingEnabled":
                    NotifyPropertyChanged("AveragingEnabled");
                    NotifyPropertyChanged("AveragingEnabledIdx");
                    break;
            }
        }


        public virtual BitmapSource PropertiesImage
        {
            get
            {
                if (_spectrogramPropertiesImage == null)
                {
                    var converter = new BitmapToBitmapSourceConverter();
                    _spectrogramPropertiesImage = converter.Convert(_propertiesImage, null, null, null) as BitmapSource;
                }
                return _spectrogramPropertiesImage;
            }
        }

        public ICommand SpectralSetupMoreCommand
        {
            get
            {
                return _moreCommand ?? (_moreCommand = new BasicCommand(SpectralSetupMore, true));
            }
        }

        /// <summary>
        /// Always null; only the change notification for this name carries meaning.
        /// </summary>
        object ISpectralToolbarViewModel.SpectralSetupMoreNotification => null;

        private void SpectralSetupMore()
        {
            NotifyPropertyChanged("SpectralSetupMoreNotification");
        }

        #region Properties

        /// <summary>
        /// Returns null when the current type has no entry in SpectralConstants.SpectrumTypes.
        /// </summary>
        public string SpectrumType
        {
            get
            {
                string type;
                if (!SpectralConstants.SpectrumTypes.TryGetValue(_spectralSetup.SpectrumType, out type))
                    return null;
                else
                    return type;
            }
        }

        /// <summary>
        /// The getter indexes the dictionary directly and throws KeyNotFoundException if the type
        /// is missing, unlike SpectrumType. The setter maps the list entry's display string back to
        /// a type through SpectrumStringToType, and an index past the end throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public int SpectrumTypeIdx
        {
            get
            {
                return _spectrumTypes.IndexOf(x => x == SpectralConstants.SpectrumTypes[_spectralSetup.SpectrumType]);
            }
            set
            {
                if (value < 0) return;
                _spectralSetup.SpectrumType = SpectralConstants.SpectrumStringToType[_spectrumTypes[value]];
            }
        }

        /// <summary>
        /// On the first read it fills the list, then raises SpectrumTypeIdx so a bound selector can
        /// pick the current item. Each read returns a new copy of the list.
        /// </summary>
        public ObservableCollection<string> SpectrumTypes
        {
            get
            {
                if (_spectrumTypes.Count == 0)
                {
                    foreach (var item in SpectralConstants.SpectrumTypes)
                    {
                        _spectrumTypes.Add(item.Value);
                    }
                    NotifyPropertyChanged("SpectrumTypeIdx");
                }
                return new ObservableCollection<string>(_spectrumTypes);
            }
        }

        public bool ResolutionEnabled
        {
            get
            {
                return !double.IsNaN(_spectralSetup.Resolution);
            }
        }

        /// <summary>
        /// The "N" format gives a culture-formatted number with two decimals, so 1.5 becomes "1.50"
        /// before it is placed into IDS_TOOLBAR_RESOLUTION. Applying "{0:N}" to an already
        /// formatted string leaves the text unchanged.
        /// </summary>
        public string Resolution
        {
            get
            {
                var resolution = double.IsNaN(_spectralSetup.Resolution)
                                     ? FloatingPoint.InvalidValue
                                     : _spectralSetup.Resolution.ToString("N");
                return string.Format(Resources.IDS_TOOLBAR_RESOLUTION,string.Format("{0:N}",resolution));
            }
        }

        /// <summary>
        /// Matches with Object.Equals on boxed doubles, so only an exact value is found: 1.25 does
        /// not match 1.2500001. The setter bounds-checks both ends against a copy of the list.
        /// </summary>
        public int ResolutionIdx
        {
            get
            {
                return _spectralSetup.AllowedResolutions.ToList().IndexOf(x => Object.Equals(x, _spectralSetup.Resolution));
            
            }
            set
            {
                var res = new List<double>(_spectralSetup.AllowedResolutions);
                if (value < 0 || value >= res.Count()) return;
                _spectralSetup.Resolution = res[value]; 
                
            }
        }

        /// <summary>
        /// The wrapper is linked to the setup's AllowedResolutions collection rather than copied.
        /// Once it exists, ResolutionIdx is raised so the selection can be resolved against the new
        /// list.
        /// </summary>
        public ObservableCollection<string> AllowedResolutions
        {
            get
            {
                if (_allowedResolutions == null)
                {
                    _allowedResolutions = new ResolutionCollection(_spectralSetup.AllowedResolutions);
                    NotifyPropertyChanged("ResolutionIdx");
                }
                return _allowedResolutions;
            }
        }

        public string NumberOfLines
        {
            get
            {
                return string.Format(Resources.IDS_TOOLBAR_LINES, _spectralSetup.NumberOfLines);
            }
        }

        public int NumberOfLinesIdx
        {
            get
            {
                return _spectralSetup.AllowedNumberOfLines.IndexOf(x => Object.Equals(x, _spectralSetup.NumberOfLines));
            }
            set
            {
                if (value < 0) return;
                _spectralSetup.NumberOfLines = _spectralSetup.AllowedNumberOfLines[value];
            }
        }

        /// <summary>
        /// Each int is converted through double before ToString, so 800 becomes "800".
        /// </summary>
        public ObservableCollection<string> AllowedNumberOfLines
        {
            get
            {
                ObservableCollection<string> res = new ObservableCollection<string>();
                foreach (var r in _spectralSetup.AllowedNumberOfLines)
                {
                    res.Add(((double)r).ToString());
                }
                return res;
            }
        }

        /// <summary>
        /// Assigning an unchanged value returns early; a real change is stored without raising a
        /// notification.
        /// </summary>
        public bool AveragingSupported
        {
            get { return _averagingSupported; }
            set
            {
                if (_averagingSupported == value) return;
                _averagingSupported = value;
            }
        }

        public string AveragingEnabled
        {
            get
            {
                return string.Format(Resources.IDS_TOOLBAR_AVERAGING, _OnOff[AveragingEnabledIdx]);
            }
        }

        /// <summary>
        /// Maps enabled to 0 and disabled to 1. Setting 0 enables averaging, and any other
        /// non-negative index disables it, so 5 turns averaging off.
        /// </summary>
        public int AveragingEnabledIdx
        {
            get
            {
                return _spectralSetup.AveragingEnabled ? 0 : 1;

            }
            set
            {
                if (value < 0) return;
                _spectralSetup.AveragingEnabled = (value == 0);
            }
        }

        public ObservableCollection<string> OnOff
        {
            get
            {
                return new ObservableCollection<string>(_OnOff);
            }
        }
        #endregion


        /// <summary>
        /// Mirrors a collection of doubles as display strings. EnableCollectionSynchronization
        /// registers SyncRoot as the lock WPF takes when it reads this collection, so changes made
        /// off the UI thread can reach bound views.
        /// </summary>
        private class ResolutionCollection : ConcurrentLinkedObservableCollection<double, string>
        {
            public ResolutionCollection(ObservableCollection<double> sourceCollection)
            {
                Attach(sourceCollection);

                System.Windows.Data.BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            /// <summary>
            /// The number uses default culture formatting followed by the IDS_HZ text, so 1.25
            /// becomes "1.25 " plus that text.
            /// </summary>
            protected override string CreateLinkedItem(double item)
            {
                return string.Format("{0} {1}", item, Resources.IDS_HZ);
            }
        }
    }
}
