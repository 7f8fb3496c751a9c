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
	/// Info-Klasse für die Funktion "SyncBooleanToSync"
	/// </remarks>
	public sealed class RTTSyncBooleanToSyncFunctionInfo : IRTFunctionInfo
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
			// The formula name is SyncBooleanToSync, while the class names start with RTT; the
			// string here is the one that matters in formulas.
			get { return "SyncBooleanToSync"; }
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
			get
			{
				// The description is filled with the display strings of the SyncAmBoolean and
				// SyncSamples result types, not with parameter names.
				return String.Format(Resources.IDSDescriptionSyncBooleanToSync,
					RTFDBHelper.GetResultTypeString(CtrlRTFormulaDBResultType.SyncAmBoolean),
					RTFDBHelper.GetResultTypeString(CtrlRTFormulaDBResultType.SyncSamples));
			}
		}

		/// <summary>
		/// Eingabeparametertypen
		/// </summary>
		public RTFunctionInputParameterType[] ParameterTypes
		{
			get
			{
				// Only a synchronous boolean is accepted as input.
				return new RTFunctionInputParameterType[]
					{
						RTFunctionInputParameterType.SyncBool
					};
			}
		}

		/// <summary>
		/// Ergebnistypen
		/// </summary>
		public RTFunctionOutputParameterType ResultValueType
		{
			// A synchronous boolean goes in and synchronous samples come out.
			get { return RTFunctionOutputParameterType.SyncSamples; }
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
				// A single name caps the call at one operand.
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
					Resources.IDSParamSyncBooleanToSyncInput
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
				// The one operand is mandatory.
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

			if (operands == null)
			{
				string s = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
				// The expected count here is the literal 1, not MinimumParameterCount, so both
				// must be changed together.
				string s2 = String.Format(s, Name, 1, 0);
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

			// The result is null when validation failed.
			if (errorInfo == null)
				result = new RTTSyncBooleanToSyncFunction(mf, channel, operands, this);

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
				// Placeholder {1} of the example text receives the display name of the SyncSamples
				// result type.
				return String.Format(Resources.IDSExampleSyncBooleanToSync, Name,
					RTFDBHelper.GetResultTypeString(CtrlRTFormulaDBResultType.SyncSamples));
			}
		}

		#endregion

	}
}
