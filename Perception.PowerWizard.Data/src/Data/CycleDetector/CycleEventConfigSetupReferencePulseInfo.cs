using Perception.PowerWizard.Data.Properties;
using Perception.PowerWizard.Interfaces;

using System;

namespace Perception.PowerWizard.Data.CycleDetector
{
	/// <summary>
	/// Provider info for CycleEvent configure/setup reference pulse provider
	/// </summary>
	internal class CycleEventConfigSetupReferencePulseInfo : IPWCycleEventConfigSetupReferencePulseInfo
	{
		/// <summary>
		/// Parent
		/// </summary>
		private IPWCycleProviderManager _parent;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parent">Cycle provider manager that create this object</param>
		public CycleEventConfigSetupReferencePulseInfo(IPWCycleProviderManager parent)
		{
			// The stored manager is passed on to every provider this info creates, so each
			// provider shares the manager that created this info.
			_parent = parent;
		}

		#region Implementation of IPWCycleProviderInfo
		/// <summary>
		/// Gets user readable name
		/// </summary>
		string IPWCycleProviderInfo.Name
		{
			get
			{
				return Resources.IDS_CYCLEEVENT_REFERENCEPULSE_NAME;
			}
		}

		/// <summary>
		/// Gets user readable description
		/// </summary>
		string IPWCycleProviderInfo.Description
		{
			get
			{
				return Resources.IDS_CYCLEEVENT_REFERENCEPULSE_DESCRIPTION;
			}
		}

		/// <summary>
		/// Creates cycle interval provider
		/// </summary>
		/// <returns>Newly created instance</returns>
		IPWCycleProvider IPWCycleProviderInfo.CreateProvider()
		{
			// Each call returns a new provider that refers back to this info object as its
			// descriptor.
			return new CycleEventConfigSetupReferencePulse(_parent, this);
		}
		/// <summary>
		/// Gets type of cylce provider object
		/// </summary>
		Type IPWCycleProviderInfo.ProviderType
		{
			get
			{
				// Must match the class built by CreateProvider so that type lookups and created
				// instances agree.
				return typeof(CycleEventConfigSetupReferencePulse);
			}
		}
		#endregion
	}
}
