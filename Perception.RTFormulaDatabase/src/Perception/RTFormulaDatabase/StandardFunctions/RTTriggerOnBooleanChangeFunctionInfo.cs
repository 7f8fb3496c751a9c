using System;

using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.Core;

using Resources = Perception.RTFormulaDatabase.Properties.Resources;
namespace Perception.RTFormulaDatabase.StandardFunctions
{
	/// <summary>
	/// Funktionsklasse für den RTFunktionsanbieter "Standard"
	/// </summary>
	/// <remarks>
	/// Info-Klasse für die Funktion "TriggerOnBooleanChange"
	/// </remarks>
	public sealed class RTTriggerOnBooleanChangeFunctionInfo : IRTFunctionInfo
	{
		#region Public Properties

		/// <summary>
		/// Funktionsname
		/// </summary>
		/// <remarks>
		/// Der Funktionsname kann in Formeln verwendet werden
		/// </remarks>
		public static string Name
		{
			// Existing formulas depend on this name staying unchanged.
			get { return "TriggerOnBooleanChange"; }
		}

		/// <summary>
		/// Funktionsname abrufen
		/// </summary>
		string IRTFunctionInfo.Name
		{
			get { return Name; }
		}

		/// <summary>
		/// Beschreibung der Funktion
		/// </summary>
		public string Description
		{
			// The description resource gets two placeholders, {0} and {1}, for the two parameter
			// names.
			get { return String.Format(Resources.IDSDescriptionTriggerOnBooleanChange, ParameterNames[0], ParameterNames[1]); }
		}

		/// <summary>
		/// Eingabeparametertypen
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// The first operand may be a synchronous or an asynchronous boolean. The second
				// must be a scalar constant.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.SyncBool | RTFunctionInputParameterType.AsyncBool,
						RTFunctionInputParameterType.Scalar
					};
			}
		}

		/// <summary>
		/// Ergebnistypen
		/// </summary>
		public RTFunctionOutputParameterType ResultValueType
		{
			// VoidSync means no value is produced and the function is evaluated on the synchronous
			// side.
			get { return RTFunctionOutputParameterType.VoidSync; }
		}

		/// <summary>
		/// Parameterbezeichnungen
		/// </summary>
		/// <remarks>
		/// Für die Parameterbezeichnungen sollten keine XmlLanguage-Technologien benutzt werden,
		/// da dieser Klassenbereich bereits zur DesignTime genutzt wird.
		/// </remarks>
		public string[] ParameterNames
		{
			get
			{
				// Two names give a maximum of two operands. Both are required, since
				// MinimumParameterCount is also 2.
				return new string[]
				{
					Resources.IDSParamNameInput1,
					Resources.IDSParamNameInput2
				};
			}
		}

		/// <summary>
		/// Parameterbeschreibungen
		/// </summary>
		/// <remarks>
		/// Für die Parameterbezeichnungen sollten keine XmlLanguage-Technologien benutzt werden,
		/// da dieser Klassenbereich bereits zur DesignTime genutzt wird.
		/// </remarks>
		public string[] ParameterDescriptions
		{
			get
			{
				return new string[]
				{
					Resources.IDSParamTriggerInput,
					Resources.IDSParamTriggerTypeInput
				};
			}
		}

		/// <summary>
		/// Liefert die minimale Anazht an Parametern
		/// </summary>
		public int MinimumParameterCount
		{
			get
			{
				// This equals ParameterNames.Length, so a call must have exactly two arguments.
				return 2;
			}
		}

		/// <summary>
		/// Funktion erzeugen
		/// </summary>
		/// <param name="mf">RTDatenbankengine</param>
		/// <param name="channel">Aufrufender RTkanal</param>
		/// <param name="lineNr">Zeilennummer</param>
		/// <param name="name">Funktionsname</param>
		/// <param name="operands">Operanden</param>
		/// <param name="errorInfo">Aufgetretener Fehler</param>
		/// <returns>Erzeugte Funktion</returns>
		public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
		{
			RTFDBChannelBase result = null;
			errorInfo = null;

			if (operands == null)
			{
				string s = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				// The expected count in this message is the literal 2, so it must be updated by
				// hand if MinimumParameterCount changes.
				string s2 = String.Format(s, Name, 2, 0);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Runtime, s2);
			}
			else if (operands.Length < MinimumParameterCount)
			{
				string s = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				string s2 = String.Format(s, Name, MinimumParameterCount, operands.Length);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Runtime, s2);
			}
			else if (operands.Length > ParameterNames.Length)
			{
				string s = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
				string s2 = String.Format(s, Name, ParameterNames.Length, operands.Length);
				errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.Runtime, s2);
			}
			else
			{
				for (int i = 0; i < operands.Length; i++)
				{
					// check parameters only if either it is one of the implicit min params or if it is not null (i.e the param exists)
					if (i + 1 <= MinimumParameterCount || operands[i] != null)
					{
						errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i],
										ParameterNames[i], Name);
						if (errorInfo != null)
							break;
					}
				}
			}

			// Both operands have passed validation when the function object is created.
			if (errorInfo == null)
				result = new RTTriggerOnBooleanChangeFunction(mf, channel, operands, this);

			return result;
		}

		/// <summary>
		/// Kategorie der Funktion für den Designer
		/// </summary>
		public string Category
		{
			get
			{
				return Resources.IDSCategoryBoolean;
			}
		}

		/// <summary>
		/// Beispiel wie Funktion verwendet wird
		/// </summary>
		public string Example
		{
			get
			{
				return String.Format(Resources.IDSExampleTriggerOnBooleanChange, Name);
			}
		}

		#endregion

	}
}
