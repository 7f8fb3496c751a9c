/*
 * Describes the two-input GreaterThan formula function to the real-time formula database and
 * builds its channel object. RTGreaterThanFunctionInfo publishes the function's name, localized
 * texts, per-slot input type flags and result flags. Its CreateRTFunction checks the operand array
 * against these in a fixed order: null or too few operands, then too many, then each operand in
 * slot order through InputParameterHelper.CheckParameter. Only when every check passes does it
 * construct RTGreaterThanFunction, which passes the operands to RTFunctionBase and selects the
 * engine's Greater operation. The info class holds no state, so its properties rebuild their
 * values on each access.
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
    public sealed class RTGreaterThanFunctionInfo : IRTFunctionInfo
    {
        /// <summary>
        /// Equals the length of ParameterNames, so a call must supply exactly two operands: fewer
        /// fail the minimum check and more fail the maximum check.
        /// </summary>
        private const int MINIMUM_PARAMETER_COUNT = 2;

        public static string Name
        {
            // This identifier is also the first format argument of every error message and of the
            // example text built below.
            get { return "GreaterThan"; }
        }

        string IRTFunctionInfo.Name
        {
            // Explicit interface member that forwards to the static Name, so the same text is
            // reachable with or without an instance.
            get { return Name; }
        }

        public string Description
        {
            // The two parameter names fill format arguments 0 and 1 of the localized description.
            get { return String.Format(Resources.IDSDescriptionGreaterThan, ParameterNames[0], ParameterNames[1]); }
        }

        public RTFunctionInputParameterType[] ParameterTypes
        {
            get
            {
                // Entry i holds the input kinds accepted for operand i and is read in parallel
                // with ParameterNames in CreateRTFunction. Both operands accept a scalar or sync,
                // async or CAN samples. A new array is built on each access.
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
                // The length of this array, two, is the upper bound on the operand count in
                // CreateRTFunction.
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
            // Stays null on every error path, so a failing call returns null together with a
            // non-null errorInfo.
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
                    // With one operand, for example, the message is formatted with the name, 2
                    // required and 1 supplied.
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

                    // Because the maximum equals the minimum here, every index is mandatory and
                    // the null test below never skips a slot; a null operand is still handed to
                    // CheckParameter.
                    for (int index = 0; index < operands.Length; index++)
                    {
                        // If there are more then the mandatory numbers of functions, we ignore the null entries
                        if (index + 1 <= MinimumParameterCount || (operands[index] != null))
                        {
                            // Checks the operand against its slot's flag set; the first non-null
                            // result ends the loop, so later operands are not checked.
                            errorInfo = InputParameterHelper.CheckParameter(operands[index], ParameterTypes[index], ParameterNames[index], Name);

                            if (errorInfo != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            // errorInfo is still null only if no branch above reported a problem.
            if (errorInfo == null)
            {
                // We passed the checks ------------------------------
                // Ok we got it now instantiate the class

                channelBase = new RTGreaterThanFunction(mf, channel, operands, this);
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
            get { return String.Format(Resources.IDSExampleGreaterThan, Name); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public RTGreaterThanFunctionInfo()
            : base()
        {
        }
    }

    /// <summary>
    /// Internal object representing a calculated channel function
    /// </summary>
    public class RTGreaterThanFunction : RTFunctionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channel">Parent channel</param>
        /// <param name="operands">Operands for the function</param>
        internal RTGreaterThanFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, RTParseStackItem[] operands, IRTFunctionInfo functionInfo)
            : base(mf, channel, operands, functionInfo)
        {

        }

        /// <summary>
        /// Get the RT formula database operation
        /// </summary>
        protected override CtrlRTFormulaDBOperation Operation
        {
            // Apart from the constructor, this is the only member the class adds; it selects the
            // Greater engine operation, while the operands and info object go to RTFunctionBase
            // unchanged.
            get { return CtrlRTFormulaDBOperation.Greater; }
        }
    }
}
