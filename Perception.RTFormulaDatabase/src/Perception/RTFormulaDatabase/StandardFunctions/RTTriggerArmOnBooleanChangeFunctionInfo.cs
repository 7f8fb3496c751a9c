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
	/// Info-Klasse für die Funktion "TriggerArmOnBooleanChange"
	/// </remarks>
	public sealed class RTTriggerArmOnBooleanChangeFunctionInfo : IRTFunctionInfo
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
			// Formulas refer to the function by this exact string.
			get { return "TriggerArmOnBooleanChange"; }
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
			// Only the first parameter name is supplied to the description resource.
			get { return String.Format(Resources.IDSDescriptionTriggerArmOnBooleanChange, ParameterNames[0]); }
		}

		/// <summary>
		/// Eingabeparametertypen
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// Only an asynchronous boolean is accepted, unlike TriggerOnBooleanChange, which
				// also takes a synchronous boolean.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.AsyncBool
					};
			}
		}

		/// <summary>
		/// Ergebnistypen
		/// </summary>
		public RTFunctionOutputParameterType ResultValueType
		{
			// No value is produced; the call acts only on the trigger.
			get { return RTFunctionOutputParameterType.VoidAsync; }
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
				// The entries are matched by index with ParameterTypes and ParameterDescriptions,
				// and the count is the upper operand limit.
				return new string[]
				{
					Resources.IDSParamNameInput1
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
					Resources.IDSParamTriggerArmOnBooleanChangeInput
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
				// A minimum of 1 and one parameter name means the call takes exactly one argument.
				return 1;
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

			// A null operand list is treated as a call with no arguments.
			if (operands == null)
			{
				string s = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				string s2 = String.Format(s, Name, MinimumParameterCount, 0);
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

			// The function instance is created only when no error was found.
			if (errorInfo == null)
				result = new RTTriggerArmOnBooleanChangeFunction(mf, channel, operands, this);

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
				return String.Format(Resources.IDSExampleTriggerArmOnBooleanChange, Name);
			}
		}

		#endregion

	}
}
