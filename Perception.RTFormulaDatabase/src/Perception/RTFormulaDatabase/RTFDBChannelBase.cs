/*
 * Base class for one input node of an RT Formula Database function, which a subclass deploys to
 * the mainframe through the wrapper. Formula details come from the optional formula channel, with
 * fallback values when that channel is absent. Before deployment, CheckFunctionParameterDeployment
 * asks the mainframe for the node's parameters. If a scalar parameter was adjusted, it builds
 * warning messages that pair each parameter with its name and its operand from the subclass's
 * GetFunctionOperands. Node searches walk those operands recursively.
 */
using System.Drawing;
using System.Collections.Generic;
using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.Win32;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Functions;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.RTFormulaDatabase.Properties;
using System;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// RTFDBChannelBase contains the basic functionality of an input to an RT Formula Database function
    /// Typically this class will be inherited to create a more specific type of input, like a channel or constant
    /// </summary>
    public abstract class RTFDBChannelBase : IDisposable
    {
        /// <summary>
        /// Stays -1 when the constructor receives no sources; otherwise it holds the ID that
        /// sources generated.
        /// </summary>
        private int m_ID = -1;

        /// <summary>
        /// Caches the scalar-parameter check; null means the check has not run yet.
        /// </summary>
        private bool? m_bHasFunctionScalars = null;

        internal event SourceChangedDelegate SourceChanged;

        internal RTFDBChannelBase(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel formulaChannel, IRTFunctionInfo functionInfo)
        {
            MainFrame = mf;
            FormulaChannel = formulaChannel;
            FunctionInfo = functionInfo;
            AssignID(sources != null ? sources.GenerateID() : -1);
        }

        internal IRTFormulaDBWrapper MainFrame { get; private set; }

        internal RTFormulaChannel FormulaChannel { get; private set; }

        internal IRTFunctionInfo FunctionInfo { get; private set; }

        internal int FormulaID
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.FormulaID;

                return -1;
            }
        }

        internal int LineNumber
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.LineNumber;

                return -1;
            }
        }

        internal string Name
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.Name;

                return string.Empty;
            }
        }

        internal string Expression
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.Expression;

                return string.Empty;
            }
        }

        internal virtual int NodeId
        {
            get
            {
                return m_ID;
            }
        }

        internal virtual string NodeName
        {
            get
            {
                return m_ID.ToString();
            }
        }

        internal virtual int RecorderIndex
        {
            get
            {
                return -1;
            }
        }

        internal virtual string Units
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.Units;

                return String.Empty;
            }
        }

        internal bool GetPublishToEtherCAT()
        {
            return FormulaChannel != null ? FormulaChannel.PublishToEtherCAT : false;
        }

        internal bool StorageEnabled
        {
            get
            {
                return FormulaChannel != null ? FormulaChannel.StorageEnabled : false;
            }
        }

        internal virtual Color PrimaryColor
        {
            get
            {
                if (FormulaChannel != null)
                    return FormulaChannel.PrimaryColor;

                return Color.Empty;
            }
        }

        /// <summary>
        /// Virtual so that subclasses can react to a new ID; NodeId and NodeName read this value
        /// unless they are overridden.
        /// </summary>
        public virtual void AssignID(int id)
        {
            m_ID = id;
        }

        public void FireSourceChanged()
        {
            if (SourceChanged != null)
                SourceChanged();
        }

        public virtual void Dispose()
        {

        }

        /// <summary>
        /// FunctionInfo is set only in the constructor, so its first result is computed once and
        /// reused.
        /// </summary>
        private bool HasFunctionScalars()
        {
            if (false == m_bHasFunctionScalars.HasValue)
                m_bHasFunctionScalars = HasFunctionScalarsInternal();

            return m_bHasFunctionScalars.Value;
        }

        private bool HasFunctionScalarsInternal()
        {
            IRTFunctionInfo functionInfo = this.FunctionInfo;
            if (functionInfo == null)
                return false;

            RTFunctionInputParameterType[] paramTypes = functionInfo.ParameterTypes;
            if (paramTypes == null || paramTypes.Length == 0)
                return false;

            foreach (RTFunctionInputParameterType paramType in paramTypes)
            {
                // Parameter types are bit flags, so any type that includes the Scalar bit counts,
                // even when other bits are set.
                if ((paramType & RTFunctionInputParameterType.Scalar) == RTFunctionInputParameterType.Scalar)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Returns an empty ErrorInfos unless the function has a scalar parameter, the mainframe
        /// query succeeds, and at least one returned parameter has the adjustment-warning status.
        /// </summary>
        public virtual ErrorInfos CheckFunctionParameterDeployment()
        {
            ErrorInfos errorInfos = new ErrorInfos();

            // no params, nothing to adjust
            if (false == this.HasFunctionScalars())
                return errorInfos;

            int iNodeId = this.NodeId;

            List<RTFDBFunctionParameter> funcParameters;
            // Requires the node to be on the mainframe already; any result other than success is
            // treated as having nothing to report.
            CtrlRTFormulaDBResult result = MainFrame.RTFDBGetFunctionNodeParameters(iNodeId, out funcParameters);
            if (result != CtrlRTFormulaDBResult.RTFDBSUCCESS)
                return errorInfos;

            if (null == funcParameters || funcParameters.Count == 0)
                return errorInfos;

            bool bParamAdjustedFound = false;
            foreach (RTFDBFunctionParameter param in funcParameters)
            {
                if (param.Status == CtrlRTFormulaDBParamStatus.RTFDBPARAM_ADJ_WARNING)
                {
                    bParamAdjustedFound = true;
                    break;
                }
            }

            if (false == bParamAdjustedFound)
                return errorInfos;

            return AddFunctionParameterAdjustmentErrorInfo(errorInfos, funcParameters);
        }

        /// <summary>
        /// Matches entries by position: mainframe parameter i, parameter name i and operand i must
        /// describe the same argument. It gives up when there are more mainframe parameters than
        /// names, and it writes only up to the shorter of the parameter and operand lists. The
        /// ErrorInfos passed in is returned either way.
        /// </summary>
        private ErrorInfos AddFunctionParameterAdjustmentErrorInfo(ErrorInfos errorInfos, List<RTFDBFunctionParameter> functionParameters)
        {
            IRTFunctionInfo functionInfo = this.FunctionInfo;
            if (functionInfo == null)
                return errorInfos;

            string[] paramNames = functionInfo.ParameterNames;
            if (paramNames == null || paramNames.Length == 0)
                return errorInfos;

            if (functionParameters.Count > paramNames.Length)
                return errorInfos;

            List<RTParseStackItem> parseStackItems = GetFunctionOperands();
            if (null == parseStackItems)
                return errorInfos;

            int iMin = Math.Min(functionParameters.Count, parseStackItems.Count);
            for (int iIdx = 0; iIdx < iMin; iIdx++)
            {
                RTFDBFunctionParameter funcParam = functionParameters[iIdx];
                if (funcParam.Status == CtrlRTFormulaDBParamStatus.RTFDBPARAM_ADJ_WARNING)
                {
                    // Format arguments in order: lower-cased parameter name, requested-value text,
                    // function name, actual value with the operand's units, and a newline.
                    string strMsg = string.Format(Resources.IDS_ERROR_PARAM_ADJUSTED, paramNames[iIdx]?.ToLower(),
                        GetAdjustedParamText(parseStackItems[iIdx], funcParam.RequestedValue), functionInfo.Name, ConvertToNiceValue(funcParam.ActualValue) + " " + parseStackItems[iIdx].Units,
                        System.Environment.NewLine);

                    errorInfos.SetErrorNoEvent(ErrorStatus.ERROR_STATUS_WARNING, ErrorType.ERRORTYPE_PARAMADJUSTED, strMsg);
                }
            }

            return errorInfos;
        }

        /// <summary>
        /// For a variable operand with source "Gain" and 2.5 requested in V, this gives 'Gain' =
        /// '2.5 V'; for any other operand it gives '2.5'.
        /// </summary>
        private object GetAdjustedParamText(RTParseStackItem parseStackItem, double requestedValue)
        {
            string strValue = ConvertToNiceValue(requestedValue);

            if (parseStackItem is RTParseStackItemVariable)
                return string.Format("'{0}' = '{1} {2}'", ((RTParseStackItemVariable)parseStackItem).SourceEntryName, strValue, parseStackItem.Units);

            return string.Format("'{0}'", strValue);
        }

        /// <summary>
        /// Trims the fixed ten-decimal text. 2.5 becomes "2.5000000000"; the loop counts 9 trailing
        /// zeros, stops at '5' and gives "2.5". For 3.0, all ten decimals are zeros, so the
        /// separator length is added and "3" remains. The value is rounded to ten decimals first.
        /// </summary>
        private string ConvertToNiceValue(double dValue)
        {
            string strValue = dValue.ToString("F10");

            int iDecimalSeperators = 0;
            for (int iIdx = strValue.Length - 1; iIdx >= 0; iIdx--)
            {
                if (strValue[iIdx] == '0')
                {
                    iDecimalSeperators++;
                }
                else if (iDecimalSeperators == 10)
                {
                    // Adds the length of the current culture's currency decimal separator, so the
                    // separator is removed together with the zeros.
                    iDecimalSeperators = iDecimalSeperators + System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator.Length;
                    break;
                }
                else
                {
                    break;
                }
            }

            if (iDecimalSeperators > 0)
                strValue = strValue.Remove(strValue.Length - iDecimalSeperators);

            return strValue;
        }

        /// <summary>
        /// Describes this node as a recorder source, using RecorderIndex (-1 unless overridden) and
        /// NodeId as the channel, with no bit and a NaN constant; it always reports success.
        /// </summary>
        public virtual CtrlRTFormulaDBResult GetInputSourceInfo(out CtrlRTFormulaDBSourceType sourceTypeIn, out int recorderIdIn, out int channelIdIn, out int bitIdIn, out double constVal)
        {
            sourceTypeIn = CtrlRTFormulaDBSourceType.RTFDBSOURCE_RECORDER;
            recorderIdIn = this.RecorderIndex;
            int channelID = this.NodeId;
            channelIdIn = channelID;
            bitIdIn = -1;
            constVal = double.NaN;
            return CtrlRTFormulaDBResult.RTFDBSUCCESS;
        }

        /// <summary>
        /// Maps only recorder and function sources; any other value raises an assertion message and
        /// returns the invalid source type.
        /// </summary>
        protected CtrlRTFormulaDBSourceType ConvertSourceTypeTypeToSourceType(RTFSourceType sourceType)
        {
            CtrlRTFormulaDBSourceType srcType = CtrlRTFormulaDBSourceType.RTFDBSOURCE_INVALID;

            switch (sourceType)
            {
                case RTFSourceType.RECORDER:
                    srcType = CtrlRTFormulaDBSourceType.RTFDBSOURCE_RECORDER;
                    break;
                case RTFSourceType.FUNCTION:
                    srcType = CtrlRTFormulaDBSourceType.RTFDBSOURCE_FUNCTION;
                    break;

                default:
                    percLib32.PERC_ASSERT_FAILURE_MSG(string.Format("Error: Unexpected RTF source type: {0}", sourceType));
                    break;
            }

            return srcType;
        }

        public abstract bool CanDeployToMainframe();

        public abstract CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack);

        /// <summary>
        /// Searches depth-first, checking each operand's own ID and then its nested nodes.
        /// </summary>
        public virtual bool ContainsNode(int nodeId)
        {
            List<RTParseStackItem> operands = GetFunctionOperands();
            if (operands == null)
                return false;

            foreach (RTParseStackItem item in operands)
            {
                if (item.NodeId == nodeId || item.ContainsNode(nodeId))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in operand order; an operand that contains the node only as a
        /// nested item passes the search down to that operand.
        /// </summary>
        internal virtual RTParseStackItem ParseItemFromNode(int nodeId)
        {
            List<RTParseStackItem> operands = GetFunctionOperands();
            if (operands == null)
                return null;

            foreach (RTParseStackItem item in operands)
            {
                if (item.NodeId == nodeId)
                    return item;

                if (item.ContainsNode(nodeId))
                    return item.ParseItemFromNode(nodeId);
            }

            return null;
        }

        /// <summary>
        /// The base class has no arguments to index; subclasses override this to return one.
        /// </summary>
        internal virtual RTParseStackItem GetArgument(int nIndex)
        {
            return null;
        }

        protected abstract List<RTParseStackItem> GetFunctionOperands();
    }

}
