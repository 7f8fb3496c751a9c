/*
 * Describes the three-input InsideBand formula function to the real-time formula database and
 * builds its channel object. RTInsideBandFunctionInfo publishes the name, localized texts, the
 * accepted input kinds for each of the three slots and the result kinds. CreateRTFunction rejects
 * a null or short operand array, then an overlong one, then checks each operand in slot order with
 * InputParameterHelper.CheckParameter, stopping at the first error. Only a fully valid array
 * produces an RTInsideBandFunction, which passes everything to RTFunctionBase and selects the
 * engine's Inside operation. Unlike the two-input comparisons, the first operand cannot be a
 * scalar and the result cannot be a scalar.
 */
using System;

using Perception.Common;
using Perception.RTFormulaDatabase.ParseStackItems;

using Perception.RTFormulaDatabase.Functions;

using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Properties;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    public sealed class RTInsideBandFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Matches the three entries of ParameterNames, so exactly three operands are accepted.
        /// </summary>
        private const int MINIMUM_PARAMETER_COUNT = 3;

        public static string Name
        {
            // Also used as the first format argument of each error message and of the example.
            get { return "InsideBand"; }
        }

        string IRTFunctionInfo.Name
        {
            // Explicit interface member forwarding to the static Name.
            get { return Name; }
        }

        public string Description
        {
            // The three parameter names fill format arguments 0, 1 and 2 of the localized
            // description.
            get { return String.Format(Resources.IDSDescriptionInsideBand, ParameterNames[0], ParameterNames[1], ParameterNames[2]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // One flag set per operand slot, read in parallel with ParameterNames. Slot 0
                // accepts only sync, async or CAN samples, with no scalar; slots 1 and 2 also
                // accept a scalar. A new array is built on each access.
                return new RTFunctionInputParameterType[]
                {
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples,
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples,
                    RTFunctionInputParameterType.Scalar |
                    RTFunctionInputParameterType.SyncSamples |
                    RTFunctionInputParameterType.AsyncSamples |
                    RTFunctionInputParameterType.CANSamples
                };
            }
        }

        public RTFunctionOutputParameterType ResultValueType
        {
            // Only boolean series, sync or async, are offered as results; a scalar result is not
            // listed here.
            get { return RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            get
            {
                // Its length, three, is the upper bound checked in CreateRTFunction.
                return new string[]
                {
                    Resources.IDSParamNameInput1,
                    Resources.IDSParamNameInput2,
                    Resources.IDSParamNameInput3
                };
            }
        }

        public string[] ParameterDescriptions
        {
            get
            {
                return new string[]
                {
                    Resources.IDSParamInput,
                    Resources.IDSParamInput,
                    Resources.IDSParamInput
                };
            }
        }

        public int MinimumParameterCount
        {
            get { return MINIMUM_PARAMETER_COUNT; }
        }

        /// <summary>
        /// Function to create a function instance that can be added to the RT template
        /// </summary>
        /// <param name="operands">Function operands</param>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, String name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            // Remains null on every error path; the caller then receives null with errorInfo set.
            RTFDBChannelBase channelBase = null;

            errorInfo = null;
            // A null operand array is reported as zero operands supplied.
            if (operands == null)
            {
                String errorString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                String errorMessage = String.Format(errorString, Name, MINIMUM_PARAMETER_COUNT, 0);

                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ERROR_FORMULA_FUNCTION_GENERAL_ERROR, errorMessage);
            }
            else
            {
                // Check the parameter counts
                if (operands.Length < MinimumParameterCount)
                {
                    // For example, two operands give a message with the name, 3 required and 2
                    // supplied.
                    String errorString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    String errorMessage = String.Format(errorString, Name, MINIMUM_PARAMETER_COUNT, operands.Length);

                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ERROR_FORMULA_FUNCTION_GENERAL_ERROR, errorMessage);
                }
                else if (operands.Length > ParameterNames.Length)
                {// Too many

                    // Four operands, for example, give a message with 3 allowed and 4 supplied.
                    String errorString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    String errorMessage = String.Format(errorString, Name, ParameterNames.Length, operands.Length);

                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ERROR_FORMULA_FUNCTION_GENERAL_ERROR, errorMessage);
                }
                else
                {// Check the parameter

                    // Because the maximum and minimum are both three, every index counts as
                    // mandatory and the null test below never skips a slot.
                    for (int index = 0; index < operands.Length; index++)
                    {
                        // If there are more then the mandatory numbers of functions, we ignore the null entries
                        if (index + 1 <= MinimumParameterCount || (operands[index] != null))
                        {
                            // A scalar in slot 0 is checked against flags without Scalar; the
                            // first non-null error stops the loop and is returned.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Reached with a null errorInfo only when the count checks and all slot checks passed.
            if (errorInfo == null)
            {
                // We passed the checks ------------------------------
                // Ok we got it now instantiate the class

                channelBase = new RTInsideBandFunction(mf, channel, operands, this);
                // End of: We passed the checks
            }

            return channelBase;
        }


        public String Category
        {
            get
            {
                // Lists the function under the boolean category.
                return Resources.IDSCategoryBoolean;
            }
        }

        public String Example
        {
            // Name is the format argument of the localized example.
            get { return String.Format(Resources.IDSExampleInsideBand, Name); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public RTInsideBandFunctionInfo()
            : base()
        {
        }
    }

    /// <summary>
    /// Internal object representing a calculated channel function
    /// </summary>
    public class RTInsideBandFunction : RTFunctionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channel">Parent channel</param>
        /// <param name="operands">Operands for the function</param>
        internal RTInsideBandFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        /// <summary>
        /// Get the RT formula database operation
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Selects the Inside engine operation; this override and the constructor are all the
            // class adds to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.Inside; }
        }
    }
}
