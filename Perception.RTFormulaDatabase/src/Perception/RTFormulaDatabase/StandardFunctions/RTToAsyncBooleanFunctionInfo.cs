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
	/// Info-Klasse für die Funktion "ToAsyncBoolean"
	/// </remarks>
	public sealed class RTToAsyncBooleanFunctionInfo : IRTFunctionInfo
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
			get { return "ToAsyncBoolean"; }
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
			// The resource text gets one argument, the first parameter name, for placeholder {0}.
			get { return String.Format(Resources.IDSDescriptionToAsyncBoolean, ParameterNames[0]); }
		}

		/// <summary>
		/// Eingabeparametertypen
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// The flags are combined with OR, so either a Cycles input or a SyncBool input is
				// accepted at this position.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.Cycles | RTFunctionInputParameterType.SyncBool
					};
			}
		}

		/// <summary>
		/// Ergebnistypen
		/// </summary>
		public RTFunctionOutputParameterType ResultValueType
		{
			// The result is an asynchronous boolean, whatever kind of input was accepted.
			get { return RTFunctionOutputParameterType.AsyncBool; }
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
				// The array length sets the maximum operand count checked in CreateRTFunction. It
				// must stay in step with ParameterTypes and ParameterDescriptions.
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
					Resources.IDSParamToAsyncBooleanInput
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
				// Because this matches the single parameter name, the one operand is required.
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

			// A null operand array produces the same message as too few arguments, with 0 as the
			// actual count.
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
						// The first failure ends the loop, so later operands are not validated.
						if (errorInfo != null)
							break;
					}
				}
			}

			// On any error the result stays null, so callers must check errorInfo or the null
			// result.
			if (errorInfo == null)
				result = new RTToAsyncBooleanFunction(mf, channel, operands, this);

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
				return String.Format(Resources.IDSExampleToAsyncBoolean, Name);
			}
		}

		#endregion

	}
}
