/*
 * Represents a call to a registered real-time function. At construction it looks up the name in
 * RTFunctionInfos and creates the concrete function object from the argument items. After that it
 * delegates id assignment, deployment, containment and parameter checks to that object. Its
 * ErrorInfos combine the errors from creation with the errors of each argument, and they are
 * rebuilt whenever an argument reports a change. When no function object could be created, the
 * item cannot deploy, adds no nodes and still reports success from AddNodesToMainframe.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using System;
    using System.Diagnostics;

    using global::Perception.ILO.Engine;
    using global::Perception.Win32;
    using global::Perception.FormulaDatabase.Support;
    using global::Perception.RTFormulaDatabase.Functions;
    using global::Perception.Core.FormulaParser;
    using global::Perception.Interfaces.RTFormulas;

    using RTFDB = Properties.Resources;

    #endregion // References

    internal class RTParseStackItemFunction : RTParseStackItem
    {
        public RTParseStackItemFunction(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem FunctionName) 
            : this(mf, sources, channel, FunctionName, null) { }

        public RTParseStackItemFunction(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel, IParseStackItem FunctionName, IParseStackItem Arguments) 
            : base(mf, sources, channel, null)
        {
            // NodeName and CreateFunction both read the name, so FunctionName must be an
            // RTParseStackItemFunctionName; the Arguments item may be null for a call without
            // arguments.
            m_FunctionName = FunctionName as RTParseStackItemFunctionName;
            m_Arguments = Arguments as RTParseStackItemArguments;
            if (null != m_Arguments)
            {
                // Source changes arrive through the argument list, which relays them from each
                // argument. Error changes are subscribed on each non-null argument directly, and
                // the null slots from empty arguments are skipped.
                m_Arguments.SourceChanged += new SourceChangedDelegate(FunctionSourceChanged);
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                    if (null != item)
                        item.ErrorInfos.ErrorInfosChanged += new ErrorInfos.ErrorInfosChangedEvent(ArgumentsErrorStatusChanged);
            }

            // CreateFunction reads m_Arguments, so it has to run after the fields are set. Its
            // errors are stored so that each later rebuild can include them again.
            m_CreateFunctionErrorInfos = CreateFunction();
            // The first rebuild puts the creation errors and the argument errors on this item
            // before any change event has fired.
            ArgumentsErrorStatusChanged();
        }

        /// <summary>
        /// The node name is the function token's text, not a name held by this item.
        /// </summary>
        internal override string NodeName { get { return m_FunctionName.FunctionName;  } }

        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            // This item's own id is checked first, then the arguments in order.
            RTParseStackItem retVal = base.ParseItemFromNode(nodeId);
            if (null == retVal)
            {
                retVal = m_Arguments;
                if (null != retVal)
                    retVal = retVal.ParseItemFromNode(nodeId);
            }
            return retVal;
        }

        public override void AssignID(int id)
        {
            // The function object is given the same id as this item; CreateFunction does the same
            // with the NodeId current at creation.
            base.AssignID(id);
            if (null != m_Function)
                m_Function.AssignID(id);
        }

        public override bool CanDeployToMainframe()
        {
            // This is false when creation failed, for example because the name is not registered.
            if (null == m_Function)
                return false;
            else
                return m_Function.CanDeployToMainframe();
        }

        public override CtrlRTFormulaDBResult AddNodesToMainframe(bool topOfStack)
        {
            // With no function object, CRTFD_OK is returned without adding anything;
            // CanDeployToMainframe reports false in that case.
            CtrlRTFormulaDBResult retVal = CtrlRTFormulaDBResult.CRTFD_OK;
            if (null != m_Function)
                retVal = m_Function.AddNodesToMainframe(topOfStack);
            return retVal;
        }

        public override ErrorInfos CheckFunctionParameterDeployment()
        {
            // With no function object, an empty ErrorInfos is returned.
            ErrorInfos errInfos = new ErrorInfos();
            if (null != m_Function)
                errInfos = m_Function.CheckFunctionParameterDeployment();
            return errInfos;
        }

        public override bool ContainsNode(int nodeId)
        {
            // The function object's id and its subtree are checked; it shares this item's id after
            // AssignID.
            return null != m_Function && (m_Function.NodeId == nodeId || m_Function.ContainsNode(nodeId));
        }

        #region Public

        /// <summary>
        /// The rebuild clears the errors and copies the creation errors, then the errors of each
        /// non-null argument, all without events, and then fires one change notification at the
        /// end.
        /// </summary>
        private void ArgumentsErrorStatusChanged()
        {
            ErrorInfos.ClearErrors();
            ErrorInfos.SetErrorsNoEvent(m_CreateFunctionErrorInfos, true);
            if (null != m_Arguments)
            {
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                {
                    if (null != item)
                        ErrorInfos.SetErrorsNoEvent(item.ErrorInfos, true);
                }
            }
            ErrorInfos.FireErrorInfosChanged();
        }

        private void FunctionSourceChanged()
        {
            FireSourceChanged();
        }

        public override void Dispose()
        {
            // The fields are set to null after disposal, so a second Dispose call skips both
            // blocks.
            if (null != m_Arguments)
            {
                m_Arguments.SourceChanged -= new SourceChangedDelegate(FunctionSourceChanged);
                foreach (RTParseStackItem item in m_Arguments.Arguments)
                {
                    if (null != item)
                        item.ErrorInfos.ErrorInfosChanged -= new ErrorInfos.ErrorInfosChangedEvent(ArgumentsErrorStatusChanged);
                }
                m_Arguments.Dispose();
                m_Arguments = null;
            }
            if (null != m_Function)
            {
                m_Function.Dispose();
                m_Function = null;
            }
        }

        #endregion // Public

        #region Private

        /// <summary>
        /// The trace line starts with "RTFDB:" and the calling method and function, followed by the
        /// exception message and the stack trace, each on its own line.
        /// </summary>
        private void LogException(string Function, Exception ex)
        {
            Trace.WriteLine(String.Format("{2}: {0} of function {1}{3}{4}{3}{5}",
                Function, m_FunctionName, "RTFDB",
                Environment.NewLine, ex.Message, ex.StackTrace));
        }

        /// <summary>
        /// This returns null when there is no argument list, when the index is out of range, or
        /// when the slot belongs to an empty argument.
        /// </summary>
        internal override RTParseStackItem GetArgument(int nIndex)
        { 
            RTParseStackItemArguments args = m_Arguments;
            if (null == args)
                return null;
            if (nIndex < 0 || nIndex >= args.Arguments.Count)
                return null;
            return args.Arguments[nIndex];
        }

        private ErrorInfos CreateFunction()
        {
            ErrorInfos retVal = new ErrorInfos();
            int returnedArgCount = 0;
            int minArgCount = 0;
            try
            {
                // A function object is created only when none exists yet; from the constructor it
                // is always null.
                if (null == m_Function)
                {
                    RTParseStackItem[] methodArguments = null;
                    if (null != m_Arguments)
                    {
                        // The count includes the null slots, so "f(,,x)" counts 3 arguments.
                        // Without an argument list, the array stays null and the count is 0.
                        methodArguments = m_Arguments.Arguments.ToArray();
                        returnedArgCount = methodArguments.Length;
                    }
                    IRTFunctionInfo regFunction = RTFunctionInfos.Instance[m_FunctionName.FunctionName];
                    // An unregistered name gives a critical InvalidFunction error and leaves
                    // m_Function null.
                    if (null == regFunction)
                    {
                        string tmp = RTFDB.IDS_ERR_FUNCTION_DOESNT_EXIST;
                        string msgString = string.Format(tmp, m_FunctionName.FunctionName);
                        retVal.SetError(ErrorStatus.CriticalError, ErrorType.InvalidFunction, msgString);
                    }
                    else
                    {
                        ErrorInfo errorInfo = null;
                        m_Function = regFunction.CreateRTFunction(MainFrame, FormulaChannel, LineNumber, Name, methodArguments, out errorInfo);
                        minArgCount = regFunction.MinimumParameterCount;
                        // The id is taken from NodeId at this point; a later AssignID call updates
                        // it again.
                        if (null != m_Function)
                            m_Function.AssignID(NodeId);
                        // An error reported by the factory takes precedence, and the argument
                        // count check runs only when there is none. The function object may still
                        // be non-null in either case.
                        if (null != errorInfo)
                        {
                            retVal.SetError(errorInfo.ErrorStatus, errorInfo.ErrorType, errorInfo.ErrorMessage);
                        }
                        else
                        {
                            // For example, a minimum of 2 with "f(x)" gives 1 < 2 and a critical
                            // ArgumentCountMismatch error.
                            if (returnedArgCount < minArgCount)
                            {
                                string tmp = RTFDB.IDS_ERR_FUNCTION_ARGUMENT_COUNT;
                                string msgString = string.Format(tmp, returnedArgCount, m_FunctionName.FunctionName, minArgCount);
                                retVal.SetError(ErrorStatus.CriticalError, ErrorType.ArgumentCountMismatch, msgString);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and traced but not rethrown, so any errors already set
                // are still returned.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                LogException("CreateFunction", ex);
            }
            return retVal;
        }

        #endregion // Private

        #region Members

        RTParseStackItemFunctionName m_FunctionName;
        RTParseStackItemArguments m_Arguments;
        RTFDBChannelBase m_Function;
        /// <summary>
        /// The creation errors are kept separately so that every rebuild can restore them after
        /// ClearErrors.
        /// </summary>
        ErrorInfos m_CreateFunctionErrorInfos;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
