/*
 * Holds the EfficiencyBlock's supporting logic: naming, the data slicer's lifetime, data provider
 * selection, event wiring, serialization, disposal and text output. Construct is shared by both
 * constructors. It builds a PowerWizardDataSlicer over the hardware manager, and
 * SetAcquisitionState then starts or stops that slicer whenever the manager's AcquisitionState
 * changes. Both item collections are watched: an added item registers this block as a user and a
 * removed item unregisters it. Item Valid and ValidMU changes, and the setpoint manager's Enabled
 * flag, rebuild the measurement-uncertainty data providers. Disposal unregisters every provider
 * from the slicer before the slicer itself is disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using Perception.Core;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.DataHandling;
using Perception.PowerWizard.Interfaces;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Properties;
using Perception.Core.Extensions;

namespace Perception.PowerWizard.Data
{
    partial class EfficiencyBlock
    {
        /// <summary>
        /// Finishes the setup shared by the public and the deserialization constructor, so it must
        /// run after _powerWizardHardwareManager is assigned. The slicer is built from that manager
        /// cast to IPWAdditionalDataProvider. The cast yields null when the manager is null or does
        /// not implement that interface.
        /// </summary>
        private void Construct()
        {
            _setpointManager = SetpointManager.Instance;

            _dataSlicer = new PowerWizardDataSlicer(_powerWizardHardwareManager as IPWAdditionalDataProvider);

            // Subscribes to the setpoint manager's PropertyChanged; its Enabled changes rebuild
            // the MU data providers.
            HookSetpointManager(_setpointManager);

            // Brings the new slicer into step with an acquisition already in progress. Without a
            // hardware manager the slicer is created but not started here.
            if (_powerWizardHardwareManager != null)
            {
                SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
            }
        }

        /// <summary>
        /// Renames the block. The requested value may be altered by GetUniqueName, so _name can end
        /// up differing from value.
        /// </summary>
        private void SetName(string value)
        {
            string oldValue = _name;

            // The old and new names are passed to both formula databases, rtfdb true and false, so
            // their regions follow the rename. With empty item collections, as in the public
            // constructor, GetDatabase finds no database and only the field and the notification
            // change.
            _name = GetUniqueName(value);

            //Add to the renaming of formulas list
            GetDatabase(true)?.AddRegionToRename(oldValue, _name);
            GetDatabase(false)?.AddRegionToRename(oldValue, _name);

            NotifyPropertyChanged("Name");
        }

        /// <summary>
        /// Reads the manager through the diagram's PowerWizardSetup, not through the
        /// _powerWizardHardwareManager field. Returns null when the block has no diagram or the
        /// diagram has no setup.
        /// </summary>
        private IPWHardwareManager GetHardwareManager()
        {
            if (_diagram == null || _diagram?.PowerWizardSetup == null)
            {
                return null;
            }
            return _diagram.PowerWizardSetup.PowerWizardHardwareManager;
        }

        /// <summary>
        /// Produces a name that no other block in the diagram uses. Blank input falls back to
        /// EFFICIENCYBLOCK_NAME, and the hardware manager may adjust the name through
        /// MakeValidName. A clash is resolved by splitting off the trailing digits and counting
        /// upward from them. Example: if "Eff1" is taken, the split gives "Eff" and 1, the base
        /// becomes "Eff_" with format "0", and the first try is "Eff_2". If "Eff_007" is taken, the
        /// base is "Eff_" with format "000" and the first try is "Eff_008".
        /// </summary>
        private string GetUniqueName(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                name = EFFICIENCYBLOCK_NAME;
            }

            IPWHardwareManager mgr = GetHardwareManager();
            if (mgr != null)
            {
                mgr.MakeValidName(ref name);
            }

            // Without a diagram there is nothing to compare against, so the possibly adjusted name
            // is accepted as it is.
            ObservableCollection<IPWEfficiencyBlock> items = _diagram?.EfficiencyBlocks;
            if (items == null)
            {
                return name;
            }

            if (IsUniqueName(name, items))
            {
                return name;
            }

            string baseName;
            int seqNumber, digits;
            GetNameAndNumber(name, out baseName, out seqNumber, out digits);

            // Ensures a separator underscore, so "Eff" with trailing digits continues as "Eff_"
            // plus the next number.
            if (!baseName.EndsWith("_"))
            {
                baseName += "_";
            }

            int sequence = seqNumber;
            // The format has one "0" per original digit, which keeps the zero padding: 3 digits
            // give "000", so 8 prints as "008". With no digits the format is empty and numbers
            // print plainly, so a clashing "Eff" becomes "Eff_1".
            string format = string.Empty;
            for (int i = 0; i < digits; i++)
            {
                format += "0";
            }

            // The current name is already known to clash, so the first pass always increments; the
            // loop stops at the first free number.
            while (!IsUniqueName(name, items))
            {
                sequence++;
                name = string.Format("{0}{1}", baseName, sequence.ToString(format));
            }

            return name;
        }

        /// <summary>
        /// Splits fullName into the text before its trailing run of digits, the number those digits
        /// form, and the digit count. Example: "Eff_007" scans '7', '0', '0', stops at '_' and
        /// yields "Eff_", 7 and 3. A name without trailing digits yields itself, 0 and 0. A name
        /// made only of digits keeps the whole name as base, because the scan never meets a
        /// non-digit.
        /// </summary>
        private void GetNameAndNumber(string fullName, out string baseName, out int seqNumber, out int digits)
        {
            seqNumber = 0;

            baseName = fullName;

            digits = 0;
            string digitStr = string.Empty;

            for (int i = fullName.Length - 1; i >= 0; i--)
            {
                if (Char.IsDigit(fullName[i]))
                {
                    digitStr = fullName[i].ToString() + digitStr;
                    digits++;
                }
                else
                {
                    baseName = fullName.Substring(0, i + 1);
                    break;
                }
            }

            int num;
            // Fails on an empty digit string or on a run too large for Int32, such as
            // "99999999999". seqNumber then stays 0 while digits still counts the run.
            if (Int32.TryParse(digitStr, out num))
            {
                seqNumber = num;
            }
        }

        /// <summary>
        /// Uses string.Equals, which is ordinal and case-sensitive, and skips this block by
        /// reference. Keeping the block's own current name therefore never counts as a clash, and
        /// "eff1" and "Eff1" count as different names.
        /// </summary>
        private bool IsUniqueName(string name, ObservableCollection<IPWEfficiencyBlock> efficiencyBlocks)
        {
            foreach (IPWEfficiencyBlock efficiencyBlock in efficiencyBlocks)
            {
                if (!ReferenceEquals(efficiencyBlock, this))
                {
                    if (string.Equals(efficiencyBlock.Name, name))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Passes every item that is an IPWDataProvider to the slicer, with no name or Enabled
        /// filter. Other items are skipped, and a null list or a null slicer makes this a no-op.
        /// The generic parameter lets both formula operation lists and provider lists be passed.
        /// </summary>
        private void UnregisterDataProviders<T>(IPWDataSlicer dataSlicer, IReadOnlyList<T> items)
        {
            if (items == null)
                return;

            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
            foreach (var item in items)
            {
                if (item is IPWDataProvider)
                {
                    dataProviders.Add((IPWDataProvider)item);
                }
            }

            if (dataSlicer != null)
            {
                dataSlicer.UnregisterDataNotifiers(dataProviders);
            }
        }

        /// <summary>
        /// Only providers with a non-empty Name that are Enabled reach the slicer; all other items
        /// are left out. A null list or a null slicer makes this a no-op.
        /// </summary>
        private void RegisterDataProviders<T>(IPWDataSlicer dataSlicer, IReadOnlyList<T> items)
        {
            if (items == null)
                return;

            List<IPWDataProvider> dataProviders = new List<IPWDataProvider>();
            foreach (var item in items)
            {
                if (item is IPWDataProvider)
                {
                    IPWDataProvider dataProvider = (IPWDataProvider)item;
                    if (!String.IsNullOrEmpty(dataProvider.Name) && dataProvider.Enabled)
                    {
                        dataProviders.Add(dataProvider);
                    }
                }
            }

            if (dataSlicer != null)
            {
                dataSlicer.RegisterDataNotifiers(dataProviders);
            }
        }

        #region HardwareManager
        /// <summary>
        /// Moves the PropertyChanged subscription from the old manager to the new one; unhooking
        /// first keeps the block from listening to both. The slicer is not rebuilt here; it stays
        /// the one Construct made.
        /// </summary>
        private void SetPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            UnhookPowerWizardHardwareManager(_powerWizardHardwareManager);
            _powerWizardHardwareManager = powerWizardHardwareManager;
            HookPowerWizardHardwareManager(_powerWizardHardwareManager);
        }

        /// <summary>
        /// For compensateStart, compensateStop and measure, TimeoutSeconds is refreshed from the
        /// current averager preferences and the slicer is started. idle stops the slicer, and any
        /// other state leaves it as it is.
        /// </summary>
        private void SetAcquisitionState(PWAcquisitionState acquisitionState)
        {
            switch (acquisitionState)
            {
                case PWAcquisitionState.compensateStart:
                case PWAcquisitionState.compensateStop:
                case PWAcquisitionState.measure:
                    if (_dataSlicer != null)
                    {
                        _dataSlicer.TimeoutSeconds = PowerWizardDataSlicer.GetTimeout(Preferences.Instance.AveragerSettings);
                        _dataSlicer.Start();
                    }
                    break;
                case PWAcquisitionState.idle:
                    _dataSlicer?.Stop();
                    break;
                default:
                    break;
            }
        }
        #endregion HardwareManager

        #region DataProviders

        #region Meter DataProviders
        /// <summary>
        /// The block-level part of the meter candidates: the providers its own slicer offers
        /// through GetAvailableAsyncPowerWizardDataProvidersFromSlicer.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAvailableMeterPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableAsyncPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// Brings the meter selections into step with what is available now. With allowInit and the
        /// init flag still set, the meter setup gets its initial selection. The flag stays set only
        /// while that selection is empty, so initialization is retried on later calls until
        /// something is selected.
        /// </summary>
        private void UpdateMeterPowerWizardDataProviders(bool allowInit)
        {
            if (allowInit)
            {
                if (_initMeterDataProvidersSetup)
                {
                    _setup.MeterDataProvidersSetup.SetInitialDataProviders();
                    _initMeterDataProvidersSetup = _setup.MeterDataProvidersSetup.SelectedDataProviders.Count == 0;
                }
            }
            
            // The block's meter selection is checked against two lists: first the meter providers
            // of the items and the block, then the slicer's signal providers. The main meters
            // selection is checked only against the slicer's own asynchronous providers.
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAllAvailableMeterDataProviders());
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableDisplayPowerWizardDataProviders());
            DataProviderHelper.UpdatePowerWizardDataProviders(_mainMetersSetup.MeterDataProvidersSetup.SelectedDataProviders, GetAvailableMeterPowerWizardDataProviders());
        }
        #endregion

        #region Display DataProviders
        private IReadOnlyList<IPWDataProvider> GetAvailableDisplayPowerWizardDataProviders()
        {
            return DataProviderHelper.GetAvailableSignalPowerWizardDataProvidersFromSlicer(_dataSlicer);
        }

        /// <summary>
        /// Uses the same init-until-non-empty pattern for the display selection. That selection is
        /// then checked against all signal providers of inputs, outputs and the block.
        /// </summary>
        private void UpdateDisplayPowerWizardDataProviders(bool allowInit)
        {
            if (allowInit)
            {
                if (_initDisplayDataProvidersSetup)
                {
                    _setup.DisplayDataProvidersSetup.SetInitialDataProviders();
                    _initDisplayDataProvidersSetup = _setup.DisplayDataProvidersSetup.SelectedDataProviders.Count == 0;
                }
            }
            
            DataProviderHelper.UpdatePowerWizardDataProviders(_setup.DisplayDataProvidersSetup.SelectedDataProviders, GetAllAvailableDisplayDataProviders());
        }
        #endregion

        /// <summary>
        /// Gathers meter candidates in a fixed order: the providers of each input, then of each
        /// output, then of the block's slicer. Items that are not IPWDataProvidersSource add
        /// nothing. Contains drops a provider equal to one already gathered, so a provider exposed
        /// by both an input and an output appears once, at its first position. A new list is built
        /// on every call.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAllAvailableMeterDataProviders()
        {
            List<IPWDataProvider> availableMeterDataProviders = new List<IPWDataProvider>();

            //Get the data providers in the inputs
            foreach (IPWEfficiencyItem item in _inputs)
            {
                IPWDataProvidersSource source = item as IPWDataProvidersSource;
                IReadOnlyList<IPWDataProvider> dataProviders = source?.AvailableAsyncDataProviders;

                if (dataProviders != null && dataProviders.Count > 0)
                {
                    foreach (IPWDataProvider dataProvider in dataProviders)
                    {
                        if (!availableMeterDataProviders.Contains(dataProvider))
                        {
                            availableMeterDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            //Get the data providers in the outputs
            foreach (IPWEfficiencyItem item in _outputs)
            {
                IPWDataProvidersSource source = item as IPWDataProvidersSource;
                IReadOnlyList<IPWDataProvider> dataProviders = source?.AvailableAsyncDataProviders;

                if (dataProviders != null && dataProviders.Count > 0)
                {
                    foreach (IPWDataProvider dataProvider in dataProviders)
                    {
                        if (!availableMeterDataProviders.Contains(dataProvider))
                        {
                            availableMeterDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            //Get the data providers of this block
            IReadOnlyList<IPWDataProvider> dataProvidersBlock = GetAvailableMeterPowerWizardDataProviders();
            if (dataProvidersBlock != null && dataProvidersBlock.Count > 0)
            {
                foreach (IPWDataProvider dataProvider in dataProvidersBlock)
                {
                    if (!availableMeterDataProviders.Contains(dataProvider))
                    {
                        availableMeterDataProviders.Add(dataProvider);
                    }
                }
            }

            return availableMeterDataProviders;
        }

        /// <summary>
        /// Counterpart of GetAllAvailableMeterDataProviders that reads AvailableSignalDataProviders
        /// and the slicer's signal providers, with the same order and the same de-duplication.
        /// </summary>
        private IReadOnlyList<IPWDataProvider> GetAllAvailableDisplayDataProviders()
        {
            List<IPWDataProvider> availableDisplayDataProviders = new List<IPWDataProvider>();

            //Get the data providers in the inputs
            foreach (IPWEfficiencyItem item in _inputs)
            {
                IPWDataProvidersSource source = item as IPWDataProvidersSource;
                IReadOnlyList<IPWDataProvider> dataProviders = source?.AvailableSignalDataProviders;

                if (dataProviders != null && dataProviders.Count > 0)
                {
                    foreach (IPWDataProvider dataProvider in dataProviders)
                    {
                        if (!availableDisplayDataProviders.Contains(dataProvider))
                        {
                            availableDisplayDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            //Get the data providers in the outputs
            foreach (IPWEfficiencyItem item in _outputs)
            {
                IPWDataProvidersSource source = item as IPWDataProvidersSource;
                IReadOnlyList<IPWDataProvider> dataProviders = source?.AvailableSignalDataProviders;

                if (dataProviders != null && dataProviders.Count > 0)
                {
                    foreach (IPWDataProvider dataProvider in dataProviders)
                    {
                        if (!availableDisplayDataProviders.Contains(dataProvider))
                        {
                            availableDisplayDataProviders.Add(dataProvider);
                        }
                    }
                }
            }

            //Get the data providers of this block
            IReadOnlyList<IPWDataProvider> dataProvidersBlock = GetAvailableDisplayPowerWizardDataProviders();
            if (dataProvidersBlock != null && dataProvidersBlock.Count > 0)
            {
                foreach (IPWDataProvider dataProvider in dataProvidersBlock)
                {
                    if (!availableDisplayDataProviders.Contains(dataProvider))
                    {
                        availableDisplayDataProviders.Add(dataProvider);
                    }
                }
            }

            return availableDisplayDataProviders;
        }
        #endregion

        /// <summary>
        /// Returns a mechanical measurement method only when exactly one input or output carries
        /// one. With none, or two or more across both sides, the result is null. Items that are not
        /// measurement points are skipped.
        /// </summary>
        private IPWMechanicalMeasurementMethod GetMechanicalMeasurementMethod()
        {
            List<IPWMechanicalMeasurementMethod> methods = new List<IPWMechanicalMeasurementMethod>();

            foreach (IPWEfficiencyItem item in _inputs)
            {
                IPWMechanicalMeasurementMethod method = (item as IPWMeasurementPoint)?.MeasurementMethod as IPWMechanicalMeasurementMethod;
                if (method != null)
                {
                    methods.Add(method);
                }
            }

            foreach (IPWEfficiencyItem item in _outputs)
            {
                IPWMechanicalMeasurementMethod method = (item as IPWMeasurementPoint)?.MeasurementMethod as IPWMechanicalMeasurementMethod;
                if (method != null)
                {
                    methods.Add(method);
                }
            }

            if (methods.Count == 1)
            {
                return methods[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Keeps an added item's measurement method in step with the block's
        /// MeasurementUncertaintyAnalysis selection. Nothing happens unless the method is non-null
        /// and the block's optional formulas exist and include that analysis.
        /// </summary>
        private void HandleMUOptionalAnalysisSelection(IPWMeasurementMethod measurementMethod)
        {
            if (measurementMethod == null)
            {
                return;
            }

            if (_optionalFormulas == null)
            {
                return;
            }

            if (!_optionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis))
            {
                return;
            }

            // If the method can offer the analysis but has not selected it, the method's
            // OptionalFormulas are synced through SyncRange to the analysis plus the formulas it
            // depends on. The block keeps its own selection in this case.
            if (measurementMethod.PossibleOptionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis) &&
                !measurementMethod.OptionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis))
            {
                List<PWOptionalFormulas> dependentFormulas = (List<PWOptionalFormulas>)measurementMethod.GetDependentOptionalFormulas(PWOptionalFormulas.MeasurementUncertaintyAnalysis, true);
                dependentFormulas.Add(PWOptionalFormulas.MeasurementUncertaintyAnalysis);
                measurementMethod.OptionalFormulas.SyncRange(dependentFormulas);
                return;
            }

            // In every other case, where the method either cannot offer the analysis or has it
            // already, the block's own selection of the analysis is dropped.
            if (_optionalFormulas.Contains(PWOptionalFormulas.MeasurementUncertaintyAnalysis))
            {
                _optionalFormulas.Remove(PWOptionalFormulas.MeasurementUncertaintyAnalysis);
            }
        }

        #region Callbacks

        #region IMPLEMENTATION OF Callback
        /// <summary>
        /// Subscribes to additions and removals in the input collection and to PropertyChanged of
        /// the items already in it. Items added later are hooked by OnInputCollectionChanged. Pair
        /// each call with UnhookInputs on the same collection.
        /// </summary>
        private void HookInputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            INotifyCollectionChanged collectionChanged = collection as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged += OnInputCollectionChanged;
            }

            foreach (IPWEfficiencyItem item in collection)
            {
                INotifyPropertyChanged npc = item as INotifyPropertyChanged;
                if (npc != null)
                {
                    npc.PropertyChanged += OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reverses HookInputs only. It does not unregister the block as a user of the items;
        /// DisposeInternal does that separately.
        /// </summary>
        private void UnhookInputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            INotifyCollectionChanged collectionChanged = collection as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= OnInputCollectionChanged;
            }

            foreach (IPWEfficiencyItem item in collection)
            {
                INotifyPropertyChanged npc = item as INotifyPropertyChanged;
                if (npc != null)
                {
                    npc.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Same as HookInputs for the output collection, with OnOutputCollectionChanged as the
        /// collection handler. Both sides share OnEfficiencyItemPropertyChanged.
        /// </summary>
        private void HookOutputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            INotifyCollectionChanged collectionChanged = collection as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged += OnOutputCollectionChanged;
            }

            foreach (IPWEfficiencyItem item in collection)
            {
                INotifyPropertyChanged npc = item as INotifyPropertyChanged;
                if (npc != null)
                {
                    npc.PropertyChanged += OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Reverses HookOutputs; user registrations of the items are left as they are.
        /// </summary>
        private void UnhookOutputs(ObservableCollection<IPWEfficiencyItem> collection)
        {
            INotifyCollectionChanged collectionChanged = collection as INotifyCollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged.CollectionChanged -= OnOutputCollectionChanged;
            }

            foreach (IPWEfficiencyItem item in collection)
            {
                INotifyPropertyChanged npc = item as INotifyPropertyChanged;
                if (npc != null)
                {
                    npc.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only managers that implement INotifyPropertyChanged are hooked; a null manager is
        /// ignored.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged += OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyPropertyChanged npc = powerWizardHardwareManager as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged -= OnPowerWizardHardwareManagerPropertyChanged;
            }
        }

        /// <summary>
        /// Only managers that implement INotifyPropertyChanged are hooked, so Enabled changes of
        /// any other manager go unnoticed.
        /// </summary>
        private void HookSetpointManager(IPWSetpointManager setpointManager)
        {
            INotifyPropertyChanged npc = setpointManager as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged += OnSetpointManagerPropertyChanged;
            }
        }

        private void UnhookSetpointManager(IPWSetpointManager setpointManager)
        {
            INotifyPropertyChanged npc = setpointManager as INotifyPropertyChanged;
            if (npc != null)
            {
                npc.PropertyChanged -= OnSetpointManagerPropertyChanged;
            }
        }
        #endregion

        #region Callback Detail
        /// <summary>
        /// Keeps user registration and subscriptions in step with the input collection. Removed
        /// items drop this block as a user and lose the property handler. Added items register it,
        /// may adjust their measurement method's MU selection, and gain the handler. A Reset, which
        /// ObservableCollection raises on Clear, carries no OldItems, so cleared items are not
        /// unregistered here. DisposeInternal therefore detaches this handler before clearing and
        /// unregisters the items itself.
        /// </summary>
        private void OnInputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e?.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    IPWEfficiencyItem efficiencyItem = item as IPWEfficiencyItem;
                    if (efficiencyItem != null)
                    {
                        efficiencyItem.UnRegisterUser(this);
                    }

                    INotifyPropertyChanged npc = efficiencyItem as INotifyPropertyChanged;
                    if (npc != null)
                    {
                        npc.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                    }
                }
            }

            if (e?.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    IPWEfficiencyItem efficiencyItem = item as IPWEfficiencyItem;
                    if (efficiencyItem != null)
                    {
                        efficiencyItem.RegisterUser(this);
                    }

                    // Only measurement points supply a method; for any other item the call
                    // receives null and returns at once.
                    HandleMUOptionalAnalysisSelection((item as IPWMeasurementPoint)?.MeasurementMethod);

                    INotifyPropertyChanged npc = efficiencyItem as INotifyPropertyChanged;
                    if (npc != null)
                    {
                        npc.PropertyChanged += OnEfficiencyItemPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Same handling as OnInputCollectionChanged, applied to the output collection.
        /// </summary>
        private void OnOutputCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e?.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    IPWEfficiencyItem efficiencyItem = item as IPWEfficiencyItem;
                    if (efficiencyItem != null)
                    {
                        efficiencyItem.UnRegisterUser(this);
                    }

                    INotifyPropertyChanged npc = efficiencyItem as INotifyPropertyChanged;
                    if (npc != null)
                    {
                        npc.PropertyChanged -= OnEfficiencyItemPropertyChanged;
                    }
                }
            }

            if (e?.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    IPWEfficiencyItem efficiencyItem = item as IPWEfficiencyItem;
                    if (efficiencyItem != null)
                    {
                        efficiencyItem.RegisterUser(this);
                    }

                    HandleMUOptionalAnalysisSelection((item as IPWMeasurementPoint)?.MeasurementMethod);

                    INotifyPropertyChanged npc = efficiencyItem as INotifyPropertyChanged;
                    if (npc != null)
                    {
                        npc.PropertyChanged += OnEfficiencyItemPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to AcquisitionState, and reads the current value from the field rather than
        /// from sender.
        /// </summary>
        private void OnPowerWizardHardwareManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AcquisitionState":
                    if (_powerWizardHardwareManager != null)
                    {
                        SetAcquisitionState(_powerWizardHardwareManager.AcquisitionState);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A Valid change of any input or output is re-raised as the block's own Valid. ValidMU
        /// rebuilds the MU providers from the current _efficiency. The old set is unregistered
        /// before it is replaced, so the slicer never keeps providers that the block no longer
        /// holds.
        /// </summary>
        private void OnEfficiencyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Valid":
                    NotifyPropertyChanged("Valid");
                    break;
                case "ValidMU":

                    UnregisterDataProviders(_dataSlicer, _muDataProviders);
                    _muDataProviders = CreateMUDataProviders(_efficiency);
                    RegisterDataProviders(_dataSlicer, _muDataProviders);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When the manager is switched on, the MU providers are recreated and registered if
        /// CreateMUDataProviders yields any. When it is switched off, the current providers are
        /// only unregistered, because CreateMUDataProviders returns none while the manager is
        /// disabled.
        /// </summary>
        private void OnSetpointManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Enabled":

                    UnregisterDataProviders(_dataSlicer, _muDataProviders);

                    if (_setpointManager.Enabled)
                    {
                        _muDataProviders = CreateMUDataProviders(_efficiency);
                        if (_muDataProviders.Count > 0)
                        {
                            RegisterDataProviders(_dataSlicer, _muDataProviders);
                        }
                    }

                    break;
            }
        }
        #endregion

        #endregion

        #region Serialization
        /// <summary>
        /// Key names in SerializationInfo. Renaming a key means values saved under the old name are
        /// no longer read by the constructor.
        /// </summary>
        private const string serDiagram = "EfficiencyBlock.Diagram";

        private const string serName = "EfficiencyBlock.Name";

        private const string serInputs = "EfficiencyBlock.Inputs";
        private const string serOutputs = "EfficiencyBlock.Outputs";
        private const string serPowerWizardHardwareManager = "EfficiencyBlock.PowerWizardHardwareManager";

        private const string serEfficiencyDirectionCalculation = "EfficiencyBlock.EfficiencyDirectionCalculation";

        /// <summary>
        /// Prefix handed to the live layout and main meters setups, which store their own values
        /// under it.
        /// </summary>
        private const string serPrefix = "EfficiencyBlock.";

        private const string serInitMeterDataProvidersSetup = "EfficiencyBlock.InitMeterDataProvidersSetup";
        private const string serInitDisplayDataProvidersSetup = "EfficiencyBlock.InitDisplayDataProvidersSetup";

        private const string serLocation = "EfficiencyBlock.Location";

        private const string serFormulaOrgNames = "EfficiencyBlock.FormulaOriginalNames";
        private const string serFormulaUserNames = "EfficiencyBlock.FormulaUserNames";

        private const string serOptionalFormulas = "EfficiencyBlock.OptionalFormulas";


        /// <summary>
        /// Rebuilds a block from SerializationInfo. Each value is read through
        /// SerializationHelper.GetValue with a fallback, such as location (-1, -1) and empty input
        /// and output lists. Items come back inside new observable collections that are hooked at
        /// once. The setups are recreated for this block before their prefixed values are read.
        /// Construct runs last because the slicer is built from the restored hardware manager.
        /// </summary>
        protected EfficiencyBlock(SerializationInfo info, StreamingContext context)
        {
            _diagram = SerializationHelper.GetValue<IPWDiagram>(info, serDiagram, _diagram);
            _name = SerializationHelper.GetValue(info, serName, _name);

            // The direction is stored as its int value, so renumbering PWEfficiencyDirections
            // changes what saved blocks load as.
            _efficiencyDirectionCalculation = (PWEfficiencyDirections)SerializationHelper.GetValue(info, serEfficiencyDirectionCalculation, (int)_efficiencyDirectionCalculation);

            _location = SerializationHelper.GetValue<Tuple<int, int>>(info, serLocation, new Tuple<int, int>(-1, -1));

            List<IPWEfficiencyItem> inputsList = SerializationHelper.GetValue(info, serInputs, new List<IPWEfficiencyItem>());
            _inputs = new ObservableCollection<IPWEfficiencyItem>(inputsList);
            HookInputs(_inputs);

            List<IPWEfficiencyItem> outputsList = SerializationHelper.GetValue(info, serOutputs, new List<IPWEfficiencyItem>());
            _outputs = new ObservableCollection<IPWEfficiencyItem>(outputsList);
            HookOutputs(_outputs);

            _powerWizardHardwareManager = SerializationHelper.GetValue(info, serPowerWizardHardwareManager, _powerWizardHardwareManager);

            HookPowerWizardHardwareManager(_powerWizardHardwareManager);

            _setup?.Dispose();
            _setup = new LiveLayoutSetup(this);
            _setup.ShowAllMeters = false;
            _setup.Deserialize(serPrefix, info, context);

            _mainMetersSetup?.Dispose();
            _mainMetersSetup = new EfficiencyBlockMainMetersSetup(this, this);
            _mainMetersSetup.Deserialize(serPrefix, info, context);

            // A missing flag reads as false, so a loaded block does not redo its initial data
            // provider selection unless it was saved with the flag still set.
            _initMeterDataProvidersSetup = SerializationHelper.GetValue(info, serInitMeterDataProvidersSetup, false);
            _initDisplayDataProvidersSetup = SerializationHelper.GetValue(info, serInitDisplayDataProvidersSetup, false);

            List<string> userDefinedFormulaOriginalNames = SerializationHelper.GetValue(info, serFormulaOrgNames, new List<string>());
            List<string> userDefinedFormulaUserNames = SerializationHelper.GetValue(info, serFormulaUserNames, new List<string>());
            // Original and user formula names are stored as two lists and paired by index, so the
            // user-name list must be at least as long as the original-name list.
            for (int i = 0; i < userDefinedFormulaOriginalNames.Count; i++)
            {
                _userDefinedFormulaNames.Add(userDefinedFormulaOriginalNames[i], userDefinedFormulaUserNames[i]);
            }

            List<PWOptionalFormulas> optionsFormulas = SerializationHelper.GetValue<List<PWOptionalFormulas>>(info, serOptionalFormulas, new List<PWOptionalFormulas>());
            // If no list is read, _optionalFormulas stays null and the OptionalFormulas getter
            // later fills it from the preference defaults.
            if (optionsFormulas != null)
            {
                _optionalFormulas = new RangeObservableCollection<PWOptionalFormulas>(optionsFormulas);
            }

            Construct();
        }

        /// <summary>
        /// Writes the same keys the serialization constructor reads. Inputs and outputs are copied
        /// into plain lists, the setups add their own prefixed entries, and the formula-name
        /// dictionary is split into parallel key and value lists.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(serDiagram, _diagram, typeof(IPWDiagram));
            info.AddValue(serName, _name, typeof(string));
            info.AddValue(serEfficiencyDirectionCalculation, (int)_efficiencyDirectionCalculation, typeof(int));

            info.AddValue(serLocation, _location, typeof(Tuple<int, int>));

            List<IPWEfficiencyItem> inputsList = new List<IPWEfficiencyItem>(_inputs);
            info.AddValue(serInputs, inputsList, typeof(List<IPWEfficiencyItem>));

            List<IPWEfficiencyItem> outputsList = new List<IPWEfficiencyItem>(_outputs);
            info.AddValue(serOutputs, outputsList, typeof(List<IPWEfficiencyItem>));

            info.AddValue(serPowerWizardHardwareManager, _powerWizardHardwareManager, typeof(IPWHardwareManager));

            _setup.Serialize(serPrefix, info, context);

            _mainMetersSetup.Serialize(serPrefix, info, context);

            info.AddValue(serInitMeterDataProvidersSetup, _initMeterDataProvidersSetup, typeof(bool));
            info.AddValue(serInitDisplayDataProvidersSetup, _initDisplayDataProvidersSetup, typeof(bool));

            List<string> keys = new List<string>(_userDefinedFormulaNames.Keys);
            List<string> values = new List<string>(_userDefinedFormulaNames.Values);
            info.AddValue(serFormulaOrgNames, keys);
            info.AddValue(serFormulaUserNames, values);

            // Reads through the OptionalFormulas getter, which creates the collection from
            // preferences if it is still null, so a list is always written.
            info.AddValue(serOptionalFormulas, new List<PWOptionalFormulas>(((IPWEfficiencyBlock)this).OptionalFormulas), typeof(List<PWOptionalFormulas>));
        }
        #endregion

        /// <summary>
        /// Drops the block's references to its stored formula inputs so that a following generation
        /// starts without them. Only the four averaged inputs are disposed here; the others are
        /// just set to null.
        /// </summary>
        private void CleanupRTFDBFormulas()
        {
            _efficiency = null;

            _power_in = null;
            _power_out = null;
            _effInputToOutput = null;
            _powerLossInputToOutput = null;
            _effOutputToInput = null;
            _powerLossOutputToInput = null;
            _efficiencyMode = null;

            _effInputToOutput_mean?.Dispose();
            _effInputToOutput_mean = null;

            _powerLossInputToOutput_mean?.Dispose();
            _powerLossInputToOutput_mean = null;

            _effOutputToInput_mean?.Dispose();
            _effOutputToInput_mean = null;

            _powerLossOutputToInput_mean?.Dispose();
            _powerLossOutputToInput_mean = null;
        }

        #region IDisposable Members
        /// <summary>
        /// Tears the block down in dependency order. Listeners of Disposing are told first, while
        /// setups and collections are still intact. Database region removal runs before the item
        /// collections are cleared, because GetDatabase finds the database through the inputs and
        /// outputs. All providers are unregistered before the slicer is disposed. Handlers are
        /// unhooked before Clear, so Clear triggers no collection handler, and items are
        /// unregistered explicitly instead.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                NotifyDisposing();

                _mainMetersSetup?.Dispose();
                _mainMetersSetup = null;

                _renameCallbacks?.Clear();
                _renameCallbacks = null;

                //Remove the renaming of formulas in the dictionary
                GetDatabase(true)?.AddRegionToRemove(_name);
                GetDatabase(false)?.AddRegionToRemove(_name);

                // Passing null detaches the PropertyChanged handler from the current manager.
                SetPowerWizardHardwareManager(null);

                UnregisterDataProviders(_dataSlicer, _RTFDB_formulas);
                _RTFDB_formulas?.Dispose();
                _RTFDB_formulas = null;

                _possibleMainMeterConfigSetupInfos = null;

                UnregisterDataProviders(_dataSlicer, _muDataProviders);

                UnhookSetpointManager(_setpointManager);
                _muDataProviders?.Dispose();
                _setpointManager = null;

                UnhookInputs(_inputs);
                UnhookOutputs(_outputs);
                foreach (IPWEfficiencyItem item in _inputs)
                {
                    item?.UnRegisterUser(this);
                }
                foreach (IPWEfficiencyItem item in _outputs)
                {
                    item?.UnRegisterUser(this);
                }
                _inputs.Clear();
                _inputs = null;
                _outputs.Clear();
                _outputs = null;

                _dataSlicer?.Dispose();
                _dataSlicer = null;

                _setup?.Dispose();
                _setup = null;

                CleanupRTFDBFormulas();
            }

            base.DisposeInternal(disposing);
        }
        #endregion IDisposable Members

        #region Helpers
        private bool AllNonNullInputsValid()
        {
            return AllNonNullItemsValid(_inputs);
        }

        private bool AllNonNullOutputsValid()
        {
            return AllNonNullItemsValid(_outputs);
        }

        /// <summary>
        /// Returns true only when at least one item is non-null and every non-null item is Valid.
        /// Examples: [null, valid] gives true and [valid, invalid] gives false. An empty or
        /// all-null collection gives false, unlike the Valid property, which accepts empty sides.
        /// </summary>
        private bool AllNonNullItemsValid(ObservableCollection<IPWEfficiencyItem> items)
        {
            bool valid = false;

            if (items != null)
            {
                foreach (IPWEfficiencyItem item in items)
                {
                    if (item != null)
                    {
                        if (item.Valid)
                        {
                            valid = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Finds the formula database through the items: the first input, or failing that the first
        /// output, whose Database for the given flag is non-null. With no items, or none that has a
        /// database, the result is null and callers skip their database work.
        /// </summary>
        private IPWFormulaDatabase GetDatabase(bool rtfdb)
        {
            foreach (IPWEfficiencyItem item in _inputs)
            {
                if (item?.Database(rtfdb) != null)
                {
                    return item.Database(rtfdb);
                }
            }

            foreach (IPWEfficiencyItem item in _outputs)
            {
                if (item?.Database(rtfdb) != null)
                {
                    return item.Database(rtfdb);
                }
            }

            return null;
        }

        /// <summary>
        /// Main meter configuration infos from the last rtfdb formula generation. The value is an
        /// empty list rather than null until disposal sets it to null.
        /// </summary>
        internal IReadOnlyList<IPWMainMeterConfigSetupInfo> PossibleMainMeterConfigSetups
        {
            get
            {
                return _possibleMainMeterConfigSetupInfos;
            }
        }
        #endregion

        #region Object members overrides
        /// <summary>
        /// Builds a multi-line description: the efficiency name, the inputs, the outputs and the
        /// direction text. The first item sits on the same line as its label. For inputs A and B,
        /// the first line is the inputs label, a colon, a tab and A, and the next line is a tab and
        /// B. A null collection yields just a line break after the label.
        /// </summary>
        public override string ToString()
        {
            string text = string.Empty;
            string tab = "\t";
            string indent = ConfigSetup.INDENT;

            IPWEfficiencyBlock efficiency = this as IPWEfficiencyBlock;

            if (efficiency == null)
            {
                return text;
            }

            text += Perception.PowerWizard.Data.Properties.Resources.IDS_EFFICIENCY + ":" + tab + efficiency.Name;
            text += Environment.NewLine;
            text += Environment.NewLine;
            text += Perception.PowerWizard.Data.Properties.Resources.IDS_INPUTS + ":";
            if (efficiency.Inputs != null)
                foreach (var item in efficiency.Inputs)
                {
                    text += tab + item?.Name;
                    text += Environment.NewLine;
                }
            else
            {
                text += Environment.NewLine;
            }
            text += Environment.NewLine;
            text += Perception.PowerWizard.Data.Properties.Resources.IDS_OUTPUTS + ":";
            if (efficiency.Outputs != null)
                foreach (var item in efficiency.Outputs)
                {
                    text += tab + item?.Name;
                    text += Environment.NewLine;
                }
            else
            {
                text += Environment.NewLine;
            }
            text += Environment.NewLine;
            text += string.Format("{0}:{1}{2}", Properties.Resources.IDS_EFFICIENCY_DIRECTION, tab, GetFormattedText(efficiency.EfficiencyDirectionCalculation));

            return text;
        }

        /// <summary>
        /// Maps a direction to its localized resource text; any value outside the four known ones
        /// gives an empty string. The return type is object, so EfficiencyDirectionText casts the
        /// result back to string.
        /// </summary>
        private object GetFormattedText(PWEfficiencyDirections efficiencyDirectionCalculation)
        {
            switch (efficiencyDirectionCalculation)
            {
                case PWEfficiencyDirections.Input_Output:
                    return Properties.Resources.IDS_EFFICIENCYDIRECTION_IN_TO_OUT;

                case PWEfficiencyDirections.Output_Input:
                    return Resources.IDS_EFFICIENCYDIRECTION_OUT_TO_IN;

                case PWEfficiencyDirections.Both:
                    return Resources.IDS_EFFICIENCYDIRECTION_BOTH;

                case PWEfficiencyDirections.Mode:
                    return Resources.IDS_EFFICIENCYDIRECTION_MODE;

                default:
                    return string.Empty;
            }
        }
        #endregion Object members overrides
    }
}
