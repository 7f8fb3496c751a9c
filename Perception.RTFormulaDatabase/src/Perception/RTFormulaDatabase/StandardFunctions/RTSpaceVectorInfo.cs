/*
 * Describes the SpaceVectorTransformation function and acts as its factory. Its metadata lists
 * five parameters: three synchronous-sample phase inputs, then two scalars named component and
 * transformation. Only the first four are required. CreateRTFunction checks the operand count
 * against four and five, then type-checks each mandatory position and any optional position that
 * was supplied. If all checks pass it builds an RTSpaceVector; otherwise it returns null and
 * describes the first problem in errorInfo.
 */
using System;
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    /// <SUMMARY>
    /// Function info class for the space vector transformation function
    /// </SUMMARY>
    [FunctionLicense(FunctionLicenseAttribute.FunctionLicenseOption.AllPTTTechnologies)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1600:ElementsMustBeDocumented", Justification = "According to Release 6 DSI")]
    public sealed class RTSpaceVectorInfo : IRTFunctionInfo
    {
        #region Additional interfaces

        /// <SUMMARY>
        /// Function name
        /// </SUMMARY>
        public static string Name { get { return "SpaceVectorTransformation"; } }
        #endregion

        #region IRTFunctionInfo Members
        /// <summary>
        /// Explicit interface member that forwards to the static Name, "SpaceVectorTransformation".
        /// </summary>
        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        /// <SUMMARY>
        /// Function description
        /// </SUMMARY>
        public string Description { get { return Properties.Resources.IDSDescriptionSpaceVectorTransformation; } }

        /// <SUMMARY>
        /// Get parameter description types
        /// </SUMMARY>
        public RTFunctionInputParameterType[] ParameterTypes {
            get
            {
                // Positions 0 to 2 must be synchronous samples and positions 3 and 4 scalars. The
                // order must match ParameterNames and ParameterDescriptions, because all three are
                // read by the same index.
                return new RTFunctionInputParameterType[] {
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.SyncSamples,
                    RTFunctionInputParameterType.Scalar,
                    RTFunctionInputParameterType.Scalar,
                };
            }  }

        /// <SUMMARY>
        /// Get function result value type
        /// </SUMMARY>
        public RTFunctionOutputParameterType ResultValueType { get { return RTFunctionOutputParameterType.SyncSamples; } }

        /// <SUMMARY>
        /// Get input parameter descriptions
        /// </SUMMARY>
        public string[] ParameterDescriptions { get { return new string[] { Properties.Resources.IDSParamPhase1Input, Properties.Resources.IDSParamPhase2Input , Properties.Resources.IDSParamPhase3Input, Properties.Resources.IDSParamNameComponent_SpaceVector, Properties.Resources.IDSParamNameTransformation_SpaceVector }; } }

        /// <summary>
        /// Four of the five parameters are required, so the fifth, the transformation scalar, may
        /// be left out.
        /// </summary>
        public int MinimumParameterCount { get { return 4; } }

        /// <summary>
        /// Returns the RTSpaceVector channel on success; on failure it returns null and sets
        /// errorInfo to the first problem.
        /// </summary>
        public RTFDBChannelBase CreateRTFunction(IRTFormulaDBWrapper mf, RTFormulaChannel channel, int lineNr, string name, RTParseStackItem[] operands, out ErrorInfo errorInfo)
        {
            RTFDBChannelBase retval = null;
            errorInfo = null;

            // A null operand array is reported with the fixed counts 1 expected and 0 given, not
            // with MinimumParameterCount.
            if (operands == null)
            {
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string content = string.Format(template, Name, 1, 0);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else if (operands.Length < MinimumParameterCount )
            {
                // Fewer than four operands fails here; three operands, for example, report 4
                // expected and 3 given.
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT;
                string content = string.Format(template, Name, MinimumParameterCount, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else if (operands.Length > ParameterNames.Length)
            {
                // More than five operands fails here; six operands report 5 allowed and 6 given.
                string template = Properties.Resources.IDS_ERR_FUNCTION_WRONG_ARGUMENT_COUNT_TOO_MUCH;
                string content = string.Format(template, Name, ParameterNames.Length, operands.Length);
                errorInfo = new ErrorInfo(ErrorStatus.Error, ErrorType.WrongArgumentCount, content);
            }
            else
            {
                for (int idx = 0; idx < operands.Length; idx++)
                {
                    // Indexes 0 to 3 satisfy idx+1 <= 4 and are always checked, even when null.
                    // Index 4 is checked only if it holds an operand, so a call with five slots
                    // whose last one is null still passes.
                    if (idx+1 <= MinimumParameterCount || operands[idx] != null)
                    {
                        // The operand, expected type and display name at the same index go to
                        // CheckParameter together with the function name.
                        errorInfo = InputParameterHelper.CheckParameter(operands[idx], ParameterTypes[idx], ParameterNames[idx], Name);
                        if (errorInfo != null)
                        {
                            break; // one parameter is wrong - no need to check further
                        }
                    }
                }
            }

            // The channel is built only when no count or type check set errorInfo.
            if (errorInfo == null)
            {
                retval = new RTSpaceVector(mf, channel, operands, this);
            }

            return retval;
        }

        /// <summary>
        /// Return the category of the function
        /// </summary>
        public string Category
        {
            // Listed under the eDrive category instead of Math, unlike the single-input functions.
            get { return Properties.Resources.IDSCategoryeDrive; }
        }

        /// <summary>
        /// Return an example of the function
        /// </summary>
        public string Example
        {
            // Fills the example template with the function name and the fifth parameter name in
            // lower case. The null-conditional keeps a null resource string from throwing; the
            // null is then passed to string.Format.
            get { return string.Format(Properties.Resources.IDSExampleSpaceVector, Name, ParameterNames[4]?.ToLower()); }
        }

        /// <summary>
        /// Return the names of parameters which the fuction has
        /// </summary>
        public string[] ParameterNames
        {
            // Built fresh on each read. Its five entries set the maximum operand count, and by
            // index they name operands in messages.
            get { return new string[] { Properties.Resources.IDSParamNameInput1, Properties.Resources.IDSParamNameInput2, Properties.Resources.IDSParamNameInput3, Properties.Resources.IDSParamNameComponent, Properties.Resources.IDSParamNameTransformation }; }
        }
        #endregion
    }
}
