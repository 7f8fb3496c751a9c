/*
 * Builds and maintains the formula chain that detects cycles on a source channel and derives a
 * cycle-check frequency from them. CreateFormulas picks one of two builders depending on whether
 * the formula factory is RTFDB. Each builder aliases the detector settings, filters the source,
 * runs a cycle detector, computes the frequency and its average, and records the resulting
 * formulas in fields. The protected property setters later use those fields to push edits into the
 * live formulas. The source is either a live channel resolved from a stored ID through the
 * hardware manager, or a channel formula passed in through ReAttachChannels. Serialization saves
 * the ID together with the units, absolute hysteresis and data-source name, so a detector whose
 * channel is unresolved can still build its formulas.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using Perception.Common.ExtensionMethods;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.ConfigSetups;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;

namespace Perception.PowerWizard.Data.CycleDetector
{
    /// <summary>
    /// Abstract cycle provider whose settings exist in two places: plain fields that are serialized
    /// and configured, and the formula objects built from those fields. Each property setter keeps
    /// the two in step. It stores the value, pushes it into the recorded default formula when that
    /// formula accepts updates, resets the matching fieldbus scalar when an index alias was built,
    /// and raises a notification. Derived types supply the provider info and inherit the formula
    /// building.
    /// </summary>
    [Serializable]
    internal abstract class CycleDetectorBase : CycleProvider, IPWCycleDetector, ISerializable, IDeserializationCallback
    {
        /// <summary>
        /// Live source channel. After AttachChannels runs, this and _loadedChannelSourceID are
        /// never both set: a resolved channel clears the ID, and an unresolved ID leaves this field
        /// null.
        /// </summary>
        private IPWChannel _source;
        /// <summary>
        /// Defaults for a newly constructed detector. The deserialization constructor uses its own
        /// fallbacks for absent keys, such as 0.5 cycles, zero hysteresis and a disabled frequency
        /// limit, so a loaded object can start from different values than a fresh one.
        /// </summary>
        private double _cycles = 1.0;
        private double _level;
        private bool _useHysteresisDynamic = true;
        /// <summary>
        /// Both hysteresis forms are kept, and _useHysteresisDynamic chooses which one the formulas
        /// receive. The dynamic value is a percentage of the source span (see GetHysteresis); the
        /// static value is in source units. Switching the mode keeps both numbers untouched.
        /// </summary>
        private double _hysteresisStatic = 1.0;
        private double _hysteresisDynamic = 5.0;
        private bool _maxFundamentalFreq_Enabled = true;
        /// <summary>
        /// Maximum fundamental frequency in Hz. Formula creation doubles it to get the filter
        /// cutoff and takes the reciprocal of that doubled value as the holdoff. The setter turns
        /// non-positive input into zero.
        /// </summary>
        private double _maxFundamentalFreq = 500.0;
        private bool _timeout = true;
        private IPWFormulaInput _cycle_source_alias = null;
        /// <summary>
        /// Formula references recorded by the builders. The _default fields hold the configured
        /// values that the setters update. The _FBI fields hold fieldbus index aliases and are
        /// filled only in the RTFDB path with fieldbus scalars enabled. The plain fields below hold
        /// the values the detector actually reads. Any of them is null until a builder fills it,
        /// and again after CleanupRTFDBFormulas.
        /// </summary>
        private IPWFormulaInput _cycle_detector_count_default = null;
        private IPWFormulaInput _cycle_detector_level_default = null;
        private IPWFormulaInput _cycle_detector_hysteresis_mode_default = null;
        private IPWFormulaInput _cycle_detector_hysteresis_default = null;
        private IPWFormulaInput _cycle_detector_holdoff_default = null;
        private IPWFormulaInput _cycle_detector_filter_type_default = null;
        private IPWFormulaInput _cycle_detector_cutoff_frequency_default = null;
        private IPWFormulaInput _cycle_detector_direction_default = null;
        private IPWFormulaInput _cycle_detector_count_FBI = null;
        private IPWFormulaInput _cycle_detector_level_FBI = null;
        private IPWFormulaInput _cycle_detector_hysteresis_mode_FBI = null;
        private IPWFormulaInput _cycle_detector_hysteresis_FBI = null;
        private IPWFormulaInput _cycle_detector_holdoff_FBI = null;
        private IPWFormulaInput _cycle_detector_filter_type_FBI = null;
        private IPWFormulaInput _cycle_detector_cutoff_frequency_FBI = null;
        private IPWFormulaInput _cycle_detector_direction_FBI = null;
        /// <summary>
        /// In the RTFDB path without fieldbus, each of these is the same object as its _default
        /// field. With fieldbus enabled, it is the set-scalar formula that combines fieldbus input
        /// with the default. The FDB builder does not record these fields.
        /// </summary>
        private IPWFormulaInput _cycle_detector_count = null;
        private IPWFormulaInput _cycle_detector_level = null;
        private IPWFormulaInput _cycle_detector_hysteresis_mode = null;
        private IPWFormulaInput _cycle_detector_hysteresis = null;
        private IPWFormulaInput _cycle_detector_holdoff = null;
        private IPWFormulaInput _cycle_detector_filter_type = null;
        private IPWFormulaInput _cycle_detector_cutoff_frequency = null;
        private IPWFormulaInput _cycle_detector_direction = null;
        private IPWFormulaInput _cycle_detector_timeout = null;
        /// <summary>
        /// In the RTFDB path _cycle_master is the detector output itself. In the FDB path it is the
        /// IF wrapper, and the raw detector goes into _cycle_detect. The last five fields are
        /// filled only by the FDB builder.
        /// </summary>
        private IPWFormulaInput _cycle_source_filt = null;
        private IPWFormulaInput _cycle_master = null;
        private IPWFormulaInput _cycle_check = null;
        private IPWFormulaInput _cycle_freq = null;
        private IPWFormulaInput _cycle_freq_avg = null;
        private IPWFormulaInput _cycle_detect = null;
        private IPWFormulaInput _cycle_UseRTFDB = null;
        private IPWFormulaInput _cycle_count = null;
        private IPWFormulaInput _cycle_check_multiplier = null;
        private IPWFormulaInput _cycle_check_intermediate = null;

        /// <summary>
        /// Serialization keys. Saved data is read back by these exact strings, so renaming one
        /// makes the deserialization constructor silently use its fallback for that value.
        /// </summary>
        private const string serCycleDetectSource = "CycleDetector.Source";
        private const string serCycleDetectCycles = "CycleDetector.Cycles";
        private const string serCycleDetectLevel = "CycleDetector.Level";
        private const string serUseCycleDetectHysteresisDynamic = "CycleDetector.UseHysteresisDynamic";
        private const string serCycleDetectHysteresisStatic = "CycleDetector.HysteresisStatic";
        private const string serCycleDetectHysteresisDynamic = "CycleDetector.HysteresisDynamic";
        private const string serCycleDetectMaxFundamentalEnabled = "CycleDetector.MaxFundamentalEnabled";
        private const string serCycleDetectMaxFundamentalFrequency = "CycleDetector.MaxFundamentalFrequency";
        private const string serCycleDetectTimeout = "CycleDetector.Timeout";
        private const string serCycleMasterDataSource = "CycleDetector.CycleMasterDataSource";
        private const string serCycleDetectSourceUnits = "CycleDetector.SourceUnits";
        private const string serCycleDetectHysteresis = "CycleDetector.Hysteresis";
        /// <summary>
        /// Channel ID that is read from serialized data, or taken from a source that had to be
        /// re-resolved. AttachChannels looks it up and clears it once a live channel is found.
        /// </summary>
        private IPWChannelID _loadedChannelSourceID;
        /// <summary>
        /// Channel formula found under the loaded ID's identifier in the configuration passed to
        /// ReAttachChannels. It serves as the source when no live channel is attached, and on its
        /// own it is enough to make Valid true.
        /// </summary>
        private IPWFormulaInput _sourceFormula;
        /// <summary>
        /// Values captured from the live source and detector output at save time. They let the FDB
        /// builder and GetObjectData work without a resolved channel. The hysteresis starts as NaN
        /// on a constructed object, and the deserialization constructor always assigns it.
        /// </summary>
        private string _loadedCycleMasterDataSource = string.Empty;
        private string _loadedCycleDetectSourceUnits = string.Empty;
        private double _loadedCycleDetectHysteresis = double.NaN;

        /// <summary>
        /// Hooks the hardware manager's channel collection so that channel additions or removals
        /// re-resolve the source. When the parent chain is incomplete, GetHardwareManager returns
        /// null and nothing is hooked.
        /// </summary>
        public CycleDetectorBase(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
            : base(parent, info)
        {
            HookPowerWizardHardwareManager(GetHardwareManager());
        }

        /// <summary>
        /// Re-applies units and colors to every currently recorded formula, then runs the base
        /// refresh. The two builders fill different subsets of the fields, so each field is passed
        /// with whatever it last held, which is often null for the path that did not fill it.
        /// </summary>
        protected override void UpdateOperationPropertiesRTFDB()
        {
            UpdateOperationProperties(_source?.Units, _useHysteresisDynamic, _cycle_source_alias,
                _cycle_detector_count_default, _cycle_detector_level_default, _cycle_detector_hysteresis_mode_default, _cycle_detector_hysteresis_default, _cycle_detector_holdoff_default, _cycle_detector_filter_type_default, _cycle_detector_cutoff_frequency_default, _cycle_detector_direction_default,
                _cycle_detector_count_FBI, _cycle_detector_level_FBI, _cycle_detector_hysteresis_mode_FBI, _cycle_detector_hysteresis_FBI, _cycle_detector_holdoff_FBI, _cycle_detector_filter_type_FBI, _cycle_detector_cutoff_frequency_FBI, _cycle_detector_direction_FBI,
                _cycle_detector_count, _cycle_detector_level, _cycle_detector_hysteresis_mode, _cycle_detector_hysteresis, _cycle_detector_holdoff, _cycle_detector_filter_type, _cycle_detector_cutoff_frequency, _cycle_detector_direction, _cycle_detector_timeout,
                _cycle_source_filt,_cycle_master, _cycle_check, _cycle_freq, _cycle_freq_avg, _cycle_detect, _cycle_UseRTFDB, _cycle_count, _cycle_check_multiplier, _cycle_check_intermediate);

            base.UpdateOperationPropertiesRTFDB();
        }

        /// <summary>
        /// This function sets the proper display name, color and value for the 
        /// cycle formulas.
        /// </summary>
        /// <param name="cycleSourceUnits">cycle source units</param>
        /// <param name="useHysteresisDynamic">flag to determine if static or dynamic name is used</param>
        /// <param name="cycle_source_alias">cycle source alias to be updated with new values</param>
        /// <param name="cycle_detector_count_default">cycle default count to be updated with new values</param>
        /// <param name="cycle_detector_level_default">cycle default level to be updated with new values</param>
        /// <param name="cycle_detector_hysteresis_mode_default">cycle default hysteresis mode to be updated with new values</param>
        /// <param name="cycle_detector_hysteresis_default">cycle default hysteresis to be updated with new values</param>
        /// <param name="cycle_detector_holdoff_default">cycle default holdoff to be updated with new values</param>
        /// <param name="cycle_detector_filter_type_default">cycle default filter type to be updated with new values</param>
        /// <param name="cycle_detector_cutoff_frequency_default">cycle default cutoff frequency to be updated with new values</param>
        /// <param name="cycle_detector_direction_default">>cycle default direction to be updated with new values</param>
        /// <param name="cycle_detector_count_FBI">FBI formula for cycle count default value</param>
        /// <param name="cycle_detector_level_FBI">FBI formula for cycle level default value</param>
        /// <param name="cycle_detector_hysteresis_mode_FBI">FBI formulas for cycle hysteresis mode default value</param>
        /// <param name="cycle_detector_hysteresis_FBI">FBI formula for cycle hysteresis default</param>
        /// <param name="cycle_detector_holdoff_FBI">FBI formula for cycle holdoff default value</param>
        /// <param name="cycle_detector_filter_type_FBI">FBI formula for cycle filter type default value</param>
        /// <param name="cycle_detector_cutoff_frequency_FBI">FBI formula for cycle cutoff frequency</param>
        /// <param name="cycle_detector_direction_FBI">FBI formula for cycle direction default value</param>
        /// <param name="cycle_detector_count">cycle Count alias to be updated with new values</param>
        /// <param name="cycle_detector_level">cycle Level alias to be updated with new values</param>
        /// <param name="cycle_detector_hysteresis_mode">cycle hysteresis mode alias to be updated with new values</param>
        /// <param name="cycle_detector_hysteresis">cycle hysteresis alias to be updated with new values</param>
        /// <param name="cycle_detector_holdoff">cycle holdoff alias to be updated with new values</param>
        /// <param name="cycle_detector_filter_type">cycle filter type alias to be updated with new values</param>
        /// <param name="cycle_detector_cutoff_frequency">cycle cutoff frequency alias to be updated with new values</param>
        /// <param name="cycle_detector_direction">cycle direction alias to be updated with new values</param>
        /// <param name="cycle_detector_timeout">cycle timeout alias to be updated with new values</param>
        /// <param name="cycle_source_filt">cycle source filt to be updated with new values</param>
        /// <param name="cycle_master">cycle Master alias to be updated with new values</param>
        /// <param name="cycle_check">cycle check alias to be updated with new values</param>
        /// <param name="cycle_freq">cycle freq to be updated with new values</param>
        /// <param name="cycle_freq_avg">cycle freq avg to be updated with new values</param>
        /// <param name="cycle_detect">cycle detect to be updated with new values</param>
        /// <param name="cycle_UseRTFDB">cycle UseRTFDB alias to be updated with new values</param>
        /// <param name="cycle_count">cycle count computed to be updated with new values</param>
        /// <param name="cycle_check_multiplier">Multiplier for the cycle.check if RTFDB should be used</param>
        /// <param name="cycle_check_intermediate">Sum before the computing the frequency</param>
        private static void UpdateOperationProperties(string cycleSourceUnits, bool useHysteresisDynamic, IPWFormulaInput cycle_source_alias,
            IPWFormulaInput cycle_detector_count_default, IPWFormulaInput cycle_detector_level_default, IPWFormulaInput cycle_detector_hysteresis_mode_default, IPWFormulaInput cycle_detector_hysteresis_default, IPWFormulaInput cycle_detector_holdoff_default,
            IPWFormulaInput cycle_detector_filter_type_default, IPWFormulaInput cycle_detector_cutoff_frequency_default, IPWFormulaInput cycle_detector_direction_default,
            IPWFormulaInput cycle_detector_count_FBI, IPWFormulaInput cycle_detector_level_FBI, IPWFormulaInput cycle_detector_hysteresis_mode_FBI, IPWFormulaInput cycle_detector_hysteresis_FBI, IPWFormulaInput cycle_detector_holdoff_FBI,
            IPWFormulaInput cycle_detector_filter_type_FBI, IPWFormulaInput cycle_detector_cutoff_frequency_FBI, IPWFormulaInput cycle_detector_direction_FBI, IPWFormulaInput cycle_detector_count, IPWFormulaInput cycle_detector_level,
            IPWFormulaInput cycle_detector_hysteresis_mode, IPWFormulaInput cycle_detector_hysteresis, IPWFormulaInput cycle_detector_holdoff,
            IPWFormulaInput cycle_detector_filter_type, IPWFormulaInput cycle_detector_cutoff_frequency, IPWFormulaInput cycle_detector_direction,
            IPWFormulaInput cycle_detector_timeout, IPWFormulaInput cycle_source_filt,
            IPWFormulaInput cycle_master, IPWFormulaInput cycle_check, IPWFormulaInput cycle_freq, IPWFormulaInput cycle_freq_avg, IPWFormulaInput cycle_detect, IPWFormulaInput cycle_UseRTFDB, IPWFormulaInput cycle_count, 
            IPWFormulaInput cycle_check_multiplier, IPWFormulaInput cycle_check_intermediate)
        {
            // Hysteresis units follow the mode. With a source in V, dynamic mode labels the
            // hysteresis formulas "%" and static mode labels them V. Level formulas always use the
            // source units.
            string hysteresisUnits = cycleSourceUnits;
            if (useHysteresisDynamic)
            {
                hysteresisUnits = "%";
            }

            // Each call assigns a unit string, a flag and a color group to one formula.
            // Source-derived formulas get the source color; settings and results get the setting
            // color.
            GenericFormulaHelper.SetOperationProperties(cycle_source_alias, cycleSourceUnits, true, PowerWizardColors.CYCLE_SOURCE);

            //FDB only ones
            GenericFormulaHelper.SetOperationProperties(cycle_detector_count, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_level, cycleSourceUnits, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_hysteresis_mode, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_hysteresis, hysteresisUnits, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_holdoff, "s", true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_filter_type, string.Empty, true, PowerWizardColors.CYCLE_SETTING);            
            GenericFormulaHelper.SetOperationProperties(cycle_detector_cutoff_frequency, "Hz", true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_direction, string.Empty, true, PowerWizardColors.CYCLE_SETTING);

            GenericFormulaHelper.SetOperationProperties(cycle_detector_count_default, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_level_default, cycleSourceUnits, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_hysteresis_mode_default, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_hysteresis_default, hysteresisUnits, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_holdoff_default, "s", true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_filter_type_default, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_cutoff_frequency_default, "Hz", true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_detector_direction_default, string.Empty, true, PowerWizardColors.CYCLE_SETTING);

            GenericFormulaHelper.SetOperationProperties(cycle_detector_timeout, "s", true, PowerWizardColors.CYCLE_SETTING);

            //common things
            GenericFormulaHelper.SetOperationProperties(cycle_source_filt, cycleSourceUnits, true, PowerWizardColors.CYCLE_SOURCE);
            GenericFormulaHelper.SetOperationProperties(cycle_master, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_check, "Hz", true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_freq, "Hz", true, PowerWizardColors.CYCLE_SETTING);
            // The averaged frequency copies whatever cycle_freq has just been given, so this copy
            // must stay after the cycle_freq call.
            GenericFormulaHelper.CopyOperationProperties(cycle_freq_avg, cycle_freq);
            GenericFormulaHelper.SetOperationProperties(cycle_detect, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_UseRTFDB, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_count, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_check_multiplier, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
            GenericFormulaHelper.SetOperationProperties(cycle_check_intermediate, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
        }

        /// <summary>
        /// Chooses the builder by formula factory kind. Both builders return the formula that
        /// carries the cycle signal and output the full operation list, the cycle-check formula and
        /// the frequency alias. The FDB builder additionally wraps the detector in IF formulas and
        /// scales the check frequency.
        /// </summary>
        protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            if (database.FormulaFactory.IsRTFDB)
            {
                return CreateFormulasRTFDB(database, out operations, out cycleCheck, out cycleFreq);
            }
            else
            {
                return CreateFormulasFDB(database, out operations, out cycleCheck, out cycleFreq);
            }
        }

        /// <summary>
        /// Builds the RTFDB chain in this order: parameter aliases (optionally
        /// fieldbus-overridable), filtered source, cycle detector, cycle frequency, frequency alias
        /// and its average. It then records every result in its field, applies units and colors,
        /// and tags signal types. The surrounding region and comment calls only label the generated
        /// formulas.
        /// </summary>
        private IPWFormulaInput CreateFormulasRTFDB(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {

                #region Data prep

                bool maxFundFreq_Enabled = _maxFundamentalFreq_Enabled;
                double maxFundFreq = _maxFundamentalFreq;

                // Worked example at 500 Hz: the cutoff is 1000 Hz and the holdoff is 1/1000 =
                // 0.001 s. A NaN or non-positive frequency gives a cutoff of 0 and a holdoff of 0.
                // A disabled limit also forces the holdoff to 0 and the filter type to bypass, but
                // leaves the computed cutoff value as it is.
                double cutOffFrequency = double.IsNaN(maxFundFreq) || (maxFundFreq <= 0.0) ? 0.0 : maxFundFreq * 2.0;
                double filterTypeChosen = maxFundFreq_Enabled ? 1 : 0; //low-pass (1) or bypass (0)
                double holdOff = !maxFundFreq_Enabled || double.IsNaN(maxFundFreq) || (maxFundFreq <= 0.0) ? 0.0 : 1.0 / (maxFundFreq * 2.0);
                double direction = 0.0; //only zero means to go in both directions
                double timeout = Timeout ? 1.0 : 0.0;

                #endregion

                #region Cycle Parameters

                helper.AddRegionStart("Cycle Parameters");
                helper.AddComment("Defining cycle parameters");

                IPWFormulaInput cycle_Source = null;
                // Source choice. A live channel wins. With neither a channel nor a loaded ID, the
                // alias is built from a null channel. With only a loaded ID, the formula supplied
                // by ReAttachChannels is used. If that formula is also missing, cycle_Source stays
                // null and is passed on as null.
                if (_source != null || _loadedChannelSourceID == null)
                {
                    cycle_Source = helper.AddAlias(Identifier + ".Cycle_source", Identifier, _source as IPWFormulaInput);
                }
                else if (_sourceFormula != null)
                {
                    cycle_Source = helper.AddAlias(Identifier + ".Cycle_source", Identifier, _sourceFormula);
                }

                IPWFormulaInput cycle_detector_count_default, cycle_detector_level_default, cycle_detector_hysteresis_mode_default, cycle_detector_hysteresis_default, cycle_detector_holdoff_default, cycle_detector_filter_type_default,
                    cycle_detector_cutoff_frequency_default, cycle_detector_direction_default;
                IPWFormulaInput cycle_detector_count_FBI = null, cycle_detector_level_FBI = null, cycle_detector_hysteresis_mode_FBI = null, cycle_detector_hysteresis_FBI = null, cycle_detector_holdoff_FBI = null, cycle_detector_filter_type_FBI = null,
                    cycle_detector_cutoff_frequency_FBI = null, cycle_detector_direction_FBI = null;
                IPWFormulaInput cycle_detector_count_val, cycle_detector_level_val, cycle_detector_hysteresis_mode_val, cycle_detector_hysteresis_val, cycle_detector_holdoff_val, cycle_detector_filter_type_val,
                    cycle_detector_cutoff_frequency_val, cycle_detector_direction_val;
                // With fieldbus scalars enabled, each setting becomes three formulas: a default
                // alias with the configured value, an alias holding its fieldbus index, and a
                // set-scalar formula built from both, which the detector reads. Indexes run
                // consecutively from this object's start index in the order count, level,
                // hysteresis mode, hysteresis, holdoff, filter type, cutoff, direction. A start of
                // 10 gives count 10 through direction 17, so reordering these blocks shifts the
                // mapping.
                if (Preferences.Instance.UseSetScalarFromFieldbus)
                {
                    int fbiStartIndex = Preferences.Instance.GetStartIndexSetScalarFromFieldbus(this);
                    cycle_detector_count_default = helper.AddAlias(Identifier + ".Cycle_count_default", Identifier, _cycles);
                    cycle_detector_count_FBI = helper.AddAlias(Identifier + ".Cycle_count_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_count_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_count", Identifier, cycle_detector_count_FBI, cycle_detector_count_default);

                    cycle_detector_level_default = helper.AddAlias(Identifier + ".Cycle_level_default", Identifier, _level);
                    cycle_detector_level_FBI = helper.AddAlias(Identifier + ".Cycle_level_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_level_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_level", Identifier, cycle_detector_level_FBI, cycle_detector_level_default);

                    // The mode is encoded as 1 for dynamic and 0 for static. The hysteresis
                    // default carries only the active mode's value.
                    cycle_detector_hysteresis_mode_default = helper.AddAlias(Identifier + ".Cycle_hyst_mode_default", Identifier, _useHysteresisDynamic ? 1 : 0);
                    cycle_detector_hysteresis_mode_FBI = helper.AddAlias(Identifier + ".Cycle_hyst_mode_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_hysteresis_mode_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_hyst_mode", Identifier, cycle_detector_hysteresis_mode_FBI, cycle_detector_hysteresis_mode_default);

                    cycle_detector_hysteresis_default = helper.AddAlias(Identifier + ".Cycle_hyst_default", Identifier, _useHysteresisDynamic ? _hysteresisDynamic : _hysteresisStatic);
                    cycle_detector_hysteresis_FBI = helper.AddAlias(Identifier + ".Cycle_hyst_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_hysteresis_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_hyst", Identifier, cycle_detector_hysteresis_FBI, cycle_detector_hysteresis_default);

                    cycle_detector_holdoff_default = helper.AddAlias(Identifier + ".Cycle_holdoff_default", Identifier, holdOff);
                    cycle_detector_holdoff_FBI = helper.AddAlias(Identifier + ".Cycle_holdoff_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_holdoff_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_holdoff", Identifier, cycle_detector_holdoff_FBI, cycle_detector_holdoff_default);
                    
                    cycle_detector_filter_type_default = helper.AddAlias(Identifier + ".Cycle_filter_type_default", Identifier, filterTypeChosen);
                    cycle_detector_filter_type_FBI = helper.AddAlias(Identifier + ".Cycle_filter_type_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_filter_type_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_filter_type", Identifier, cycle_detector_filter_type_FBI, cycle_detector_filter_type_default);

                    cycle_detector_cutoff_frequency_default = helper.AddAlias(Identifier + ".Cycle_cutoff_frequency_default", Identifier, cutOffFrequency);
                    cycle_detector_cutoff_frequency_FBI = helper.AddAlias(Identifier + ".Cycle_cutoff_frequency_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_cutoff_frequency_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_cutoff_frequency", Identifier, cycle_detector_cutoff_frequency_FBI, cycle_detector_cutoff_frequency_default);

                    cycle_detector_direction_default = helper.AddAlias(Identifier + ".Cycle_direction_default", Identifier, direction);
                    cycle_detector_direction_FBI = helper.AddAlias(Identifier + ".Cycle_direction_fbi", Identifier, (double)(fbiStartIndex++));
                    cycle_detector_direction_val = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_direction", Identifier, cycle_detector_direction_FBI, cycle_detector_direction_default);
                }
                else
                {
                    // Without fieldbus, each setting is a single alias that serves as both default
                    // and value. The _FBI locals stay null, so the property setters later update
                    // this alias and skip any fieldbus reset.
                    cycle_detector_count_default = cycle_detector_count_val = helper.AddAlias(Identifier + ".Cycle_count", Identifier, _cycles);
                    cycle_detector_level_default = cycle_detector_level_val = helper.AddAlias(Identifier + ".Cycle_level", Identifier, _level);
                    cycle_detector_hysteresis_mode_default = cycle_detector_hysteresis_mode_val = helper.AddAlias(Identifier + ".Cycle_hyst_mode", Identifier, _useHysteresisDynamic ? 1 : 0);
                    cycle_detector_hysteresis_default = cycle_detector_hysteresis_val = helper.AddAlias(Identifier + ".Cycle_hyst", Identifier, _useHysteresisDynamic ? _hysteresisDynamic : _hysteresisStatic);
                    cycle_detector_holdoff_default = cycle_detector_holdoff_val = helper.AddAlias(Identifier + ".Cycle_holdoff", Identifier, holdOff);
                    cycle_detector_filter_type_default = cycle_detector_filter_type_val = helper.AddAlias(Identifier + ".Cycle_filter_type", Identifier, filterTypeChosen);
                    cycle_detector_cutoff_frequency_default = cycle_detector_cutoff_frequency_val = helper.AddAlias(Identifier + ".Cycle_cutoff_frequency", Identifier, cutOffFrequency);
                    cycle_detector_direction_default = cycle_detector_direction_val = helper.AddAlias(Identifier + ".Cycle_direction", Identifier, direction);
                }
                // Timeout is a plain 1-or-0 alias in both paths and has no fieldbus override.
                IPWFormulaInput cycle_detector_timeout_val = helper.AddAlias(Identifier + ".Cycle_timeout", Identifier, timeout);

                // The filter reads the _val formulas, so a filter type or cutoff written over the
                // fieldbus applies here instead of the configured default.
                IPWFormulaInput cycle_Filt = helper.AddHWFilter(Identifier + ".Cycle_source_filt", Identifier, cycle_Source, cycle_detector_filter_type_val, cycle_detector_cutoff_frequency_val);
                helper.AddComment("End of cycle parameters");
                helper.AddRegionEnd("Cycle Parameters");

                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Main computation of CYCLE MASTER and CYCLE CHECK

                helper.AddRegionStart("Cycle computation and Cycle check");
                helper.AddComment("START of Computing the CYCLE MASTER");
                // The detector reads the filtered source and every _val setting. Its output is
                // what this builder returns and what is tagged as the cycle signal.
                IPWFormulaInput cycle_Master = helper.AddCycleDetector(Identifier + ".Cycle_Master", Identifier, cycle_Filt, cycle_detector_count_val, cycle_detector_level_val, cycle_detector_hysteresis_val, cycle_detector_holdoff_val, cycle_detector_direction_val, cycle_detector_timeout_val, cycle_detector_hysteresis_mode_val);
                helper.AddComment("END of Computing the CYCLE MASTER");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                helper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");
                // The cycle frequency is computed from the detector output, and the Frequency
                // alias exposes it under its own name. The average uses the diagram's averaging
                // time and sample inputs; null is passed when there is no diagram.
                IPWFormulaInput cycle_Check = helper.AddCycleFrequency(Identifier + ".Cycle_Check", Identifier, cycle_Master);
                IPWFormulaInput freq = helper.AddAlias(Identifier + ".Frequency", Identifier, cycle_Check);
                IPWFormulaInput freq_avg = helper.AddAverageMean(freq, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                helper.AddComment("END of Computing the CYCLE CHECK");
                helper.AddRegionEnd("Cycle computation and Cycle check");

                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                // Records each built formula in its matching field through the ref parameter. The
                // property setters and UpdateOperationPropertiesRTFDB find their targets only
                // through these fields, so a formula left out here would no longer follow later
                // setting changes.
                MeasurementMethod.StoreFormula(ref _cycle_source_alias, cycle_Source, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_count_default, cycle_detector_count_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_level_default, cycle_detector_level_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_mode_default, cycle_detector_hysteresis_mode_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_default, cycle_detector_hysteresis_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_holdoff_default, cycle_detector_holdoff_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_filter_type_default, cycle_detector_filter_type_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_cutoff_frequency_default, cycle_detector_cutoff_frequency_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_direction_default, cycle_detector_direction_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_count_FBI, cycle_detector_count_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_level_FBI, cycle_detector_level_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_mode_FBI, cycle_detector_hysteresis_mode_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_FBI, cycle_detector_hysteresis_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_holdoff_FBI, cycle_detector_holdoff_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_filter_type_FBI, cycle_detector_filter_type_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_cutoff_frequency_FBI, cycle_detector_cutoff_frequency_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_direction_FBI, cycle_detector_direction_FBI, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_count, cycle_detector_count_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_level, cycle_detector_level_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_mode, cycle_detector_hysteresis_mode_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis, cycle_detector_hysteresis_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_holdoff, cycle_detector_holdoff_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_filter_type, cycle_detector_filter_type_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_cutoff_frequency, cycle_detector_cutoff_frequency_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_direction, cycle_detector_direction_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_timeout, cycle_detector_timeout_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_source_filt, cycle_Filt, helper);
                MeasurementMethod.StoreFormula(ref _cycle_master, cycle_Master, helper);
                MeasurementMethod.StoreFormula(ref _cycle_check, cycle_Check, helper);
                MeasurementMethod.StoreFormula(ref _cycle_freq, freq, helper);
                MeasurementMethod.StoreFormula(ref _cycle_freq_avg, freq_avg, helper);

                // The last five arguments are null because this path builds no detect copy,
                // UseRTFDB switch, cycle count, multiplier or intermediate frequency.
                UpdateOperationProperties(_source?.Units, _useHysteresisDynamic, cycle_Source, cycle_detector_count_default, cycle_detector_level_default, cycle_detector_hysteresis_mode_default, cycle_detector_hysteresis_default, cycle_detector_holdoff_default, cycle_detector_filter_type_default, cycle_detector_cutoff_frequency_default, cycle_detector_direction_default, cycle_detector_count_FBI, cycle_detector_level_FBI, cycle_detector_hysteresis_mode_FBI, cycle_detector_hysteresis_FBI, cycle_detector_holdoff_FBI,
                                          cycle_detector_filter_type_FBI, cycle_detector_cutoff_frequency_FBI, cycle_detector_direction_FBI, cycle_detector_count_val, cycle_detector_level_val, cycle_detector_hysteresis_mode_val, cycle_detector_hysteresis_val, cycle_detector_holdoff_val, cycle_detector_filter_type_val, cycle_detector_cutoff_frequency_val, cycle_detector_direction_val, cycle_detector_timeout_val, cycle_Filt, cycle_Master, cycle_Check, freq, freq_avg, null, null, null
                                          , null, null);

                // Signal types mark which formulas count as cycle, cycle check and frequency. The
                // null check on the average shows that AddAverageMean may return null here.
                cycle_Master.SignalType = PWSignalType.Cycle; cycle_Check.SignalType = PWSignalType.CycleCheck; freq.SignalType = PWSignalType.CycleFreq;
                if (freq_avg != null) { freq_avg.SignalType = PWSignalType.CycleFreq; }

                // The operation list is copied while the helper is still alive, before the using
                // block disposes it.
                operations = new List<IPWFormulaOperation>(helper.Operations);
                cycleCheck = cycle_Check;
                cycleFreq = freq;
                return cycle_Master;
            }

        }


        #region Deal with FDB cases

        /// <summary>
        /// Builds the FDB chain. Compared with the RTFDB builder, it has no fieldbus variant and
        /// names the detector Cycle_detect. It routes the count, master signal and check multiplier
        /// through IF formulas on a Cycle_UseRTFDB alias. The IF output is named Cycle_Master and
        /// is what this method returns.
        /// </summary>
        private IPWFormulaInput CreateFormulasFDB(IPWFormulaDatabase database, out IReadOnlyList<IPWFormulaOperation> operations, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
        {
            using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
            {

                #region Data prep

                bool maxFundFreq_Enabled = _maxFundamentalFreq_Enabled;
                double maxFundFreq = _maxFundamentalFreq;

                double cutOffFrequency = double.IsNaN(maxFundFreq) || (maxFundFreq <= 0.0) ? 0.0 : maxFundFreq * 2.0;
                double filterTypeChosen = maxFundFreq_Enabled ? 1 : 0; //low-pass (1) or bypass (0)
                double holdOff = !maxFundFreq_Enabled || double.IsNaN(maxFundFreq) || (maxFundFreq <= 0.0) ? 0.0 : 1.0 / (maxFundFreq * 2.0);
                double direction = 0.0; //only zero means to go in both directions
                double timeout = Timeout ? 1.0 : 0.0;

                #endregion

                #region Cycle Parameters

                helper.AddRegionStart("Cycle Parameters");
                helper.AddComment("Defining cycle parameters");

                IPWFormulaInput cycle_Source = null;
                IPWFormulaInput cycle_detector_count_default = null, cycle_detector_level_default = null, cycle_detector_hysteresis_mode_default = null, cycle_detector_hysteresis_default = null, cycle_detector_holdoff_default = null, cycle_detector_filter_type_default = null,
                    cycle_detector_cutoff_frequency_default = null, cycle_detector_direction_default = null;
                if (_source != null || _loadedChannelSourceID == null)
                {
                    cycle_Source = helper.AddAlias(Identifier + ".Cycle_source", Identifier, _source as IPWFormulaInput);
                }
                else if (_sourceFormula != null)
                {
                    cycle_Source = helper.AddAlias(Identifier + ".Cycle_source", Identifier, _sourceFormula);
                }

                // Each setting is a single alias, recorded as the _default field so that setters
                // can update it. The count alias is named Cycle_detect_count because Cycle_count
                // is used by the IF below.
                cycle_detector_count_default = helper.AddAlias(Identifier + ".Cycle_detect_count", Identifier, _cycles);
                cycle_detector_level_default = helper.AddAlias(Identifier + ".Cycle_level", Identifier, _level);
                cycle_detector_hysteresis_mode_default = helper.AddAlias(Identifier + ".Cycle_hyst_mode", Identifier, _useHysteresisDynamic ? 1 : 0);
                cycle_detector_hysteresis_default = helper.AddAlias(Identifier + ".Cycle_hyst", Identifier, _useHysteresisDynamic ? _hysteresisDynamic : _hysteresisStatic);
                cycle_detector_holdoff_default = helper.AddAlias(Identifier + ".Cycle_holdoff", Identifier, holdOff);
                cycle_detector_filter_type_default = helper.AddAlias(Identifier + ".Cycle_filter_type", Identifier, filterTypeChosen);
                cycle_detector_cutoff_frequency_default = helper.AddAlias(Identifier + ".Cycle_cutoff_frequency", Identifier, cutOffFrequency);
                cycle_detector_direction_default = helper.AddAlias(Identifier + ".Cycle_direction", Identifier, direction);

                IPWFormulaInput cycle_detector_timeout_val = helper.AddAlias(Identifier + ".Cycle_timeout", Identifier, timeout);

                IPWFormulaInput cycle_Filt = helper.AddHWFilter(Identifier + ".Cycle_source_filt", Identifier, cycle_Source, cycle_detector_filter_type_default, cycle_detector_cutoff_frequency_default);
                helper.AddComment("End of cycle parameters");
                helper.AddRegionEnd("Cycle Parameters");

                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                #region Main computation of CYCLE MASTER and CYCLE CHECK

                helper.AddRegionStart("Cycle computation and Cycle check");
                helper.AddComment("START of Computing the CYCLE MASTER");
                // Without a live channel, the absolute hysteresis saved by GetObjectData is passed
                // as a fixed numeric input in place of the hysteresis alias.
                IPWFormulaInput cycle_Master = helper.AddCycleDetector(Identifier + ".Cycle_detect", Identifier, cycle_Filt,
                    cycle_detector_count_default, cycle_detector_level_default, _source != null ? cycle_detector_hysteresis_default : new FormulaNumericalInput(_loadedCycleDetectHysteresis), cycle_detector_holdoff_default, cycle_detector_direction_default, cycle_detector_timeout_val, cycle_detector_hysteresis_mode_default);

                helper.AddComment("Set the following value to 0 if you want to redo cycle detect using FDB formulas");
                // The UseRTFDB alias starts at 1. The three IF formulas below all branch on it, so
                // changing this one value switches the cycle count, the master signal and the
                // check multiplier together.
                IPWFormulaInput cycle_UseRTFDB = helper.AddAlias(Identifier + ".Cycle_UseRTFDB", Identifier, 1);
                // The data-source name comes from the previous build's _cycle_master, which is
                // read here before it is overwritten further down. When no earlier formula exists,
                // the name saved with the object is used instead. The master IF uses this name as
                // its other branch, or an empty string when neither is available.
                string cycle_misc_datasource = _cycle_master != null ? (_cycle_master as ISourceNamesProvider)?.DataSourceName : _loadedCycleMasterDataSource;

                //compute a "casted" cycle count
                IPWFormulaInput cycle_count = helper.AddIF(Identifier + ".Cycle_count", Identifier, cycle_UseRTFDB, 0.5, cycle_detector_count_default);

                //hide the datasource - FDB only
                IPWFormulaInput cycle_Master_IF = helper.AddIF(Identifier + ".Cycle_Master", Identifier, cycle_UseRTFDB, cycle_misc_datasource ?? "", cycle_Master);

                //NOTE: We want cycle.check to match the number of cycles defined, if there are N cycles, then the frequency should be twice as much.
                IPWFormulaInput cycle_Check_multiplier = helper.AddIF(Identifier + ".Cycle_Check_multiplier", Identifier, cycle_UseRTFDB, 2, 1);
                helper.AddComment("END of Computing the CYCLE MASTER");

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);

                helper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");
                // The intermediate frequency is created without a group argument, so its group is
                // set explicitly on the next line. Multiplying it by the IF-chosen multiplier
                // gives Cycle_Check. For example, an intermediate of 25 Hz becomes 50 Hz with a
                // multiplier of 2 and stays 25 Hz with a multiplier of 1.
                IPWFormulaInput cycle_Check_intermediate = helper.CreateCycleFrequency(cycle_Master_IF);
                ((IPWFormulaOperation)cycle_Check_intermediate).GroupName = Identifier;
                IPWFormulaInput cycle_Check = helper.AddMultiplication(Identifier + ".Cycle_Check", Identifier, cycle_Check_intermediate, cycle_Check_multiplier);
                IPWFormulaInput freq = helper.AddAlias(Identifier + ".Frequency", Identifier, cycle_Check);
                IPWFormulaInput freq_avg = helper.AddAverageMean(freq, Identifier, Diagram?.AverageTimeFormulaInput, Diagram?.AverageSamplesFormulaInput);
                helper.AddComment("END of Computing the CYCLE CHECK");
                helper.AddRegionEnd("Cycle computation and Cycle check");

                #endregion

                helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

                MeasurementMethod.StoreFormula(ref _cycle_source_alias, cycle_Source, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_count_default, cycle_detector_count_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_level_default, cycle_detector_level_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_mode_default, cycle_detector_hysteresis_mode_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_hysteresis_default, cycle_detector_hysteresis_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_holdoff_default, cycle_detector_holdoff_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_filter_type_default, cycle_detector_filter_type_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_cutoff_frequency_default, cycle_detector_cutoff_frequency_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_direction_default, cycle_detector_direction_default, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detector_timeout, cycle_detector_timeout_val, helper);
                MeasurementMethod.StoreFormula(ref _cycle_source_filt, cycle_Filt, helper);
                // Here _cycle_master receives the IF wrapper and _cycle_detect receives the raw
                // detector, unlike the RTFDB path, where _cycle_master is the detector itself.
                MeasurementMethod.StoreFormula(ref _cycle_master, cycle_Master_IF, helper);
                MeasurementMethod.StoreFormula(ref _cycle_check, cycle_Check, helper);
                MeasurementMethod.StoreFormula(ref _cycle_freq, freq, helper);
                MeasurementMethod.StoreFormula(ref _cycle_freq_avg, freq_avg, helper);
                MeasurementMethod.StoreFormula(ref _cycle_detect, cycle_Master, helper);
                MeasurementMethod.StoreFormula(ref _cycle_UseRTFDB, cycle_UseRTFDB, helper);
                MeasurementMethod.StoreFormula(ref _cycle_count, cycle_count, helper);
                MeasurementMethod.StoreFormula(ref _cycle_check_multiplier, cycle_Check_multiplier, helper);
                MeasurementMethod.StoreFormula(ref _cycle_check_intermediate, cycle_Check_intermediate, helper);

                // Without a live channel, the units fall back to those saved with the object. The
                // fieldbus and _val arguments are null because this path builds none of them.
                UpdateOperationProperties(_source != null ? _source.Units : _loadedCycleDetectSourceUnits, _useHysteresisDynamic, cycle_Source, cycle_detector_count_default, cycle_detector_level_default, cycle_detector_hysteresis_mode_default, cycle_detector_hysteresis_default, cycle_detector_holdoff_default, cycle_detector_filter_type_default, cycle_detector_cutoff_frequency_default, cycle_detector_direction_default, null, null, null, null, null, null,
                                          null, null, null, null, null, null, null, null, null, null, cycle_detector_timeout_val, cycle_Filt, cycle_Master_IF, cycle_Check, freq, freq_avg, cycle_Master, cycle_UseRTFDB, cycle_count, cycle_Check_multiplier, cycle_Check_intermediate);

                // The IF wrapper, not the raw detector, is tagged as the cycle signal because it
                // is the formula returned to callers.
                cycle_Master_IF.SignalType = PWSignalType.Cycle; cycle_Check.SignalType = PWSignalType.CycleCheck; freq.SignalType = PWSignalType.CycleFreq;
                if (freq_avg != null) { freq_avg.SignalType = PWSignalType.CycleFreq; }

                operations = new List<IPWFormulaOperation>(helper.Operations);
                cycleCheck = cycle_Check;
                cycleFreq = freq;
                return cycle_Master_IF;
            }

        }

        #endregion

        /// <summary>
        /// True when either a live channel or a fallback channel formula is available, since either
        /// one lets the builders produce a source alias.
        /// </summary>
        protected override bool Valid
        {
            get
            {
                if (_source != null)
                {
                    return true;
                }
                else if (_sourceFormula != null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Adds the missing-source message whenever no live channel is attached; otherwise the list
        /// is empty.
        /// </summary>
        protected override IReadOnlyCollection<string> InvalidReasons
        {
            get
            {
                List<string> reasons = new List<string>();
                if (_source == null) reasons.Add(Resources.IDS_ERROR_NO_VALID_CYCLE_SOURCE);
                return reasons;
            }
        }

        /// <summary>
        /// Writes the provider name under the bare key and five settings under keys prefixed
        /// "IPWCycleProvider.". Only these five settings pass through config; max fundamental
        /// frequency, its enable flag and timeout are not written.
        /// </summary>
        public override void GetConfig(ref Dictionary<string, string> config)
        {
            if (config == null) { config = new Dictionary<string, string>(); }

            string propbase = "IPWCycleProvider";
            config.SetValue(propbase, ((IPWCycleProvider)this).Information.Name);

            config.SetValue(propbase + ".Cycles", Cycles);
            config.SetValue(propbase + ".Level", Level);
            config.SetValue(propbase + ".HysteresisDynamic", HysteresisDynamic);
            config.SetValue(propbase + ".HysteresisStatic", HysteresisStatic);
            config.SetValue(propbase + ".UseHysteresisDynamic", UseHysteresisDynamic);
        }

        /// <summary>
        /// Reads each of the five keys only when it is present, and assigns through the property
        /// setters so that formulas are updated and fieldbus scalars reset just as for a user edit.
        /// Absent keys leave values unchanged. The handled keys are then removed from the
        /// dictionary.
        /// </summary>
        public override void SetConfig(ref Dictionary<string, string> config)
        {
            string propbase = "IPWCycleProvider" + ".";
            string propname;

            propname = propbase + "Cycles";
            if (config.ContainsKey(propname)) Cycles = config.GetDouble(propname, Cycles);
            propname = propbase + "Level";
            if (config.ContainsKey(propname)) Level = config.GetDouble(propname, Level);
            propname = propbase + "HysteresisDynamic";
            if (config.ContainsKey(propname)) HysteresisDynamic = config.GetDouble(propname, HysteresisDynamic);
            propname = propbase + "HysteresisStatic";
            if (config.ContainsKey(propname)) HysteresisStatic = config.GetDouble(propname, HysteresisStatic);
            propname = propbase + "UseHysteresisDynamic";
            if (config.ContainsKey(propname)) UseHysteresisDynamic = config.GetBoolean(propname, UseHysteresisDynamic);
            this.RemoveHandledEntries(config);
        }

        /// <summary>
        /// Releases the loaded ID and detaches from the channel collection and the source channel
        /// before the base disposes, so neither event source keeps calling into this object.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _loadedChannelSourceID?.Dispose();
                _loadedChannelSourceID = null;
                
                
                UnhookPowerWizardHardwareManager(GetHardwareManager());

                (_source as INotifyPropertyChanged).UnhookPropertyChanged(OnSourcePropertyChanged);
                _source = null;
            }

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Drops every recorded formula reference. Until the formulas are rebuilt, the property
        /// setters only change fields, because their update and fieldbus steps need these
        /// references. GetObjectData also falls back to the saved data-source name.
        /// </summary>
        internal override void CleanupRTFDBFormulas()
        {
            _cycle_source_alias = null;
            _cycle_detector_count_default = null;
            _cycle_detector_level_default = null;
            _cycle_detector_hysteresis_mode_default = null;
            _cycle_detector_hysteresis_default = null;
            _cycle_detector_holdoff_default = null;
            _cycle_detector_filter_type_default = null;
            _cycle_detector_cutoff_frequency_default = null;
            _cycle_detector_direction_default = null;
            _cycle_detector_count_FBI = null;
            _cycle_detector_level_FBI = null;
            _cycle_detector_hysteresis_mode_FBI = null;
            _cycle_detector_hysteresis_FBI = null;
            _cycle_detector_holdoff_FBI = null;
            _cycle_detector_filter_type_FBI = null;
            _cycle_detector_cutoff_frequency_FBI = null;
            _cycle_detector_direction_FBI = null;
            _cycle_detector_count = null;
            _cycle_detector_level = null;
            _cycle_detector_hysteresis_mode = null;
            _cycle_detector_hysteresis = null;
            _cycle_detector_holdoff = null;
            _cycle_detector_filter_type = null;
            _cycle_detector_cutoff_frequency = null;
            _cycle_detector_direction = null;
            _cycle_detector_timeout = null;
            _cycle_source_filt = null;
            _cycle_master = null;
            _cycle_check = null;
            _cycle_freq = null;
            _cycle_freq_avg = null;
            _cycle_detect = null;
            _cycle_UseRTFDB = null;
            _cycle_count = null;
            _cycle_check_multiplier = null;
            _cycle_check_intermediate = null;
        }

        /// <summary>
        /// A span change on the source re-runs the unit and color refresh for all recorded
        /// formulas. Other property names are ignored.
        /// </summary>
        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Span":
                case "VoltageSpan":
                case "CurrentSpan":
                    UpdateOperationPropertiesRTFDB();
                    break;
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Runs after the whole object graph has been deserialized. The serialization constructor
        /// does not hook the hardware manager, so the hook happens here, followed by resolving the
        /// saved channel ID. Objects that are disposed or being disposed skip all of this.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // if we are already disposed or in the process of being disposed we have nothing to do here
            if (IsDisposed || IsDisposing) { return; }

            OnDeserialization();

            HookPowerWizardHardwareManager(GetHardwareManager());

            AttachChannels();
        }

        /// <summary>
        /// Reads each setting with its own fallback for an absent key. The hysteresis read must
        /// follow the static-hysteresis read, because its fallback is the static value just loaded.
        /// </summary>
        protected CycleDetectorBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _loadedChannelSourceID = SerializationHelper.GetValue<IPWChannelID>(info, serCycleDetectSource, null);
            _cycles = SerializationHelper.GetValue(info, serCycleDetectCycles, 0.5);
            _level = SerializationHelper.GetValue(info, serCycleDetectLevel, 0.0);
            _useHysteresisDynamic = SerializationHelper.GetValue(info, serUseCycleDetectHysteresisDynamic, true);
            _hysteresisStatic = SerializationHelper.GetValue(info, serCycleDetectHysteresisStatic, 0d);
            _hysteresisDynamic = SerializationHelper.GetValue(info, serCycleDetectHysteresisDynamic, 0d);
            _maxFundamentalFreq_Enabled = SerializationHelper.GetValue(info, serCycleDetectMaxFundamentalEnabled, false);
            _maxFundamentalFreq = SerializationHelper.GetValue(info, serCycleDetectMaxFundamentalFrequency, 500d);
            _timeout = SerializationHelper.GetValue(info, serCycleDetectTimeout, true);
            _loadedCycleMasterDataSource = SerializationHelper.GetValue(info, serCycleMasterDataSource, string.Empty);
            _loadedCycleDetectSourceUnits = SerializationHelper.GetValue(info, serCycleDetectSourceUnits, string.Empty);
            _loadedCycleDetectHysteresis = SerializationHelper.GetValue(info, serCycleDetectHysteresis, _hysteresisStatic);
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        /// <summary>
        /// Saves live values where they exist and otherwise the values loaded earlier, so a
        /// detector whose channel never resolved writes back the same ID, data-source name, units
        /// and hysteresis it was loaded with. The hysteresis saved is absolute: with a span of 200
        /// and 5 % dynamic hysteresis, 10 is written.
        /// </summary>
        protected override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            IPWChannelID sourceID = _loadedChannelSourceID;
            if (_source != null)
            {
                sourceID = _source.Identification;
            }
            info.AddValue(serCycleDetectSource, sourceID, typeof(IPWChannelID));

            info.AddValue(serCycleDetectCycles, _cycles);
            info.AddValue(serCycleDetectLevel, _level);
            info.AddValue(serUseCycleDetectHysteresisDynamic, _useHysteresisDynamic);
            info.AddValue(serCycleDetectHysteresisStatic, _hysteresisStatic);
            info.AddValue(serCycleDetectHysteresisDynamic, _hysteresisDynamic);
            info.AddValue(serCycleDetectMaxFundamentalEnabled, _maxFundamentalFreq_Enabled);
            info.AddValue(serCycleDetectMaxFundamentalFrequency, _maxFundamentalFreq);
            info.AddValue(serCycleDetectTimeout, _timeout);

            string dataSource = _loadedCycleMasterDataSource;
            if (_cycle_master != null)
            {
                dataSource = (_cycle_master as ISourceNamesProvider)?.DataSourceName;
            }
            info.AddValue(serCycleMasterDataSource, dataSource);

            string sourceUnits = _loadedCycleDetectSourceUnits;
            if (_source != null)
            {
                sourceUnits = _source.Units;
            }
            info.AddValue(serCycleDetectSourceUnits, sourceUnits);

            double hysteresis = _loadedCycleDetectHysteresis;
            if (_source != null)
            {
                hysteresis = GetHysteresis(_source, _useHysteresisDynamic, _hysteresisDynamic, _hysteresisStatic);
            }
            info.AddValue(serCycleDetectHysteresis, hysteresis);
        }

        #endregion

        //speedy way to keep the ref in sync
        private void AttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            // The fallback formula is cleared first so that a stale one never survives a reattach
            // that no longer finds it. A formula is only found while the loaded ID is still
            // unresolved, which is why ReAttachChannels calls this overload before the
            // parameterless one.
            _sourceFormula = null;
            if (_loadedChannelSourceID != null && channelConfig != null)
            {
                string identifier = _loadedChannelSourceID.Identifier;
                if (channelConfig.ContainsKey(identifier))
                {
                    _sourceFormula = channelConfig[identifier];
                }
            }
        }

        /// <summary>
        /// Re-resolves the source from scratch. A current channel is first turned back into its ID,
        /// and that ID is then looked up through the hardware manager. A hit clears the ID; a miss
        /// leaves _source null and keeps the ID for the next attempt. Source and Valid
        /// notifications are raised only when those values actually change.
        /// </summary>
        private void AttachChannels()
        {
            bool valid = Valid;
            IPWChannel oldSource = _source;
            (_source as INotifyPropertyChanged).UnhookPropertyChanged(OnSourcePropertyChanged);

            if (_source != null) { _loadedChannelSourceID = _source?.Identification; _source = null; }
            if (_loadedChannelSourceID != null)
            {
                _source = GetChannelFromSourceID(_loadedChannelSourceID);
                if (_source != null) { _loadedChannelSourceID = null; }
            }

            if (oldSource != _source) { NotifyPropertyChanged(nameof(Source)); }
            bool newValid = Valid;
            if (valid != newValid) { NotifyPropertyChanged("Valid"); }

            (_source as INotifyPropertyChanged).HookPropertyChanged(OnSourcePropertyChanged);
        }

        /// <summary>
        /// Returns null when there is no ID or no hardware manager, so an object that is not yet in
        /// a setup simply stays unresolved.
        /// </summary>
        private IPWChannel GetChannelFromSourceID(IPWChannelID id)
        {
            if (id == null) { return null; }
            IPWHardwareManager hardwareManager = GetHardwareManager();
            if (hardwareManager == null) { return null; }

            return hardwareManager.GetChannelFromID(id);
        }

        /// <summary>
        /// The hardware manager is reached through Parent.Parent; if either link is missing, the
        /// result is null.
        /// </summary>
        private IPWHardwareManager GetHardwareManager()
        {
            if (Parent == null) { return null; }
            IPWSetup setup = Parent.Parent;

            if (setup == null) { return null; }
            return setup.PowerWizardHardwareManager;
        }

        /// <summary>
        /// Computes the absolute hysteresis. Static mode returns the static value unchanged.
        /// Dynamic mode takes that percentage of the source span, so 5 % of a span of 200 gives 10.
        /// A NaN percentage or a NaN span gives NaN.
        /// </summary>
        private double GetHysteresis(IPWChannel source, bool useHysteresisDynamic, double hysteresisDynamic, double hysteresisStatic)
        {
            if (useHysteresisDynamic)
            {
                if (double.IsNaN(hysteresisDynamic)) { return double.NaN; }
                double span = GetSpan(source);
                if (double.IsNaN(span)) { return double.NaN; }
                return span * (hysteresisDynamic / 100.0);
            }
            else
            {
                return hysteresisStatic;
            }
        }

        /// <summary>
        /// Subscribes only when the channel collection raises change events; a missing manager or a
        /// non-observable collection is ignored. The unhook method mirrors this and must receive
        /// the same manager for the handler to be removed.
        /// </summary>
        private void HookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels as INotifyCollectionChanged;
            if (channels != null) { channels.CollectionChanged += OnHardwareManagerChannelCollectionChanged; }
        }

        private void UnhookPowerWizardHardwareManager(IPWHardwareManager powerWizardHardwareManager)
        {
            INotifyCollectionChanged channels = powerWizardHardwareManager?.Channels as INotifyCollectionChanged;
            if (channels != null) { channels.CollectionChanged -= OnHardwareManagerChannelCollectionChanged; }
        }

        /// <summary>
        /// Any change to the channel collection triggers a full re-resolution, since the source
        /// channel may have appeared or disappeared.
        /// </summary>
        private void OnHardwareManagerChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AttachChannels();
        }

        #region IPWCycleDetector Members

        /// <summary>
        /// The interface members forward to the protected properties, so writes through the
        /// interface go through the same formula update, fieldbus reset and notification logic.
        /// </summary>
        IPWChannel IPWCycleDetector.Source { get { return Source; } }

        double IPWCycleDetector.Cycles
        {
            get { return Cycles; }
            set { Cycles = value; NotifyPropertyChanged(nameof(Cycles)); }
        }
        double IPWCycleDetector.Level { get { return Level; } set { Level = value; } }
        bool IPWCycleDetector.UseHysteresisDynamic { get { return UseHysteresisDynamic; } set { UseHysteresisDynamic = value; } }
        double IPWCycleDetector.HysteresisDynamic { get { return HysteresisDynamic; } set { HysteresisDynamic = value; } }
        double IPWCycleDetector.HysteresisStatic { get { return HysteresisStatic; } set { HysteresisStatic = value; } }
        bool IPWCycleDetector.MaxFundamentalFreq_Enabled { get { return MaxFundamentalFreq_Enabled; } set { MaxFundamentalFreq_Enabled = value; } }
        double IPWCycleDetector.MaxFundamentalFreq { get { return MaxFundamentalFreq; } set { MaxFundamentalFreq = value; } }
        bool IPWCycleDetector.Timeout { get { return Timeout; } set { Timeout = value; } }

        /// <summary>
        /// The order matters. The dictionary lookup needs the still-unresolved ID, and the
        /// parameterless call that follows may clear that ID once it finds a live channel.
        /// </summary>
        void IPWCycleDetector.ReAttachChannels(Dictionary<string, IPWChannelFormulaInput> channelConfig)
        {
            AttachChannels(channelConfig);
            AttachChannels();
        }
        #endregion
        /// <summary>
        /// Moves the property-changed subscription from the old channel to the new one. Valid is
        /// sampled before the change and compared afterwards, so a Valid notification is raised
        /// only when it actually flips.
        /// </summary>
        protected IPWChannel Source
        {
            get { return _source; }
            set
            {
                bool valid = Valid;
                if (value != _source)
                {
                    (_source as INotifyPropertyChanged).UnhookPropertyChanged(OnSourcePropertyChanged);
                    _source = value;
                    (_source as INotifyPropertyChanged).HookPropertyChanged(OnSourcePropertyChanged);
                    NotifyPropertyChanged(nameof(Source));
                }
                if (valid != Valid) { NotifyPropertyChanged("Valid"); }
            }
        }

        #region Properties

        /// <summary>
        /// Each setter below follows one pattern: ignore an unchanged value, store the new one,
        /// push it into the recorded default formula if that formula accepts updates, reset the
        /// matching fieldbus scalar, then notify.
        /// </summary>
        protected double Cycles
        {
            get
            {
                return _cycles;
            }
            set
            {
                if (value != _cycles)
                {
                    _cycles = value;
                    (_cycle_detector_count_default as IPWUpdateValue)?.Update(_cycles);
                    // The FBI alias holds the fieldbus index as its real-time expression. When
                    // that text parses as an integer, the scalar at that index is reset.
                    if (_cycle_detector_count_FBI != null && int.TryParse(_cycle_detector_count_FBI.RealTimeExpression, out int fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(Cycles));
                }
            }
        }

        protected double Level
        {
            get
            {
                return _level;
            }
            set
            {
                if (value != _level)
                {
                    _level = value;
                    (_cycle_detector_level_default as IPWUpdateValue)?.Update(_level);
                    if (_cycle_detector_level_FBI != null && int.TryParse(_cycle_detector_level_FBI.RealTimeExpression, out int fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(Level));
                }
            }
        }

        protected bool UseHysteresisDynamic
        {
            get
            {
                return _useHysteresisDynamic;
            }
            set
            {
                if (value != _useHysteresisDynamic)
                {
                    _useHysteresisDynamic = value;
                    // The mode and hysteresis defaults are pushed only when the mode default
                    // exists. The hysteresis default then takes the value for the new mode;
                    // switching to static, for example, loads _hysteresisStatic.
                    IPWUpdateValue updateValue = _cycle_detector_hysteresis_mode_default as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        double mode = 0;
                        if (_useHysteresisDynamic)
                        {
                            mode = 1;
                        }
                        updateValue.Update(mode);
                        updateValue = _cycle_detector_hysteresis_default as IPWUpdateValue;
                        if (_useHysteresisDynamic)
                        {
                            if (updateValue != null) { updateValue.Update(_hysteresisDynamic); }
                        }
                        else
                        {
                            if (updateValue != null) { updateValue.Update(_hysteresisStatic); }
                        }
                    }

                    // The refresh switches the hysteresis formulas' units between "%" and the
                    // source units.
                    UpdateOperationPropertiesRTFDB();

                    // Both the mode and the hysteresis fieldbus scalars are reset, because both of
                    // their defaults have just changed.
                    int fbiIndex;
                    if (_cycle_detector_hysteresis_mode_FBI != null && int.TryParse(_cycle_detector_hysteresis_mode_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    if (_cycle_detector_hysteresis_FBI != null && int.TryParse(_cycle_detector_hysteresis_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(UseHysteresisDynamic));
                }
            }
        }

        protected double HysteresisDynamic
        {
            get
            {
                return _hysteresisDynamic;
            }
            set
            {
                if (value != _hysteresisDynamic)
                {
                    _hysteresisDynamic = value;
                    IPWUpdateValue updateValue = _cycle_detector_hysteresis_default as IPWUpdateValue;
                    // The shared default is updated only while dynamic mode is active; switching
                    // the mode loads the stored value.
                    if (updateValue != null && _useHysteresisDynamic) { updateValue.Update(_hysteresisDynamic); }
                    // The fieldbus scalar is reset only in dynamic mode, in line with the default
                    // update above.
                    int fbiIndex;
                    if (_cycle_detector_hysteresis_FBI != null && _useHysteresisDynamic && int.TryParse(_cycle_detector_hysteresis_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(HysteresisDynamic));
                }
            }
        }

        protected double HysteresisStatic
        {
            get
            {
                return _hysteresisStatic;
            }
            set
            {
                if (value != _hysteresisStatic)
                {
                    _hysteresisStatic = value;
                    IPWUpdateValue updateValue = _cycle_detector_hysteresis_default as IPWUpdateValue;
                    // The shared default is updated only while static mode is active; switching
                    // the mode loads the stored value.
                    if (updateValue != null && _useHysteresisDynamic == false) { updateValue.Update(_hysteresisStatic); }
                    // The fieldbus scalar is reset only in static mode, in line with the default
                    // update above.
                    int fbiIndex;
                    if (_cycle_detector_hysteresis_FBI != null && _useHysteresisDynamic == false && int.TryParse(_cycle_detector_hysteresis_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(HysteresisStatic));
                }
            }
        }

        protected bool MaxFundamentalFreq_Enabled
        {
            get { return _maxFundamentalFreq_Enabled; }
            set
            {
                if (value != _maxFundamentalFreq_Enabled)
                {
                    _maxFundamentalFreq_Enabled = value;

                    // Enabling switches the filter to low-pass and restores the holdoff; disabling
                    // bypasses the filter and sets the holdoff to 0. At 500 Hz, enabling gives a
                    // holdoff of 0.001 s. The cutoff default is not touched because it does not
                    // depend on this flag.
                    IPWUpdateValue updateValue = _cycle_detector_filter_type_default as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        double filterTypeChosen = _maxFundamentalFreq_Enabled ? 1 : 0; //low-pass (1) or bypass (0)
                        updateValue.Update(filterTypeChosen);
                    }
                    
                    updateValue = _cycle_detector_holdoff_default as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        double holdOffNew = !value || double.IsNaN(_maxFundamentalFreq) || (_maxFundamentalFreq <= 0.0) ? 0.0 : 1.0 / (_maxFundamentalFreq * 2.0);
                        updateValue.Update(holdOffNew);
                    }
                    int fbiIndex;
                    if (_cycle_detector_filter_type_FBI != null && int.TryParse(_cycle_detector_filter_type_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    if (_cycle_detector_holdoff_FBI != null && int.TryParse(_cycle_detector_holdoff_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(MaxFundamentalFreq_Enabled));
                }
            }
        }

        protected double MaxFundamentalFreq
        {
            get { return _maxFundamentalFreq; }
            set
            {
                double valueToSet = value;
                // Zero and negative values are replaced by zero, so the cutoff and the holdoff
                // take the zero fallback used for non-positive values.
                if (value <= 0.0) { valueToSet = 0.0; }
                // NaN is not caught by the clamp above and is stored unchanged; the cutoff and
                // holdoff computed below then fall back to 0.
                if (valueToSet != _maxFundamentalFreq)
                {
                    _maxFundamentalFreq = valueToSet;

                    // Setting 60 Hz pushes a cutoff of 120 Hz and, when the limit is enabled, a
                    // holdoff of 1/120 ≈ 0.0083 s. The cutoff and holdoff fieldbus scalars are
                    // both reset afterwards.
                    IPWUpdateValue updateValue = _cycle_detector_cutoff_frequency_default as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        // The NaN and non-positive checks mirror formula creation.
                        double cutOffFrequency = double.IsNaN(_maxFundamentalFreq) || (_maxFundamentalFreq <= 0.0) ? 0.0 : _maxFundamentalFreq * 2.0;
                        updateValue.Update(cutOffFrequency);
                    }

                    updateValue = _cycle_detector_holdoff_default as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        double holdOff = !_maxFundamentalFreq_Enabled || double.IsNaN(_maxFundamentalFreq) || (_maxFundamentalFreq <= 0.0) ? 0.0 : 1.0 / (_maxFundamentalFreq * 2.0);
                        updateValue.Update(holdOff);
                    }
                    int fbiIndex;
                    if (_cycle_detector_cutoff_frequency_FBI != null && int.TryParse(_cycle_detector_cutoff_frequency_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    if (_cycle_detector_holdoff_FBI != null && int.TryParse(_cycle_detector_holdoff_FBI.RealTimeExpression, out fbiIndex))
                    {
                        ResetSpecificScalarInFieldbus(fbiIndex);
                    }
                    NotifyPropertyChanged(nameof(MaxFundamentalFreq));
                }
            }
        }

        protected bool Timeout
        {
            get { return _timeout; }
            set
            {
                if (value != _timeout)
                {
                    _timeout = value;

                    // Timeout has no fieldbus alias, so only its default formula is updated.
                    IPWUpdateValue updateValue = _cycle_detector_timeout as IPWUpdateValue;
                    if (updateValue != null)
                    {
                        double timeout = _timeout ? 1.0 : 0.0;
                        updateValue.Update(timeout);
                    }
                    NotifyPropertyChanged(nameof(Timeout));
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds a summary with one setting per line, each as a localized label, a colon, a tab
        /// and a value, read through the interface view. Hysteresis shows the active mode's value
        /// with "%" or the source units. Max fundamental frequency shows the disabled text unless
        /// the limit is enabled.
        /// </summary>
        protected override string GetSetupDescription()
        {
            string setupDescription = string.Empty;
            string tab = "\t";
            IPWCycleDetector cycleDetector = this;

            #region Cycle Detector Specifics
            setupDescription += Resources.IDS_CYCLEDETECTOR_TYPE + ":" + tab + Resources.IDS_CYCLEDETECTOR; //"Type:\tCycle Detector";
            // Without a source, both names are empty, so the source line reads " ()" and the level
            // and static hysteresis are formatted with null units.
            string srcName = cycleDetector?.Source?.Name + " (" + cycleDetector?.Source?.UserName + ")";
            string crcUnits = cycleDetector?.Source?.Units;

            setupDescription += Environment.NewLine;
            setupDescription += Resources.IDS_CYCLEDETECTOR_SOURCE + ":" + tab + srcName; //"Source:\tSource name (user name)";

            setupDescription += Environment.NewLine;
            setupDescription += $"{Resources.IDS_CYCLEDETECTOR_CYCLES}:{tab}{cycleDetector.Cycles}"; //"Cycles:\t#

            setupDescription += Environment.NewLine;
            setupDescription += Resources.IDS_CYCLEDETECTOR_LEVEL + ":" + tab + ConfigSetup.Format(cycleDetector.Level, crcUnits); //"Level:\T###

            string hystUnits = cycleDetector.UseHysteresisDynamic ? "%" : crcUnits;
            double hystValue = cycleDetector.UseHysteresisDynamic ? cycleDetector.HysteresisDynamic : cycleDetector.HysteresisStatic;
            setupDescription += Environment.NewLine;
            setupDescription += Resources.IDS_CYCLEDETECTOR_HYSTERESIS + ":" + tab + ConfigSetup.Format(hystValue, hystUnits); //"Hysteresis:\tvalue"

            string freqValue = Resources.IDS_DISABLED;
            if (cycleDetector.MaxFundamentalFreq_Enabled)
            {
                freqValue = ConfigSetup.Format(cycleDetector.MaxFundamentalFreq, "Hz") ?? "";
            }
            setupDescription += Environment.NewLine;
            setupDescription += Resources.IDS_CYCLEDETECTOR_MAXFUNDAMENTALFREQUENCY + ":" + tab + freqValue; //"Max fundamental frequency:\tvalue"

            string timeoutValue = cycleDetector.Timeout ? Resources.IDS_ENABLED : Resources.IDS_DISABLED;
            setupDescription += Environment.NewLine;
            setupDescription += Resources.IDS_CYCLEDETECTOR_TIMEOUT + ":" + tab + timeoutValue; //"Timeout:\tvalue"
            #endregion

            return setupDescription;
        }
    }
}
