/*
 * Defines the one-argument "RadiansToDegrees" math function. Every member except the static Name
 * is an explicit interface implementation, so it can be reached only through IRTFunctionInfo.
 * Operand validation goes to InputParameterHelper.CheckFixedArguments. If that returns no error,
 * an RTRadiansToDegrees channel is created; otherwise the method returns null.
 */
using Perception.ILO.Engine;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.FormulaDatabase.Support;

namespace Perception.RTFormulaDatabase.StandardFunctions
{
    #region RTRadiansToDegreesFunctionInfo

    public sealed class RTRadiansToDegreesFunctionInfo : IRTFunctionInfo
    {
        public static string Name
        {
            get { return "RadiansToDegrees"; }
        }

        string IRTFunctionInfo.Name
        {
            get { return Name; }
        }

        string IRTFunctionInfo.Description
        {
            // The cast is needed because ParameterNames is implemented explicitly and so cannot be
            // reached through the class type.
            get { return string.Format(Properties.Resources.IDSDescriptionRadiansToDegrees, ((IRTFunctionInfo)this).ParameterNames[0]); }
        }

        /// <summary>
        /// A single position that accepts a scalar or sync, async or CAN samples.
        /// </summary>
        RTFunctionInputParameterType[] IRTFunctionInfo.ParameterTypes
        {
            get
            {
                return new[]
                {
                RTFunctionInputParameterType.Scalar |
                RTFunctionInputParameterType.SyncSamples |
                RTFunctionInputParameterType.AsyncSamples |
                RTFunctionInputParameterType.CANSamples,
                };
            }
        }

        /// <summary>
        /// The result may be sync samples, async samples or a scalar.
        /// </summary>
        RTFunctionOutputParameterType IRTFunctionInfo.ResultValueType
        {
            get
            {
                return RTFunctionOutputParameterType.SyncSamples |
                       RTFunctionOutputParameterType.AsyncSamples |
                       RTFunctionOutputParameterType.Scalar;
            }
        }

        string[] IRTFunctionInfo.ParameterNames
        {
            get
            {
                return new[] { Perception.RTFormulaDatabase.Properties.Resources.IDSParamNameInput1 };
            }
        }

        string[] IRTFunctionInfo.ParameterDescriptions
        {
            get
            {
                return new[]
                {
                    Perception.RTFormulaDatabase.Properties.Resources.IDSParamInput,
                };
            }
        }

        /// <summary>
        /// One operand is required and one parameter name is listed, so the function takes exactly
        /// one argument.
        /// </summary>
        int IRTFunctionInfo.MinimumParameterCount
        {
            get { return 1; }
        }

        RTFDBChannelBase IRTFunctionInfo.CreateRTFunction(IRTFormulaDBWrapper mf,
                                                          RTFormulaChannel channel,
                                                          int lineNr,
                                                          string name,
                                                          RTParseStackItem[] operands,
                                                          out ErrorInfo errorInfo)
        {
            RTFDBChannelBase res = null;

            // The helper receives this info object, the function name and the operands. Its error
            // is passed straight out, and any non-null error stops the channel from being created.
            errorInfo = InputParameterHelper.CheckFixedArguments(this, Name, operands);

            if (errorInfo == null)
            {
                res = new RTRadiansToDegrees(mf, channel, operands, this);
            }
            return res;
        }

        string IRTFunctionInfo.Category
        {
            get { return Perception.RTFormulaDatabase.Properties.Resources.IDSCategoryMath; }
        }

        string IRTFunctionInfo.Example
        {
            // The example template receives only the function name.
            get { return string.Format(Perception.RTFormulaDatabase.Properties.Resources.IDSExampleRadiansToDegrees, Name); }
        }
    }
}
#endregion
