using Perception.Common;
using Perception.Common.ExtensionMethods;
using Perception.Core;
using Perception.Core.Serialization;
using Perception.PowerWizard.Data.Formula;
using Perception.PowerWizard.Data.MeasurementMethods;
using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;
using Perception.PowerWizard.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Perception.PowerWizard.Data.CycleDetector
{
	/// <summary>
	/// Defines a cycle detector that creates cycles at a fixed time interval
	/// </summary>
	[Serializable]
	internal class CycleInterval :
		CycleProvider,
		IPWCycleInterval,
		ISerializable
	{
		#region Serialization names
		/// <summary>
		/// Serialization name for the interval
		/// </summary>
		private const string serCycleInterval = "CycleInterval.Interval";
		#endregion

		#region Members

		/// <summary>
		/// The default cycle interval value
		/// </summary>
		private IPWFormulaInput _cycle_interval_default;
		/// <summary>
		/// The cycle interval value from fieldbus for internal RTFDB
		/// </summary>
		private IPWFormulaInput _cycle_interval_FBI;
		/// <summary>
		/// Formula setting cycle interval
		/// </summary>
		private IPWFormulaInput _cycle_interval;
		/// <summary>
		/// Formula containing the cycle master
		/// </summary>
		private IPWFormulaInput _cycle_master;
		/// <summary>
		/// Formula containing the cycle check
		/// </summary>
		private IPWFormulaInput _cycle_check;
		/// <summary>
		/// Formula containing the cycle frequency
		/// </summary>
		private IPWFormulaInput _cycle_freq;
		/// <summary>
		/// Formula containing the cycle frequency average
		/// </summary>
		private IPWFormulaInput _cycle_freq_avg;

		/// <summary>
		/// Member containing the interval
		/// </summary>
		private double _interval = 0.5;
		#endregion

		#region Constructor
		/// <summary>
		/// Creates an instance of the cycle interval
		/// </summary>
		public CycleInterval(IPWCycleProviderManager parent, IPWCycleProviderInfo info)
			: base(parent, info)
		{}
		#endregion

		#region Dispose pattern implementation
		/// <summary>
		/// This method is called by the base class and should hold the object specific cleanup code.
		/// </summary>
		/// <param name="disposing"><c>true</c>If called from managed code,
		/// <c>false</c> if called it was called from the finalizer</param>
		protected override void DisposeInternal(bool disposing)
		{
			base.DisposeInternal(disposing);
		}
		#endregion

		#region Override of CyleProvider

		/// <summary>
		/// Resets all cycle related formulas
		/// </summary>
		internal override void CleanupRTFDBFormulas()
		{
			// Only the cached references are dropped here; CreateFormulas fills them again on the
			// next build. Until then the Interval setter skips its live update and fieldbus reset.
			_cycle_interval_default = null;
			_cycle_interval_FBI = null;
			_cycle_interval = null;
			_cycle_master = null;
			_cycle_check = null;
			_cycle_freq = null;
			_cycle_freq_avg = null;
		}
		#endregion

		#region IPWCycleInterval Implementation

		/// <summary>
		/// Gets/Sets the cycle interval in seconds
		/// </summary>
		double IPWCycleInterval.Interval
		{
			get
			{
				return _interval;
			}
			set
			{
				// Setting the same value does nothing, so no live update, fieldbus reset or change
				// notification fires.
				if (value != _interval)
				{
					_interval = value;

					// This only works after CreateFormulas has run, and only if the default alias
					// can be updated in place. Otherwise the new interval takes effect at the next
					// formula build.
					if (_cycle_interval_default is IPWUpdateValue valUpdateInterval)
					{
						valUpdateInterval.Update(_interval);
					}

					// The fieldbus alias holds its index as text, so its real-time expression is
					// parsed back into the id. If it does not parse as an integer, the reset is
					// skipped.
					if (_cycle_interval_FBI != null &&
						int.TryParse(_cycle_interval_FBI.RealTimeExpression, out int fieldbusId))
					{
						// Resetting the scalar makes the running formula take the new default
						// instead of keeping the old fieldbus value.
						ResetSpecificScalarInFieldbus(fieldbusId);
					}

					NotifyPropertyChanged(nameof(IPWCycleInterval.Interval));
				}
			}
		}
		#endregion

		#region Override flow gcontrol

		/// <summary>
		/// Update the operation parameters needed for live view in RTFDB
		/// </summary>
		protected override void UpdateOperationPropertiesRTFDB()
		{
			// The cached fields may be null after CleanupRTFDBFormulas; the same null-tolerant
			// helper is used as at creation.
			UpdateOperationProperties(_cycle_master, _cycle_check, _cycle_freq, _cycle_interval, _cycle_freq_avg);
			base.UpdateOperationPropertiesRTFDB();
		}

		/// <summary>
		/// Gets the cycle check and frequency formulas from the formula database
		/// </summary>
		/// <param name="database">The fromula database to retieve the formulas from</param>
		/// <param name="cycleCheck"><see cref="IPWFormulaInput" /> object containing the cycle check or <code>null</code> if not found</param>
		/// <param name="cycleFreq"><see cref="IPWFormulaInput" /> object containing the cycle freq or <code>null</code> if not found</param>
		/// <param name="cycleCount">Always <code>null</code></param>
		/// <returns>Reference channel</returns>
		protected override IPWFormulaInput GetCycleFormulas(IPWFormulaDatabase database, out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq, out IPWFormulaInput cycleCount)
		{
			// This detector has no cycle-count formula. The base result for that output is
			// discarded so callers always get null.
			cycleCount = null;
			return base.GetCycleFormulas(database, out cycleCheck, out cycleFreq, out _);
		}

		private static void UpdateOperationProperties(IPWFormulaInput cycle_master, IPWFormulaInput cycle_check, IPWFormulaInput cycle_freq,
													  IPWFormulaInput cycle_interval, IPWFormulaInput cycle_freq_avg)
		{

			// The interval and master are unitless, while check and frequency are in Hz. All four
			// share the cycle-setting colour.
			GenericFormulaHelper.SetOperationProperties(cycle_interval, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
			GenericFormulaHelper.SetOperationProperties(cycle_master, string.Empty, true, PowerWizardColors.CYCLE_SETTING);
			GenericFormulaHelper.SetOperationProperties(cycle_check, "Hz", true, PowerWizardColors.CYCLE_SETTING);
			GenericFormulaHelper.SetOperationProperties(cycle_freq, "Hz", true, PowerWizardColors.CYCLE_SETTING);

			// The average takes the frequency's display properties rather than its own, so the two
			// always show alike.
			GenericFormulaHelper.CopyOperationProperties(cycle_freq_avg, cycle_freq);
		}

		/// <summary>
		/// Overrride, only for internal usage
		/// </summary>
		/// <remarks>
		/// First programm a method with this method, then use ,"AddCycleXXX" method
		/// </remarks>
		/// <param name="database">The formula database to create the formulas in</param>
		/// <param name="referenceChannel">The reference channel (or null if no reference is used)</param>
		/// <param name="operations">Output the list of operations</param>
		/// <param name="cycleFreq">Supplies the created cycle frequency formula</param>
		/// <param name="cycleCheck">Supplies the created cycle check formula</param>
		/// <returns><see cref="IPWFormulaInput" /> object of created formula cycle master</returns>
		protected override IPWFormulaInput CreateFormulas(IPWFormulaDatabase database, IPWFormulaInput referenceChannel, out IReadOnlyList<IPWFormulaOperation> operations,
														  out IPWFormulaInput cycleCheck, out IPWFormulaInput cycleFreq)
		{
			using (GenericFormulaHelper helper = new GenericFormulaHelper(database.FormulaFactory))
			{
				IPWFormulaInput cycle_interval_default = null;
				IPWFormulaInput cycle_interval_FBI = null;
				IPWFormulaInput cycle_interval = null;
				helper.AddRegionStart("Cycle computation and Cycle check");
				helper.AddComment("START of Computing the CYCLE MASTER");
				// With fieldbus scalars, the interval is a set-scalar that reads fieldbus slot
				// fbiIndex and falls back to the default alias. Without them, the interval is the
				// default constant itself.
				if (Preferences.Instance.UseSetScalarFromFieldbus)
				{
					// The post-increment has no effect after this statement, because only one slot
					// is taken here.
					int fbiIndex = Preferences.Instance.GetStartIndexSetScalarFromFieldbus(this);
					cycle_interval_default = helper.AddAlias(Identifier + ".Cycle_interval_default", Identifier, _interval);
					cycle_interval_FBI = helper.AddAlias(Identifier + ".Cycle_count_fbi", Identifier, fbiIndex++);
					cycle_interval = helper.AddSetScalarFromFieldbus(Identifier + ".Cycle_count", Identifier, cycle_interval_FBI, cycle_interval_default);
				}
				else
				{
					cycle_interval_default = helper.AddAlias(Identifier + ".Cycle_interval", Identifier, _interval);
					// In this branch the interval and its default are the same formula. Updating
					// the default therefore changes the interval directly.
					cycle_interval = cycle_interval_default;
				}
				// The master depends on the interval formula, so the interval has to be created
				// first.
				IPWFormulaInput cycle_master = helper.AddCycleInterval(Identifier + ".Cycle_Master", Identifier, cycle_interval, referenceChannel);
				helper.AddComment("END of Computing the CYCLE MASTER");
				helper.AddCommentSeperator(GenericFormulaHelper.Seperators.dash);
				helper.AddComment("START computing the CYCLE CHECK (= cycle frequency) to check for missing/multiple cyles");
				// The check is the frequency derived from the master. A fixed interval of 0.5 s
				// should read as 2 Hz; other values point to missing or extra cycles.
				IPWFormulaInput cycle_check = helper.AddCycleFrequency(Identifier + ".Cycle_Check", Identifier, cycle_master);
				IPWFormulaInput cycle_freq = helper.AddAlias(Identifier + ".Frequency", Identifier, cycle_check);
				// With no diagram, both average inputs are null. The later null check on
				// cycle_freq_avg allows for the average not being created.
				IPWFormulaInput cycle_freq_avg = helper.AddAverageMean(cycle_freq, Identifier, Diagram?.AverageTimeFormulaInput,
																	   Diagram?.AverageSamplesFormulaInput);
				helper.AddComment("END of Computing the CYCLE CHECK");
				helper.AddRegionEnd("Cycle computation and Cycle check");
				helper.AddCommentSeperator(GenericFormulaHelper.Seperators.equals);

				// The formulas are cached so that the Interval setter and
				// UpdateOperationPropertiesRTFDB can reach them later. The fieldbus alias is
				// stored as null when fieldbus scalars are off.
				MeasurementMethod.StoreFormula(ref _cycle_interval_default, cycle_interval_default, helper);
				MeasurementMethod.StoreFormula(ref _cycle_interval_FBI, cycle_interval_FBI, helper);
				MeasurementMethod.StoreFormula(ref _cycle_interval, cycle_interval, helper);
				MeasurementMethod.StoreFormula(ref _cycle_master, cycle_master, helper);
				MeasurementMethod.StoreFormula(ref _cycle_check, cycle_check, helper);
				MeasurementMethod.StoreFormula(ref _cycle_freq, cycle_freq, helper);
				MeasurementMethod.StoreFormula(ref _cycle_freq_avg, cycle_freq_avg, helper);

				UpdateOperationProperties(cycle_master, cycle_check, cycle_freq, cycle_interval, cycle_freq_avg);
				cycle_master.SignalType = PWSignalType.CycleMaster;
				cycle_check.SignalType = PWSignalType.CycleCheck;
				cycle_freq.SignalType = PWSignalType.Frequency;
				if (cycle_freq_avg != null)
				{
					cycle_freq_avg.SignalType = PWSignalType.Frequency;
				}

				// The operations are copied before the helper is disposed at the end of the using
				// block.
				operations = new List<IPWFormulaOperation>(helper.Operations);
				cycleCheck = cycle_check;
				cycleFreq = cycle_freq;
				return cycle_master;
			}
		}

		/// <summary>
		/// Always valid
		/// </summary>
		protected override bool Valid
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets a reason the provider is not valid
		/// </summary>
		protected override IReadOnlyCollection<string> InvalidReasons
		{
			get
			{
				// A fixed interval has no failure conditions, so the list is always empty,
				// matching Valid.
				return new List<string>();
			}
		}
		#endregion

		#region IPWConfigViaKeyValuePairs implementation

		/// <summary>
		/// Retrieve the cycle information from configuration settings
		/// </summary>
		/// <param name="config">Configuration settings in Name->Value pairs</param>
		public override void GetConfig(ref Dictionary<string, string> config)
		{
			if (config == null)
			{
				config = new Dictionary<string, string>();
			}
			const string PROVIDER = nameof(IPWCycleProvider);
			// Only the provider name is written. The interval travels through serialization, not
			// through this key/value config.
			config.SetValue(PROVIDER, ((IPWCycleProvider)this).Information.Name);
		}

		/// <summary>
		/// Set the cycle information from configuration settings
		/// </summary>
		/// <param name="config">Configuration settings in Name->Value pairs</param>
		public override void SetConfig(ref Dictionary<string, string> config)
		{}
		#endregion

		#region ISerializable implementation

		/// <summary>
		/// Constructor for deserialization
		/// </summary>
		/// <param name="info">Serialization info object</param>
		/// <param name="context">Serialization context</param>
		protected CycleInterval(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// Older data without this entry falls back to the same 0.5 s default as the field
			// initializer.
			_interval = info.GetValue<double>(serCycleInterval, 0.5);
		}

		/// <summary>
		/// Gets serialization information
		/// </summary>
		/// <param name="info">Serialization info object to received the serialization information</param>
		/// <param name="context">Serialization context</param>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The explicit interface call routes to the virtual override, so derived classes add
			// their own data after this class's data.
			GetObjectData(info, context);
		}

		/// <summary>
		/// Internal method to get the serialization data
		/// </summary>
		/// <remarks>Ensures child classes working correctly</remarks>
		/// <param name="info">Serialization info object to received the serialization information</param>
		/// <param name="context">Serialization context</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		protected override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data is written first and the interval second. The deserialization
			// constructor reads them back through base(info, context) in the same order.
			base.GetObjectData(info, context);

			info.AddValue(serCycleInterval, _interval);
		}
		#endregion

		#region Setup description
		/// <summary>
		/// Gets the resource based setup description
		/// </summary>
		/// <returns>The setup description</returns>
		protected override string GetSetupDescription()
		{
			string res = string.Empty;

			const string l2Tabulator = "\t";
			IPWCycleInterval pCIO = (IPWCycleInterval)this;

			//Build the setup definition
			res = res + Resources.IDS_CYCLEDETECTOR_TYPE + ":" + l2Tabulator +
				  Resources.IDS_CYCLEDETECTOR_TIMED;
			res += Environment.NewLine;
			// The interval is formatted with the current culture; for example 0.5 is shown as "0.5
			// s" or "0,5 s".
			res += string.Format("{0}:{1}{2} s", Resources.IDS_INTERVAL, l2Tabulator, pCIO.Interval);


			return res;
		}
		#endregion
	}
}
