using System;

using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.CycleDetector
{
	/// <summary>
	/// Info class for Perception.PowerWizard.Data.CycleDetector.CycleInterval
	/// </summary>
	internal class CycleIntervalInfo : IPWCycleIntervalInfo
	{
		/// <summary>
		/// Parent
		/// </summary>
		private IPWCycleProviderManager _Parent;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parent">Cycle provider manager that create this object</param>
		public CycleIntervalInfo(IPWCycleProviderManager parent)
		{
			// Kept only to hand to the providers this info creates.
			_Parent = parent;
		}

		#region Implementation of IPWCycleProviderInfo
		/// <summary>
		/// Gets user readable name
		/// </summary>
		public string Name
		{
			get
			{
				return Resources.IDS_CYCLEDETECTOR_INTERVAL_NAME;
			}
		}

		/// <summary>
		/// Gets user readable description
		/// </summary>
		public string Description
		{
			get
			{
				// This is a fixed literal, not a resource string, so unlike Name it is not
				// localized.
				return "Description of cycle interval";
			}
		}

		/// <summary>
		/// Creates cycle interval provider
		/// </summary>
		/// <returns>Newly created instance</returns>
		public IPWCycleProvider CreateProvider()
		{
			// Each call makes a separate detector with the default 0.5 s interval, linked to this
			// info.
			return new CycleInterval(_Parent, this);
		}

		/// <summary>
		/// Gets type of cylce provider object
		/// </summary>
		Type IPWCycleProviderInfo.ProviderType
		{
			get
			{
				return typeof(CycleInterval);
			}
		}
		#endregion
	}
}
