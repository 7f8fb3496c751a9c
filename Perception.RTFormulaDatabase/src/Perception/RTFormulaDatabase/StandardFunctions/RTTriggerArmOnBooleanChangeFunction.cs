using System;

using Perception.Core;
using Perception.Win32;
using Core = Perception.Core;

using Perception.Common;

using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;


using Resources = Perception.RTFormulaDatabase.Properties.Resources;
namespace Perception.RTFormulaDatabase.StandardFunctions
{
	/// <summary>
	/// Funktionsklasse für den RTFunktionsanbieter "Standard"
	/// </summary>
	/// <remarks>
	/// Funktionsklasse für die Funktion "TriggerArmOnBooleanChange"
	/// </remarks>
	public class RTTriggerArmOnBooleanChangeFunction : RTFunctionBase
	{
		#region Constructors/Disposal

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		/// <param name="mf">RTDatenbankengine</param>
		/// <param name="channel">Aufrufender RTkanal</param>
		/// <param name="operands">Operanden</param>
		internal RTTriggerArmOnBooleanChangeFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
		: base(mf, channel, operands, functionInfo)
		{
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Diese Eigenschaft muß in jeder abgeleiteten Klasse implementiert und gibt dann die jeweilige Operation zurück.
		/// </summary>
        protected override CtrlRTFormulaDBOperation Operation => CtrlRTFormulaDBOperation.RTFDCTriggerArmOnBooleanChange;

        #endregion

    }
}
