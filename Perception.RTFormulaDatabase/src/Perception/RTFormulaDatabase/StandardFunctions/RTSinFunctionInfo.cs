/*
 * Describes the Sine formula function and builds its real-time channel. The metadata properties
 * give one input, which may be a scalar, synchronous, asynchronous or CAN samples. The result type
 * flags list synchronous, asynchronous or scalar output. CreateRTFunction checks operand count and
 * operand type against that metadata in order. It returns an RTSinFunction only when nothing
 * failed; otherwise it returns null with the error in errorInfo.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function info class for Sine function (Sine([value]))
    /// </SUMMARY>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "No company standard defined yet")]
    public sealed class RTSinFunctionInfo : IRTFunctionInfo
    {
        #region Additional interfaces

        /// <SUMMARY>
        /// Function name
        /// </SUMMARY>
        public static string Name { get { return "Sine"; } }

        #endregion

        #region IRTFunctionInfo Members

        /// <summary>
        /// Explicit interface member that returns the static "Sine" name, so both views of the
        /// class report the same text.
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <SUMMARY>
        /// Function description
        /// </SUMMARY>
        public string Description { get { return string.Format(Properties.Resources.IDSDescriptionSin, ParameterNames[0]); } }

        /// <SUMMARY>
        /// Get parameter description types
        /// </SUMMARY>
        public RTFunctionInputParameterType[] ParameterTypes { get { return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.Scalar | RTFunctionInputParameterType.SyncSamples | RTFunctionInputParameterType.AsyncSamples | RTFunctionInputParameterType.CANSamples }; } }

        /// <SUMMARY>
        /// Get function result value type
        /// </SUMMARY>
        public RTFunctionOutputParameterType ResultValueType { get { return RTFunctionOutputParameterType.SyncSamples | RTFunctionOutputParameterType.AsyncSamples | RTFunctionOutputParameterType.Scalar; } }

        /// <SUMMARY>
        /// Get input parameter descriptions
        /// </SUMMARY>
        public string[] ParameterDescriptions { get { return new string[] { Properties.Resources.IDSParamInput }; } }

        /// <summary>
        /// The minimum equals the single entry in ParameterNames, so Sine takes exactly one
        /// operand.
        /// </summary>
        public int MinimumParameterCount { get { return 1; } }

        /// <summary>
        /// On any error the result is null and errorInfo carries the first failure. On success
        /// errorInfo is null and a new RTSinFunction is returned.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retval = null;
            errorInfo = null;

            // A null operand array gets its own branch so the later Length reads are not reached;
            // it is reported as 1 expected, 0 given.
            if (operands == null)
            {
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string content = string.Format(template, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else if (operands.Length < MinimumParameterCount)
            {
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string content = string.Format(template, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // Upper bound: with one parameter name, a call with three operands reports 1
                // allowed and 3 given.
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string content = string.Format(template, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else
            {
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // A position is checked when it lies inside the minimum count or holds an
                    // operand. Index 0 is always inside, so the one operand is always checked,
                    // null or not.
                    if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                    {
                        // The single ParameterTypes entry is a flag combination, so an operand of
                        // any of the four listed kinds can pass this check.
                        errorInfo = InputParameterHelper.CheckParameter(operands[idx], ParameterTypes[idx], ParameterNames[idx], Name);
                        if (errorInfo != null)
                        {
                            // Stopping here keeps errorInfo pointing at the first bad operand
                            // instead of a later one.
                            break; // one parameter is wrong - no need to check further
                        }
                    }
                }
            }

            // The channel is built only after every check has left errorInfo null.
            if (errorInfo == null)
            {
                retval = new RTSinFunction(mf, channel, operands, this);
            }

            return retval;
        }

        /// <summary>
        /// Return the category of the function
        /// </summary>
        public string Category
        {
            get { return Properties.Resources.IDSCategoryMath; }
        }

        /// <summary>
        /// Return an example of the function
        /// </summary>
        public string Example
        {
            // The example text is a resource template filled with the function name.
            get { return string.Format(Properties.Resources.IDSExampleSin, Name); }
        }

        /// <summary>
        /// Return the names of parameters which the fuction has
        /// </summary>
        public string[] ParameterNames
        {
            // Built fresh on each read. Its length sets the maximum operand count, and its entries
            // name operands in error messages.
            get { return new string[] { Properties.Resources.IDSParamNameInput1 }; }
        }
        #endregion
    }
}
