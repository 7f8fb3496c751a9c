/*
 * Presents the recording setup (name, sequence number, folder and disk location) to WPF bindings
 * and tracks whether recordings go to the PC or to a mainframe. The constructor hooks change
 * events on the recording setup, its capabilities, its error info and the mainframe collection.
 * The handlers re-raise notifications for the view-model properties derived from those sources,
 * and DisposeInternal unhooks the same handlers. UpdateStorageLocations derives the two location
 * flags and mainframe-option visibility from the setup's DiskLocation and its allowed values.
 * SetMainframeStorageError turns DiskLocation validation errors into an error on LocationMfVisible
 * and a text. StorageFolders lazily builds a list holding one item bound directly to the recording
 * setup plus one MainframeStorageFolderViewModel per mainframe, which override path, name and
 * visibility rules.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Perception.Controls.Engine.Commands;
using Perception.Controls.Engine.Properties;
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;

namespace Perception.Controls.Engine.ViewModels
{
    /// <summary>
    /// The acquisition system is also handed to the base class, which calls AcquisitionIdleChanged
    /// when the idle state changes.
    /// </summary>
    public class RecordingSettingsViewModel : AcquisitionStateViewModel
    {
        #region Members

        /// <summary>
        /// Created on first read of StorageFolders, not in the constructor.
        /// </summary>
        private RecordingSettingsViewModel.StorageFolderCollection _storageFolders;
        private readonly IAcquisitionRecordingSetup _recordingSetup;
        private readonly IAcquisitionSystem _acquisitionSystem;
        /// <summary>
        /// The recording setup viewed as INotifyDataErrorInfo; null when the setup does not
        /// implement that interface.
        /// </summary>
        private readonly INotifyDataErrorInfo _errorInfo;
        /// <summary>
        /// Mirrors whether DiskLocation is the PC value; recomputed by UpdateStorageLocations after
        /// each DiskLocation change.
        /// </summary>
        private bool _isLocationPC;
        /// <summary>
        /// True for both the MF and MF_LOCAL disk locations; both flags are false when DiskLocation
        /// is any other value.
        /// </summary>
        private bool _isLocationMainframe;
        /// <summary>
        /// Holds the concatenated DiskLocation validation messages, or null when there are none.
        /// </summary>
        private string _mfStorageError;
        /// <summary>
        /// True when the DiskLocation capability offers any mainframe value, so the mainframe
        /// option can be shown.
        /// </summary>
        private bool _locationMfVisible;
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Parameterless constructor: passes null to the base, hooks nothing and leaves every field
        /// null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public RecordingSettingsViewModel() : base(null) { }
        /// <summary>
        /// Handlers are hooked before the initial sync below, so any change after construction is
        /// picked up.
        /// </summary>
        public RecordingSettingsViewModel(IAcquisitionRecordingSetup recordingSetup, IAcquisitionSystem acquisitionSystem) : base(acquisitionSystem)
        {
            _recordingSetup = recordingSetup;
            _acquisitionSystem = acquisitionSystem;

            _errorInfo = _recordingSetup as INotifyDataErrorInfo;

            _recordingSetup.HookPropertyChanged(OnRecordingSetupChanged);
            _recordingSetup?.Capabilities.HookPropertyChanged(OnCapabilitiesChanged);
            _errorInfo.HookDataErrorChanged(OnErrorsChanged);
            _acquisitionSystem.Mainframes.HookPropertyChanged(OnAcquisitionSystemChanged);

            // Synchronize visibility of Mainframe storage errors
            if (_errorInfo != null)
            {
                // No error event has fired yet, so existing DiskLocation errors are copied once
                // here.
                SetMainframeStorageError();
            }

            // Sets the location flags from the setup's current DiskLocation, since no change event
            // has arrived yet.
            UpdateStorageLocations();
        }

        /// <summary>
        /// Unhooks exactly the handlers the constructor hooked, so the longer-lived setup and
        /// system stop holding this view model.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _recordingSetup?.Capabilities.UnhookPropertyChanged(OnCapabilitiesChanged);
                _recordingSetup.UnhookPropertyChanged(OnRecordingSetupChanged);
                _errorInfo.UnhookDataErrorChanged(OnErrorsChanged);
                _acquisitionSystem.Mainframes.UnhookPropertyChanged(OnAcquisitionSystemChanged);
                ((IEnumerable)_storageFolders).Dispose();
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Adding, removing or changing mainframes can change HasMainframeStorage, and
        /// WorkbenchStoragePathVisibility depends on it.
        /// </summary>
        private void OnAcquisitionSystemChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("HasMainframeStorage");
            NotifyPropertyChanged("WorkbenchStoragePathVisibility");
        }

        /// <summary>
        /// Only errors on DiskLocation are shown in this view; errors on other properties are
        /// ignored.
        /// </summary>
        private void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DiskLocation":
                    SetMainframeStorageError();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// A DiskLocation change resyncs the location flags first; the notifications below are
        /// raised for every setup change regardless of which property changed.
        /// </summary>
        private void OnRecordingSetupChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DiskLocation")
            {
                UpdateStorageLocations();
            }

            // Make any property sent for RecordingSetup valid on VM
            NotifyPropertyChanged("RecordingName");
            NotifyPropertyChanged("IsLocationPC");
            NotifyPropertyChanged("SequenceNumber");
            NotifyPropertyChanged("WorkbenchStoragePath");

        }

        /// <summary>
        /// The IsEnabled properties are re-raised so bindings query the capabilities again when the
        /// idle state changes.
        /// </summary>
        protected override void AcquisitionIdleChanged()
        {
            NotifyPropertyChanged("IsEnabledFolder");
            NotifyPropertyChanged("IsEnabledRecordingName");
            NotifyPropertyChanged("IsEnabledSelectStorageLocation");
            NotifyPropertyChanged("IsEnabledSequenceNumber");

            base.AcquisitionIdleChanged();
        }
        /// <summary>
        /// When the allowed DiskLocation values change, the mainframe option's visibility and the
        /// flags are recomputed.
        /// </summary>
        private void OnCapabilitiesChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DiskLocation":
                    UpdateStorageLocations();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Each read builds a new command instance over the current system and setup.
        /// </summary>
        public ICommand BrowseStorageFolderCommand
        {
            get { return new SelectFolderCommand(_acquisitionSystem, _recordingSetup);}
        }

        public bool IsEnabledSelectStorageLocation
        {
            get { return IsCapabilityEnabled(_recordingSetup.Capabilities, "DiskLocation"); }
        }

        public bool IsEnabledSequenceNumber
        {
            get { return IsCapabilityEnabled(_recordingSetup.Capabilities, "SequenceNumber"); }
        }

        public bool IsEnabledFolder
        {
            get { return IsCapabilityEnabled(_recordingSetup.Capabilities, "Folder"); }
        }

        public bool IsEnabledRecordingName
        {
            get { return IsCapabilityEnabled(_recordingSetup.Capabilities, "RecordingName"); }
        }

        public string Filename
        {
            get { return _recordingSetup.RecordingName; }
        }
        /// <summary>
        /// Setting true writes the PC location into the setup, while setting false writes nothing.
        /// If the setup then raises its DiskLocation change, UpdateStorageLocations resets both
        /// flags. For example, selecting the mainframe writes MF, and the handler then sets this
        /// flag false.
        /// </summary>
        public bool IsLocationPC
        {
            get { return _isLocationPC; }
            set
            {
                if (_isLocationPC == value) return;
                _isLocationPC = value;
                if (_isLocationPC)
                {
                    _recordingSetup.DiskLocation = CtrlDiskLocation.CTRL_DISK_LOCATION_PC;
                }
                NotifyPropertyChanged("IsLocationPC");
                NotifyPropertyChanged("WorkbenchStoragePathVisibility");
            }
        }
        /// <summary>
        /// Selecting the mainframe always writes CTRL_DISK_LOCATION_MF, even though MF_LOCAL is
        /// also read back as a mainframe location.
        /// </summary>
        public bool IsLocationMainframe
        {
            get { return _isLocationMainframe; }
            set
            {
                if (_isLocationMainframe == value) return;
                _isLocationMainframe = value;
                if (_isLocationMainframe)
                {
                    _recordingSetup.DiskLocation = CtrlDiskLocation.CTRL_DISK_LOCATION_MF;
                }
                NotifyPropertyChanged("IsLocationMainframe");
            }
        }

        public string MfStorageError
        {
            get { return _mfStorageError; }
            set
            {
                if (_mfStorageError == value) return;
                _mfStorageError = value;
                NotifyPropertyChanged("MfStorageError");
            }
        }

        /// <summary>
        /// Set by UpdateStorageLocations; it also carries the DiskLocation errors via SetErrors so
        /// bindings can show them on this property.
        /// </summary>
        public bool LocationMfVisible
        {
            get { return _locationMfVisible; }
            set
            {
                if (_locationMfVisible == value) return;
                _locationMfVisible = value;
                NotifyPropertyChanged("LocationMfVisible");
            }
        }


        public string RecordingName
        {
            get { return _recordingSetup.RecordingName; }
            set
            {
                _recordingSetup.RecordingName = value;
            }
        }

        /// <summary>
        /// Formatted to at least three digits, so 7 reads as "007" and 1234 as "1234". An input of
        /// "7" differs from "007", passes the check and is parsed and written as 7. Input that does
        /// not parse as uint (letters, a minus sign, empty or above uint.MaxValue) only re-raises
        /// the notification, so the bound text returns to the stored value.
        /// </summary>
        public string SequenceNumber
        {
            get { return string.Format("{0:000}", _recordingSetup.SequenceNumber); }
            set
            {
                if (value == SequenceNumber) return;
                uint sequenceNumber;
                if (uint.TryParse(value, out sequenceNumber))
                {
                    _recordingSetup.SequenceNumber = sequenceNumber;
                }
                else
                {
                    NotifyPropertyChanged("SequenceNumber");
                }
            }
        }

        /// <summary>
        /// The collection is created on first read and then cached.
        /// </summary>
        public ObservableCollection<StorageFolderViewModel> StorageFolders
        {
            get
            {
                if (_storageFolders == null)
                {
                    _storageFolders = new StorageFolderCollection(_acquisitionSystem);
                }
                return _storageFolders;
            }
        }

        #region Workbench storage path
        /// <summary>
        /// The value is ignored unless it names an existing directory; null also fails
        /// Directory.Exists and is ignored.
        /// </summary>
        public string WorkbenchStoragePath
        {
            get { return _recordingSetup.Folder; }
            set
            {
                if (_recordingSetup.Folder == value) return;
                if (!Directory.Exists(value)) return;

                _recordingSetup.Folder = value;
            }
        }
        public string WorkbenchInformationIconTooltipText => Resources.IDS_TOOLTIP_INFO_ICON_WORKBENCH_PATH;

        public string WorkbenchStoragePathTooltipText => Resources.IDS_TOOLTIP_SELECT_WORKBENCH_STORAGE_PATH;

        /// <summary>
        /// Shown only when every mainframe has mainframe storage and the PC location is not
        /// selected.
        /// </summary>
        public Visibility WorkbenchStoragePathVisibility
        {
            get 
            {
                if (HasMainframeStorage && !IsLocationPC)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }
        #endregion

        /// <summary>
        /// False with no acquisition system or no mainframes. Otherwise true only when every
        /// mainframe reports mainframe storage, so a single mainframe without it makes the result
        /// false.
        /// </summary>
        public bool HasMainframeStorage
        {
            get
            {
                if (_acquisitionSystem == null || _acquisitionSystem.Mainframes.Count == 0) return false;
                
                foreach (var mainframe in _acquisitionSystem.Mainframes)
                {
                    if (!mainframe.HasMainframeStorage)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns early without a setup or capabilities, leaving the flags at their last values.
        /// </summary>
        private void UpdateStorageLocations() 
        {
            if (_recordingSetup == null || _recordingSetup.Capabilities == null) return;

            var diskLocationCapabilities = _recordingSetup.Capabilities["DiskLocation"];
            // Wraps the raw capability so its allowed values can be read as CtrlDiskLocation
            // entries.
            var diskLocations = new TypedCapabilities<CtrlDiskLocation>(diskLocationCapabilities);
            var values = diskLocations.Values;

            // Either mainframe variant in the allowed values is enough to show the mainframe
            // option.
            LocationMfVisible = values.Contains(CtrlDiskLocation.CTRL_DISK_LOCATION_MF) || values.Contains(CtrlDiskLocation.CTRL_DISK_LOCATION_MF_LOCAL);

            // Both flags are assigned through their setters, so they raise notifications and, when
            // true, write their location into the setup.
            IsLocationPC = _recordingSetup.DiskLocation == CtrlDiskLocation.CTRL_DISK_LOCATION_PC;
            IsLocationMainframe = _recordingSetup.DiskLocation == CtrlDiskLocation.CTRL_DISK_LOCATION_MF || _recordingSetup.DiskLocation == CtrlDiskLocation.CTRL_DISK_LOCATION_MF_LOCAL;
        }

        /// <summary>
        /// Reads the current DiskLocation errors from the setup's error info.
        /// </summary>
        private void SetMainframeStorageError()
        {
            IEnumerable errorsList = _errorInfo.GetErrors("DiskLocation");

            // Copies the errors onto LocationMfVisible so the mainframe option shows them.
            SetErrors("LocationMfVisible", errorsList);

            StringBuilder builder = new StringBuilder();
            if (errorsList != null)
            {
                foreach (var error in errorsList)
                {
                    // Messages are joined with no separator, so errors "A" and "B" give "AB".
                    builder.Append(error.ToString());
                }
            }

            // An empty result is stored as null rather than an empty string.
            MfStorageError = builder.Length > 0 ? builder.ToString() : null;
        }
        #endregion

        #region Nested Classes
        /// <summary>
        /// Keeps one item per mainframe in step with the system's Mainframes collection, with the
        /// linked items created by CreateLinkedItem.
        /// </summary>
        internal class StorageFolderCollection : ConcurrentLinkedObservableCollection<IMainframe, StorageFolderViewModel>
        {
            private IAcquisitionSystem _acquisitionSystem;

            public StorageFolderCollection(IAcquisitionSystem acquisitionSystem)
                :base()
            {
                _acquisitionSystem = acquisitionSystem;
                // Links the collection to the mainframe list, which may be null when there is no
                // acquisition system.
                Attach(_acquisitionSystem?.Mainframes);
                ((Collection<StorageFolderViewModel>)this).Add(new StorageFolderViewModel(_acquisitionSystem, _acquisitionSystem?.AcquisitionSetup?.RecordingSetup));

                // Registers SyncRoot with WPF so bound views can read the collection while it is
                // changed under that lock from other threads.
                BindingOperations.EnableCollectionSynchronization(this, SyncRoot);
            }

            [ExcludeFromCodeCoverage]
            protected override StorageFolderViewModel CreateLinkedItem(IMainframe item)
            {
                // Each mainframe gets an item bound to that mainframe and to the system's
                // recording setup.
                return new MainframeStorageFolderViewModel(item, _acquisitionSystem);
            }

            /// <summary>
            /// True when at least one mainframe item lacks mainframe storage; the PC item is
            /// skipped by the type check.
            /// </summary>
            public bool MainframeWithoutMainframeStorage()
            {
                foreach (var item in Items)
                {
                    if (item is MainframeStorageFolderViewModel mainframe && !mainframe.HasMainframeStorage) return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Base item bound straight to the recording setup; its defaults describe the PC folder,
        /// and the subclass overrides them for a mainframe.
        /// </summary>
        public class StorageFolderViewModel : PropertyChanged
        {
            private readonly IAcquisitionRecordingSetup _recordingSetup;
            private readonly IAcquisitionSystem _acquisitionSystem;

            public StorageFolderViewModel(IAcquisitionSystem acquisitionSystem, IAcquisitionRecordingSetup recordingSetup)
                : base()
            {
                _acquisitionSystem = acquisitionSystem;
                _recordingSetup = recordingSetup;
                _recordingSetup.HookPropertyChanged(OnRecordingSetupChanged);
            }

            protected override bool IsDataBindingUsed => true;

            protected override void DisposeInternal(bool disposing)
            {
                if (disposing)
                {
                    // Cleanup resources consumed by the object here
                    _recordingSetup.UnhookPropertyChanged(OnRecordingSetupChanged);
                }

                base.DisposeInternal(disposing);
            }

            /// <summary>
            /// Any setup change may alter location, folder or tooltip, so all four dependent
            /// properties are re-raised.
            /// </summary>
            private void OnRecordingSetupChanged(object sender, PropertyChangedEventArgs e)
            {
                NotifyPropertyChanged("VisibilityItem");
                NotifyPropertyChanged("StoragePath");
                NotifyPropertyChanged("MainframeName");
                NotifyPropertyChanged("HyperlinkToolTipText");
            }

            /// <summary>
            /// The command is fetched by its settings key on every read.
            /// </summary>
            public ICommand OpenStrorageLocationClickCommand => CommandProvider.GetCommand("settings://OpenMainframeFolder");

            public ICommand BrowseStorageFolderCommand
            {
                get { return new SelectFolderCommand(_acquisitionSystem, _recordingSetup);}
            }

            /// <summary>
            /// Same rule as WorkbenchStoragePath: unchanged or non-existent folders are ignored.
            /// </summary>
            public virtual string StoragePath
            {
                get{ return _recordingSetup.Folder;}
                set
                {
                    if (_recordingSetup.Folder == value) return;
                    if (!Directory.Exists(value)) return;

                    _recordingSetup.Folder = value;
                }
            }

            /// <summary>
            /// Empty for the PC item; Equals and GetHashCode rely on this name.
            /// </summary>
            public virtual string MainframeName
            {
                get { return string.Empty; }
            }

            public virtual string HyperlinkToolTipText
            {
                get { return Resources.IDS_TOOLTIP_CLICK_TO_OPEN_STORAGE_LOCATION; }
            }

            public virtual bool CanEditStoragePath => true;

            /// <summary>
            /// The PC item is visible only while the PC location is selected.
            /// </summary>
            public virtual Visibility VisibilityItem
            {
                get
                {
                    if (DiskLocation == CtrlDiskLocation.CTRL_DISK_LOCATION_PC)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }

            public virtual Visibility MainframeNameVisibility => Visibility.Collapsed;

            public virtual Visibility InformationIconVisibility => Visibility.Collapsed;

            public virtual string InformationIconTooltipText => Resources.IDS_TOOLTIP_LOCAL_STORAGE_UNAVAILABLE;

            public virtual Visibility RemoteAccessUnavailableVisibility => Visibility.Collapsed;

            protected CtrlDiskLocation DiskLocation => _recordingSetup.DiskLocation;

            public ImageSource InformationIcon => ToImageSource(System.Drawing.SystemIcons.Information);

            /// <summary>
            /// Converts a GDI icon handle into a WPF bitmap; Int32Rect.Empty takes the whole icon.
            /// </summary>
            public static ImageSource ToImageSource(System.Drawing.Icon icon)
            {
                ImageSource imageSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                    icon.Handle,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());

                return imageSource;
            }

            private BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                    memory.Position = 0;
                    BitmapImage bitmapimage = new BitmapImage();
                    bitmapimage.BeginInit();
                    bitmapimage.StreamSource = memory;
                    bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapimage.EndInit();

                    return bitmapimage;
                }
            }

            #region IEquatable
            /// <summary>
            /// Items compare equal by MainframeName, either against a mainframe's Name or against
            /// another item's MainframeName.
            /// </summary>
            public override bool Equals(object obj)
            {
                if(obj is IMainframe mainframe)
                {
                    return MainframeName == mainframe.Name;
                }
                else if(obj is StorageFolderViewModel viewModel)
                {
                    return MainframeName == viewModel.MainframeName;
                }
                return false;
            }

            /// <summary>
            /// Hashes only MainframeName to stay consistent with Equals; the default string
            /// comparer also accepts a null name.
            /// </summary>
            public override int GetHashCode()
            {
                return -149035866 + EqualityComparer<string>.Default.GetHashCode(MainframeName);
            }
            #endregion
        }

        /// <summary>
        /// Item for one mainframe. It prefers the mainframe's own path and name and falls back to
        /// the shared recording setup folder.
        /// </summary>
        public class MainframeStorageFolderViewModel : StorageFolderViewModel
        {
            private IMainframe _mainframe;

            /// <summary>
            /// Uses the system's recording setup for the base item, so folder changes there still
            /// reach this item.
            /// </summary>
            public MainframeStorageFolderViewModel(IMainframe mainframe, IAcquisitionSystem acquisitionSystem) : base(acquisitionSystem, acquisitionSystem?.AcquisitionSetup?.RecordingSetup)
            {
                _mainframe = mainframe;
                _mainframe.HookPropertyChanged(OnMainframePropertyChanged);
            }

            protected override void DisposeInternal(bool disposing)
            {
                if (disposing)
                {
                    _mainframe.UnhookPropertyChanged(OnMainframePropertyChanged);
                }

                base.DisposeInternal(disposing);
            }

            /// <summary>
            /// Mainframe Name changes surface as MainframeName, StoragePath changes pass through
            /// under the same name, and other properties are ignored.
            /// </summary>
            private void OnMainframePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Name":
                        NotifyPropertyChanged("MainframeName");
                        break;
                    case "StoragePath":
                        NotifyPropertyChanged(e.PropertyName);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Falls back to the setup folder when the mainframe is null or its path is empty. The
            /// setter always writes the setup folder, never the mainframe.
            /// </summary>
            public override string StoragePath
            {
                get
                {
                    var storagePath = _mainframe?.StoragePath;
                    if (!string.IsNullOrEmpty(storagePath))
                    {
                        return storagePath;
                    }
                    else
                    {
                        return base.StoragePath;
                    }
                }
                set { base.StoragePath = value; }
            }

            public override string MainframeName
            {
                get
                {
                    return _mainframe?.Name;
                }
            }

            /// <summary>
            /// The reverse of the base rule: hidden while PC is selected, and also whenever no path
            /// is known.
            /// </summary>
            public override Visibility VisibilityItem
            {
                get
                {
                    if (DiskLocation == CtrlDiskLocation.CTRL_DISK_LOCATION_PC || string.IsNullOrEmpty(this.StoragePath))
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Visible;
                    }
                }
            }

            public override Visibility MainframeNameVisibility => Visibility.Visible;

            /// <summary>
            /// The information icon is shown only when this mainframe has no mainframe storage.
            /// </summary>
            public override Visibility InformationIconVisibility
            {
                get
                {
                    if(!HasMainframeStorage)
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
            }

            public override string InformationIconTooltipText
            {
                get
                {
                    return Resources.IDS_TOOLTIP_LOCAL_STORAGE_UNAVAILABLE;
                }
            }

            /// <summary>
            /// Offers to open the location when the mainframe has no mainframe storage or remote
            /// access is enabled; otherwise it reports that remote access is disabled.
            /// </summary>
            public override string HyperlinkToolTipText
            {
                get
                {
                    if (!HasMainframeStorage || _mainframe.RemoteAccessMode == CtrlMainframeRemoteAccessMode.CTRL_MAINFRAME_REMOTE_ACCESS_ENABLED)
                    {
                        return Resources.IDS_TOOLTIP_CLICK_TO_OPEN_STORAGE_LOCATION;
                    }
                    else
                    {
                        return Resources.IDS_TOOLTIP_REMOTE_ACCESS_DISABLED;
                    }
                }
            }

            /// <summary>
            /// The path can be edited only when this mainframe has no mainframe storage.
            /// </summary>
            public override bool CanEditStoragePath
            {
                get
                {
                    if (!HasMainframeStorage) return true;
                    return false;
                }
            }
            public bool HasMainframeStorage { get { return _mainframe.HasMainframeStorage; } }

        }
        #endregion
    }
}
