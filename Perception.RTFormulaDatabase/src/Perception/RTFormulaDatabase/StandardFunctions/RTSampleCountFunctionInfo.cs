/*
 * Describes the SampleCount formula function to the formula database and acts as its factory. The
 * descriptive properties supply name, category, example and parameter metadata from resource
 * strings. CreateRTFunction checks the operands against that metadata: first that the array is not
 * null, then the lower and upper count bounds, then the type of each operand by position. Only
 * when every check passes does it build an RTSampleCountFunction. Otherwise it returns null and
 * reports the first problem through errorInfo.
 */
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function info class for SampleCount function (SampleCount([value]))
    /// </SUMMARY>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "No company standard defined yet")]
    public sealed class RTSampleCountFunctionInfo : IRTFunctionInfo
    {
        #region Additional interfaces

        /// <SUMMARY>
        /// Function name
        /// </SUMMARY>
        public static string Name { get { return "SampleCount"; } }

        #endregion

        #region IRTFunctionInfo Members

        /// <summary>
        /// Explicit interface implementation that returns the static Name, so code holding the
        /// class and code holding the interface both see "SampleCount".
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <SUMMARY>
        /// Function description
        /// </SUMMARY>
        public string Description { get { return string.Format(Properties.Resources.IDSDescriptionSampleCount, ParameterNames[0]); } }

        /// <SUMMARY>
        /// Get parameter description types
        /// </SUMMARY>
        public RTFunctionInputParameterType[] ParameterTypes { get { return new RTFunctionInputParameterType[] { RTFunctionInputParameterType.SyncSamples }; } }

        /// <SUMMARY>
        /// Get function result value type
        /// </SUMMARY>
        public RTFunctionOutputParameterType ResultValueType { get { return RTFunctionOutputParameterType.SyncSamples; } }

        /// <SUMMARY>
        /// Get input parameter descriptions
        /// </SUMMARY>
        public string[] ParameterDescriptions { get { return new string[] { Properties.Resources.IDSParamInput }; } }

        /// <summary>
        /// One mandatory operand. ParameterNames also has one entry, so exactly one operand passes
        /// both count checks.
        /// </summary>
        public int MinimumParameterCount { get { return 1; } }

        /// <summary>
        /// Returns the new function channel when every check passes; otherwise returns null and
        /// sets errorInfo to the first problem found.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retval = null;
            errorInfo = null;

            // A null operand array is reported as one operand expected and zero given.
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
                // Reached when more operands arrive than ParameterNames lists; two operands, for
                // example, produce a message with 1 allowed and 2 given.
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string content = string.Format(template, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else
            {
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // Positions inside the minimum count are checked even when null, so
                    // CheckParameter can report a missing mandatory operand. Null positions beyond
                    // the minimum are treated as optional and skipped. Here the single position is
                    // always mandatory.
                    if (idx + 1 <= MinimumParameterCount || operands[idx] != null)
                    {
                        // ParameterTypes and ParameterNames are matched to operands by index, so
                        // both arrays must keep the same order and cover every position that
                        // ParameterNames allows.
                        errorInfo = InputParameterHelper.CheckParameter(operands[idx], ParameterTypes[idx], ParameterNames[idx], Name);
                        if (errorInfo != null)
                        {
                            break; // one parameter is wrong - no need to check further
                        }
                    }
                }
            }

            // errorInfo is still null only if the count checks and every type check passed.
            if (errorInfo == null)
            {
                retval = new RTSampleCountFunction(mf, channel, operands, this);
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
            get { return string.Format(Properties.Resources.IDSExampleSampleCount, Name); }
        }

        /// <summary>
        /// Return the names of parameters which the fuction has
        /// </summary>
        public string[] ParameterNames
        {
            // Its length is the upper bound on the operand count in CreateRTFunction. A new array
            // is built on each read.
            get { return new string[] { Properties.Resources.IDSParamNameInput1 }; }
        }
        #endregion
    }
}
