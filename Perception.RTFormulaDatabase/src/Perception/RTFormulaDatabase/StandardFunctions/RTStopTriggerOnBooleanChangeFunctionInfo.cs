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
    /// Info-Klasse für die Funktion "StopTriggerOnBooleanChange"
    /// </remarks>
    public sealed class RTStopTriggerOnBooleanChangeFunctionInfo : IRTFunctionInfo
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
            // This string is the identifier users write in formulas, so renaming it breaks every
            // stored formula that calls the function.
            get { return "StopTriggerOnBooleanChange"; }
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
            // Placeholder {0} in the resource text receives the first parameter name; the resource
            // must not reference more placeholders than are passed here.
            get { return String.Format(Resources.IDSDescriptionStopTriggerOnBooleanChange, ParameterNames[0]); }
        }

        /// <summary>
        /// Eingabeparametertypen
        /// </summary>
        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // A new array is built on every call, so a caller that changes the returned array
                // cannot affect later lookups. The entries line up by index with ParameterNames
                // and are read as ParameterTypes[i] during validation.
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
            // VoidAsync means the function produces no value; it is used for its side effect on
            // the recording trigger.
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
                // The length of this array is the maximum argument count, so adding a name here
                // also allows one more operand in CreateRTFunction. ParameterTypes and
                // ParameterDescriptions need a matching entry at the same index.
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
					Resources.IDSParamStopTriggerOnBooleanChangeInput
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
                // This equals ParameterNames.Length, so exactly one operand is accepted and no
                // parameter is optional.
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

            // A null operand array is reported as a call with zero arguments rather than raising
            // an exception.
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
                    // Operands up to the minimum count are always checked, even when null, so a
                    // missing required operand is reported as an error. A null optional operand is
                    // skipped. Here the minimum is 1 and the maximum is 1, so every operand is
                    // checked.
                    if (i + 1 <= MinimumParameterCount || operands[i] != null)
                    {
                        errorInfo = InputParameterHelper.CheckParameter(operands[i], ParameterTypes[i], ParameterNames[i], Name);
                        // Validation stops at the first failing operand, so only that operand's
                        // error is returned.
                        if (errorInfo != null)
                            break;
                    }
                }
            }

            // The function object is created only when every check passed. Otherwise the method
            // returns null and errorInfo explains why.
            if (errorInfo == null)
                result = new RTStopTriggerOnBooleanChangeFunction(mf, channel, operands, this);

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
                return String.Format(Resources.IDSExampleStopTriggerOnBooleanChange, Name);
            }
        }

        #endregion

    }
}
