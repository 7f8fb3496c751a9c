/*
 * Keeps a list of PowerWizard data providers in step with the real-time formulas of one mainframe.
 * Once the formulas manager yields that mainframe's formula collection, each eligible formula is
 * wrapped in a GHSRTFormula. Each provider's property changes are relayed as a change of
 * DataProviders, and successful formula additions trigger a merge by ID. The providers are owned
 * here: those dropped by a merge, duplicates built during one, and all remaining ones at dispose
 * are disposed.
 */
using Perception.Common;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.PowerWizard.Interfaces;
using Perception.RTFormulaDatabase;
using PerceptionResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Perception.PowerWizard.GHS.AcquisitionSystem
{
    internal class GHSRTFormulasObserver : PropertyChanged
    {
        private CtrlMainFrame _mainFrame;
        private RTFormulaDatabase.RTFormulas _formulas;
        private IPWHardwareProvider _provider;
        private RTFormulaDatabase.RTFormulasManager _formulasManager;

        /// <summary>
        /// Providers owned by this observer, exposed read-only through DataProviders.
        /// </summary>
        private List<IPWDataProvider> _dataProviders = new List<IPWDataProvider>(16);
        /// <summary>
        /// Providers currently subscribed to OnChannelPropertyChanged, kept so that exactly these
        /// can be unhooked.
        /// </summary>
        private List<INotifyPropertyChanged> _hookedItems = new List<INotifyPropertyChanged>();

        /// <summary>
        /// Subscribes to the manager before trying the mainframe directly. A mainframe the manager
        /// already knows is picked up now, and one added later still arrives through the event.
        /// </summary>
        internal GHSRTFormulasObserver(CtrlMainFrame item, IPWHardwareProvider provider)
        {
            _mainFrame = item;
            _provider = provider;

            _formulasManager = RTFormulaDatabase.RTFormulasManager.Instance;
            _formulasManager.MainFrameAdded += OnMainframeAdded;

            // Initialize
            OnMainframeAdded(item);
        }

        /// <summary>
        /// Acts only once: after a formula collection has been found, later calls return early, and
        /// calls for other mainframes are ignored. If the manager has no collection yet, Capable
        /// stays false and the next event retries.
        /// </summary>
        private void OnMainframeAdded(CtrlMainFrame mainframe)
        {
            if (_formulas != null)
                return; // Already have a RecordingFormulas object

            if (_mainFrame != mainframe)
                return; // This is not for my mainframe

            UnhookFormulas(_formulas);
            UnhookDataProviders();

            _formulas = _formulasManager.GetRTFormulasFromMainframe(mainframe);
            Capable = (_formulas != null);

            if (Capable)
            {
                HookFormulas(_formulas);
                AddDataProviders();
                NotifyPropertyChanged(nameof(DataProviders));
            }
        }

        private void HookFormulas(RTFormulaDatabase.RTFormulas formulas)
        {
            if (formulas == null)
                return;

            formulas.FormulasDeploymentFinished += formulas_FormulasDeploymentFinished;
        }

        private void UnhookFormulas(RTFormulaDatabase.RTFormulas formulas)
        {
            if (formulas == null)
                return;

            formulas.FormulasDeploymentFinished -= formulas_FormulasDeploymentFinished;
        }

        /// <summary>
        /// Unhooks everything first, so calling it again after the list changes never subscribes a
        /// provider twice. Only providers that implement INotifyPropertyChanged are hooked.
        /// </summary>
        private void HookDataProviders()
        {
            UnhookDataProviders();
            foreach (var dataProvider in _dataProviders)
            {
                var inp = dataProvider as INotifyPropertyChanged;
                if (inp != null)
                {
                    Perception.Core.Property.PropertyChanged.HookPropertyChanged<INotifyPropertyChanged>(inp, OnChannelPropertyChanged);
                    _hookedItems.Add(inp);
                }
            }
        }

        private void UnhookDataProviders()
        {
            foreach (var hookedItem in _hookedItems)
            {
                Perception.Core.Property.PropertyChanged.UnhookPropertyChanged<INotifyPropertyChanged>(hookedItem, OnChannelPropertyChanged);
            }
            _hookedItems.Clear();
        }

        /// <summary>
        /// Any property change on any provider is republished as a change of the whole
        /// DataProviders list.
        /// </summary>
        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("DataProviders");
        }

        /// <summary>
        /// Only a successful add-formula deployment triggers a merge.
        /// </summary>
        private void formulas_FormulasDeploymentFinished(RTFormulaDatabase.RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            if (reason != CtrlRTFormulaDBDeploymentReason.dbrAddFormula)
                return; // Wrong event
            if (status != CtrlRTFormulaDBResult.dbrSuccess)
                return; // Wrong event

            UpdateDataProviders();
        }

        private void AddDataProviders()
        {
            var rtFormulas = GetDataProviders(_formulas.GetRTFormulas());
            _dataProviders.AddRange(rtFormulas);
            HookDataProviders();
        }

        /// <summary>
        /// Unhooks all providers, disposes each one, then empties the list.
        /// </summary>
        private void RemoveDataProviders()
        {
            UnhookDataProviders();
            foreach (GHSRTFormula dataProvider in _dataProviders)
            {
                dataProvider?.Dispose();
            }
            _dataProviders.Clear();
        }

        /// <summary>
        /// Builds a new GHSRTFormula for each formula that is enabled, has storage enabled, is not
        /// locked, and whose result type maps to PlotTime. Callers own the returned instances and
        /// must dispose any they do not keep.
        /// </summary>
        private List<IPWDataProvider> GetDataProviders(System.Collections.ObjectModel.ReadOnlyCollection<RTFormulaDatabase.RTFormula> formulas)
        {
            var retVal = new List<IPWDataProvider>();

            // Returns an empty list while a performance update is in progress. UpdateDataProviders
            // skips its merge in that case, so existing providers are kept.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
            {
                return retVal;
            }

            if (formulas != null)
            {
                foreach (var formula in formulas)
                {
                    if (formula.IsEnabled() == false)
                        continue;
                    if (formula.StorageEnabled == false)
                        continue;
                    if (IsFormulaLocked(formula))
                        continue;

                    var iPowType = RTFDBDataProviderItem.ConvertToPowerWizardType(formula.ResultType);
                    if (iPowType != PWDataType.PlotTime)
                        continue;

                    retVal.Add(new GHSRTFormula(formula, _mainFrame, _provider));
                }
            }
            return retVal;
        }

        /// <summary>
        /// A formula counts as locked only when neither the Channels nor the ResultType capability
        /// has usage NotEnabled or Enabled. For example, Channels set to Enabled means unlocked
        /// whatever ResultType reports.
        /// </summary>
        private bool IsFormulaLocked(RTFormulaDatabase.RTFormula formula)
        {
            if (formula == null)
                return false;

            CtrlSettingUsage usage;

            usage = formula.GetCapabilities(RTFormulaCapabilities.Channels).SettingUsage;
            if (usage == CtrlSettingUsage.NotEnabled ||
                usage == CtrlSettingUsage.Enabled)
            {
                return false;
            }

            usage = formula.GetCapabilities(RTFormulaCapabilities.ResultType).SettingUsage;
            if (usage == CtrlSettingUsage.NotEnabled ||
                usage == CtrlSettingUsage.Enabled)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Merges by ID. Providers that already exist are kept, so their subscriptions keep
        /// running, and new instances with the same ID are disposed.
        /// </summary>
        private void UpdateDataProviders()
        {
            bool changed = false;

            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.None)
                return;

            // Worked merge: existing providers are A and B, and the fresh list holds B2 and C,
            // where B2 has B's ID. C is added, A is removed and disposed, B2 is disposed, and B
            // stays with its running subscription.
            var newProviders = GetDataProviders(_formulas.GetRTFormulas());
            foreach (var dataProvider in newProviders)
            {
                if (_dataProviders.Any(item => item.ID.Equals(dataProvider.ID)))
                    continue;
                _dataProviders.Add(dataProvider);
                changed = true;
            }

            // Iterates over a copy because providers are removed from the list inside the loop.
            var oldProviders = new List<IPWDataProvider>(_dataProviders);
            foreach (var dataProvider in oldProviders)
            {
                if (newProviders.Any(item => item.ID.Equals(dataProvider.ID)))
                    continue;
                // Removed providers are disposed here and unhooked when the list is rehooked.
                _dataProviders.Remove(dataProvider);
                (dataProvider as GHSRTFormula)?.Dispose();
                changed = true;
            }

            foreach (var dataProvider in newProviders)
            {
                if (!_dataProviders.Contains(dataProvider))
                    (dataProvider as GHSRTFormula)?.Dispose();
            }

            if (changed)
            {
                HookDataProviders();
                NotifyPropertyChanged(nameof(DataProviders));
            }
        }

        /// <summary>
        /// Set from whether the manager returned a collection; it decides whether OnMainframeAdded
        /// hooks and builds providers.
        /// </summary>
        private bool Capable { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so its contents change whenever a merge runs.
        /// </summary>
        internal IReadOnlyList<IPWDataProvider> DataProviders
        {
            get { return _dataProviders; }
        }

        /// <summary>
        /// Detaches from the singleton manager and from the formula collection, then disposes every
        /// remaining provider.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _formulasManager.MainFrameAdded -= OnMainframeAdded;
                UnhookFormulas(_formulas);
                _formulas = null;
                RemoveDataProviders();
                _mainFrame = null;
            }

            base.DisposeInternal(disposing);
        }
    }
}
