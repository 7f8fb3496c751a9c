/*
 * Describes the two-input LessThan formula function to the real-time formula database and builds
 * its channel object. RTLessThanFunctionInfo publishes the name, localized texts, the input kinds
 * accepted per operand slot and the result kinds. Its CreateRTFunction validates a call in a fixed
 * order, first the operand count against the minimum and the number of parameter names, then each
 * operand through InputParameterHelper.CheckParameter, stopping at the first error. A call that
 * passes everything yields an RTLessThanFunction, which hands the operands to RTFunctionBase and
 * selects the engine's Less operation. No state is held in the info class.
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
    public sealed class RTLessThanFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Equals the number of ParameterNames, so exactly two operands are accepted.
        /// </summary>
        private const int MINIMUM_PARAMETER_COUNT = 2;

        public static string Name
        {
            // Doubles as the first format argument of each error message and of the example.
            get { return "LessThan"; }
        }

        string IRTFunctionInfo.Name
        {
            // Explicit interface member forwarding to the static Name.
            get { return Name; }
        }

        public string Description
        {
            // Parameter names 0 and 1 fill the localized description's placeholders.
            get { return String.Format(Resources.IDSDescriptionLessThan, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Indexed like ParameterNames: entry i is the flag set for operand i. Both slots
                // take a scalar or sync, async or CAN samples. A fresh array is returned on every
                // access.
                return new RTFunctionInputParameterType[]
                {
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
            // The result may be a scalar or a sync or async boolean series.
            get { return RTFunctionOutputParameterType.Scalar | RTFunctionOutputParameterType.SyncBool | RTFunctionOutputParameterType.AsyncBool; }
        }

        public string[] ParameterNames
        {
            get
            {
                // The length here, two, caps the operand count in CreateRTFunction.
                return new string[]
                {
                    Resources.IDSParamNameInput1,
                    Resources.IDSParamNameInput2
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
            // Stays null on every error path; failure returns null with errorInfo set.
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
                    // With one operand, for example, the message names the function, 2 required
                    // and 1 supplied.
                    String errorString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                    String errorMessage = String.Format(errorString, Name, MINIMUM_PARAMETER_COUNT, operands.Length);

                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ERROR_FORMULA_FUNCTION_GENERAL_ERROR, errorMessage);
                }
                else if (operands.Length > ParameterNames.Length)
                {// Too many

                    // With three operands the message reports 2 allowed and 3 supplied.
                    String errorString = Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                    String errorMessage = String.Format(errorString, Name, ParameterNames.Length, operands.Length);

                    errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.ERROR_FORMULA_FUNCTION_GENERAL_ERROR, errorMessage);
                }
                else
                {// Check the parameter

                    // The minimum and maximum are both two, so each index is mandatory and the
                    // null test below never skips a slot.
                    for (int index = 0; index < operands.Length; index++)
                    {
                        // If there are more then the mandatory numbers of functions, we ignore the null entries
                        if (index + 1 <= MinimumParameterCount || (operands[index] != null))
                        {
                            // The first non-null error from CheckParameter ends the loop and is
                            // what the caller receives.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // Creation happens only when no check above set errorInfo.
            if (errorInfo == null)
            {
                // We passed the checks ------------------------------
                // Ok we got it now instantiate the class

                channelBase = new RTLessThanFunction(mf, channel, operands, this);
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
            get { return String.Format(Resources.IDSExampleLessThan, Name); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public RTLessThanFunctionInfo()
            : base()
        {
        }
    }

    /// <summary>
    /// Internal object representing a calculated channel function
    /// </summary>
    public class RTLessThanFunction : RTFunctionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channel">Parent channel</param>
        /// <param name="operands">Operands for the function</param>
        internal RTLessThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        /// <summary>
        /// Get the RT formula database operation
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Selects the Less engine operation; with the constructor, this is all the class adds
            // to RTFunctionBase.
            get { return CtrlRTFormulaDBOperation.Less; }
        }
    }
}
