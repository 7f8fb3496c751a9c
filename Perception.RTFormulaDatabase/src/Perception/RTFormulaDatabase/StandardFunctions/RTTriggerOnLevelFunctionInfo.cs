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
	/// Info-Klasse für die Funktion "TriggerOnLevel"
	/// </remarks>
	public sealed class RTTriggerOnLevelFunctionInfo : IRTFunctionInfo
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
			// Formulas call the function by this name.
			get { return "TriggerOnLevel"; }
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
			// Three parameter names fill placeholders {0} to {2} of the description resource.
			get { return String.Format(Resources.IDSDescriptionTriggerOnLevel, ParameterNames[0], ParameterNames[1], ParameterNames[2]); }
		}

		/// <summary>
		/// Eingabeparametertypen
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// Input and level accept sync, async or CAN samples. The level may also be a
				// constant scalar. The third operand must be a scalar.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
						RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples,
						RTFunctionInputParameterType.Scalar
					};
			}
		}

		/// <summary>
		/// Ergebnistypen
		/// </summary>
		public RTFunctionOutputParameterType ResultValueType
		{
			// The result is VoidSync: the function yields no value and only drives the trigger.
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
				// Three entries allow at most three operands, matched by index with ParameterTypes
				// and ParameterDescriptions.
				return new string[]
				{
					Resources.IDSParamNameInput1,
					Resources.IDSParamNameInput2,
					Resources.IDSParamNameInput3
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
					Resources.IDSParamTriggerLevel,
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
				// All three parameters are required, so there are no optional operands.
				return 3;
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

			// A null operand array reports an expected count of 3 and an actual count of 0.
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

			// The function instance is built only when all three operands validated.
			if (errorInfo == null)
				result = new RTTriggerOnLevelFunction(mf, channel, operands, this);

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
				return String.Format(Resources.IDSExampleTriggerOnLevel, Name);
			}
		}

		#endregion

	}
}
