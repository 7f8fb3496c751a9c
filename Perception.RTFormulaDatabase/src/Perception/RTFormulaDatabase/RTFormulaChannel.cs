/*
 * Parses the expression of one owning RTFormula through an RTParseStack and keeps the resulting
 * top parse item. It subscribes to that item's source-change and error-change events, and for an
 * alias it also subscribes to the primary-color event. Deployment results reported per node are
 * kept in a dictionary that also serves as its lock, and latency, sync storage load and a
 * resource-usage summary are added up from it. SetErrorInfo merges parse errors, per-node
 * deployment errors and function-parameter errors into ErrorInfos, and it raises
 * RTFormulaChannelErrorStatusChanged only when the merged set differs from the previous one.
 * SetExpression has to be run again whenever the text changes: it detaches and disposes the old
 * top item before it attaches the new one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

using Perception.ILO.Engine;
using Perception.FormulaDatabase.Support;
using Perception.RTFormulaDatabase.Parser;
using Perception.RTFormulaDatabase.ParseStackItems;
using Perception.Core.Conversion;
using System.Drawing;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Marked COM-visible, so its public members (ErrorInfos, NodeId, IsAlias, ContainsNode,
    /// RecorderIndex) can be reached from COM clients as well.
    /// </summary>
    [ComVisible(true)]
    public class RTFormulaChannel : IDisposable
    {
        
        /// <summary>
        /// Owning formula; it supplies the name, expression, ID, units and colors, and it receives
        /// the alias source color when an aliased variable's color changes.
        /// </summary>
        private RTFormula m_Formula;

        private Dictionary<string, bool> m_DependsOnMeLookupTable = new Dictionary<string, bool>();

        /// <summary>
        /// Created once in the constructor and reused by every later SetExpression call.
        /// </summary>
        private RTParseStack m_ParseStack = null;

        /// <summary>
        /// Top item of the last accepted parse. It is null when that parse was rejected, and every
        /// method that uses it checks for null first.
        /// </summary>
        private RTParseStackItem m_TopOfStack = null;

        // lock variables
        private object m_lock = new object();
        /// <summary>
        /// Node ID given at construction; NodeId falls back to it while there is no top item.
        /// </summary>
        private int m_NodeId = -1;

        /// <summary>
        /// Deployment results keyed by node ID. The dictionary is also the lock object for every
        /// access, and it is cleared by SetExpression with clearStatus and by DeployToMainframe.
        /// </summary>
        private Dictionary<int, NodeStatus> m_dicNodesDeploymentStatus = new Dictionary<int, NodeStatus>();

        /// <summary>
        /// Raised through FireSourceChanged whenever the top parse item reports a source change.
        /// </summary>
        internal event SourceChangedDelegate SourceChanged;

        public delegate void RTFormulaChannelErrorStatusChangedEvent();
        /// <summary>
        /// Raised by SetErrorInfo only when the rebuilt error set is not equal to the one it
        /// replaced.
        /// </summary>
        internal event RTFormulaChannelErrorStatusChangedEvent RTFormulaChannelErrorStatusChanged;

        public delegate void RTFormulaChannelIsCyclicEvent();

        /// <summary>
        /// Constructor for RTFormulaChannel
        /// </summary>
        /// <param name="mf"></param>
        /// <param name="sources"></param>
        /// <param name="owner"></param>
        /// <param name="nodeId"></param>
        public RTFormulaChannel(IRTFormulaDBWrapper mf, Perception.Interfaces.RTFormulas.IRTFSourcesManaged sources, RTFormula owner, int nodeId)
        {
            // The three error collections must exist before SetExpression runs, because
            // SetExpression clears them.
            MainFrame = mf;
            Sources = sources;
            m_Formula = owner;
            m_NodeId = nodeId;
            ErrorInfos = new ErrorInfos();
            ParseErrorInfos = new ErrorInfos();
            FunctionParameterErrorInfos = new ErrorInfos();
            m_ParseStack = new RTParseStack(mf, sources, this);
            // The first parse uses clearStatus true, so parse errors are copied straight into
            // ErrorInfos and no error-status event is raised.
            SetExpression(owner.Expression, true);
        }

        /// <summary>
        /// Reparses the expression and swaps the top item. When clearStatus is true, deployment
        /// statuses and ErrorInfos are reset to the parse result alone. When it is false, the
        /// stored statuses are kept and merged again through SetErrorInfo.
        /// </summary>
        internal void SetExpression(string expression, bool clearStatus)
        {
            if (clearStatus)
            {
                lock (m_dicNodesDeploymentStatus)
                {
                    m_dicNodesDeploymentStatus.Clear();
                }
            }
            
            // These are cleared first, so function-parameter errors from the old tree do not
            // outlive it.
            ParseErrorInfos.ClearErrors();
            FunctionParameterErrorInfos.ClearErrors();

            m_ParseStack.SetFormula(expression);
            // From here ParseErrorInfos refers to the collection that DoParse returned.
            ParseErrorInfos = m_ParseStack.DoParse();
            if (clearStatus)
            {
                ErrorInfos.ClearErrors();
                ErrorInfos.SetErrors(ParseErrorInfos);
            }
            

            // Read before the old item is dropped: NodeId still comes from the old top item, or
            // from m_NodeId, so the reparsed tree can take over the same ID.
            int parsedNodeId = this.NodeId;

            // Handlers are removed before Dispose, so the discarded item can no longer call back.
            // IsAlias still describes the old item at this point, so the color handler is removed
            // from the right object.
            if (m_TopOfStack != null)
            {
                m_TopOfStack.SourceChanged -= ParseStackItemSourceChanged;
                m_TopOfStack.ErrorInfos.ErrorInfosChanged -= ParseItemErrorStatusChanged;
                if (IsAlias)
                {
                    RTParseStackItemVariable aliasItem = m_TopOfStack as RTParseStackItemVariable;
                    aliasItem.PrimaryColorChanged -= ParseItem_PrimaryColorChanged;
                }

                m_TopOfStack.Dispose();
            }

            m_TopOfStack = null;

            // The new top item is adopted only when the FatalError check (with Deployment errors
            // excluded) finds nothing. Otherwise m_TopOfStack stays null, CanDeployToMainframe
            // returns false and DeployToMainframe does nothing.
            if (!ParseErrorInfos.ContainsErrorStatusExclude(ErrorStatus.FatalError, ErrorType.Deployment))
            {
                m_TopOfStack = m_ParseStack.TopOfStack;
            }

            if (m_TopOfStack != null)
            {
                m_TopOfStack.SourceChanged += ParseStackItemSourceChanged;
                m_TopOfStack.ErrorInfos.ErrorInfosChanged += ParseItemErrorStatusChanged;

                // -1 means no ID is known yet, and in that case the new item keeps the ID the
                // parser gave it.
                if (parsedNodeId >= 0)
                {
                    m_TopOfStack.AssignID(parsedNodeId);
                }

                // IsAlias now tests the newly adopted item.
                if (IsAlias)
                {
                    RTParseStackItemVariable aliasItem = m_TopOfStack as RTParseStackItemVariable;
                    aliasItem.PrimaryColorChanged += ParseItem_PrimaryColorChanged;
                }
            }

            // With clearStatus true, ErrorInfos was already set from the parse errors above, so it
            // is not rebuilt here.
            if (!clearStatus)
            {
                SetErrorInfo();
            }

            
        }

        public ErrorInfos ErrorInfos { get; private set; }

        /// <summary>
        /// Holds the DoParse result, and it is replaced by the top item's own ErrorInfos whenever
        /// that collection reports a change.
        /// </summary>
        ErrorInfos ParseErrorInfos { get; set; }
        ErrorInfos FunctionParameterErrorInfos { get; set; }

        private void ParseItemErrorStatusChanged()
        {
            if (m_TopOfStack != null)
            {
                ParseErrorInfos = m_TopOfStack.ErrorInfos;
                SetErrorInfo();
            }
        }

        private void ParseStackItemSourceChanged()
        {
            FireSourceChanged();
        }
        
        /// <summary>
        /// The color arrives as an OLE color in a uint and is cast to int for
        /// ColorTranslator.FromOle before it is stored on the owning formula.
        /// </summary>
        private void ParseItem_PrimaryColorChanged(object sender, uint primaryColor)
        {
            this.m_Formula.AliasSourcePrimaryColor = ColorTranslator.FromOle((int)primaryColor);
        }

        /// <summary>
        /// Stores or replaces one node's result and reports whether anything observable changed:
        /// that node's status, total latency, the resource-usage text or total sync load. A first
        /// report of Success with zero latency, CPU and sync load returns false, because a missing
        /// node already reads as Success. Location or result-type changes count only when they
        /// alter the resource text.
        /// </summary>
        internal bool SetNodeDeploymentStatus(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType)
        {
            bool changed = false;
            // The getters called inside this block lock the same dictionary again. Monitor locks
            // are re-entrant on one thread, so this does not deadlock.
            lock (this.m_dicNodesDeploymentStatus)
            {
                CtrlRTFormulaDBResult oldStatus = GetDeploymentStatus(nodeId);
                double oldLatency = this.LatencyPenalty;
                string oldResourceUsage = this.TotalResourceUsage;
                double oldSyncStorageLoad = this.SyncStorageLoad;

                NodeStatus newStatus = new NodeStatus
                {
                    Status = status,
                    LatencyPenalty = latencyPenalty,
                    DeploymentLocation = deploymentLocation,
                    CPULoad = cpuLoad,
                    SyncStorageLoad = syncStorageLoad,
                    ResultType = resultType
                };

                if (this.m_dicNodesDeploymentStatus.ContainsKey(nodeId))
                {
                    this.m_dicNodesDeploymentStatus[nodeId] = newStatus;
                }
                else
                {
                    this.m_dicNodesDeploymentStatus.Add(nodeId, newStatus);
                }

                CtrlRTFormulaDBResult newDepStatus = GetDeploymentStatus(nodeId);
                double newLatency = this.LatencyPenalty;
                string newResourceUsage = this.TotalResourceUsage;
                double newSyncStorageLoad = this.SyncStorageLoad;

                changed |= !(oldStatus == newDepStatus);
                changed |= !(oldLatency == newLatency);
                changed |= oldResourceUsage != newResourceUsage;
                changed |= !(oldSyncStorageLoad == newSyncStorageLoad);
            }

            // Runs after the lock is released; SetErrorInfo takes the lock itself.
            SetErrorInfo();

            return changed;
        }

        /// <summary>
        /// The reason and the status are not used; the only effect is a fresh function-parameter
        /// check.
        /// </summary>
        internal void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            FunctionParametersChanged();
        }

        /// <summary>
        /// Without a top item this does nothing, so any earlier function-parameter errors stay in
        /// place.
        /// </summary>
        internal void FunctionParametersChanged()
        {
            if (this.m_TopOfStack != null)
            {
                this.FunctionParameterErrorInfos = this.m_TopOfStack.CheckFunctionParameterDeployment();
                SetErrorInfo();
        }
        }

        internal virtual bool CanDeployToMainframe()
        {
            if (this.m_TopOfStack == null)
            {
            return false;
        }

            return this.m_TopOfStack.CanDeployToMainframe();
        }
        
        /// <summary>
        /// Clears stored statuses, then asks the wrapper to update nodes for the top item's formula
        /// ID. Nodes are added only when that step succeeds, and the first non-success result is
        /// returned. With no top item it returns Success and leaves the statuses untouched.
        /// </summary>
        internal virtual CtrlRTFormulaDBResult DeployToMainframe()
        {
            CtrlRTFormulaDBResult result = CtrlRTFormulaDBResult.eCtrlRTFormulaDB_Success;

            if (this.m_TopOfStack == null)
            {
                return result;
            }

            // The totals start from zero for this deployment, so results from an earlier
            // deployment are not added to new reports.
            lock (this.m_dicNodesDeploymentStatus)
            {
                this.m_dicNodesDeploymentStatus.Clear();
            }

            result = this.MainFrame.UpdateNodes(this.m_TopOfStack.FormulaID);
            if (result == CtrlRTFormulaDBResult.eCtrlRTFormulaDB_Success)
            {
                result = this.m_TopOfStack.AddNodesToMainframe(true);
            }

            return result;
        }

        /// <summary>
        /// Rebuilds ErrorInfos in a fixed order: parse errors, then one deployment error per
        /// failing node in dictionary order, then function-parameter errors. The result is compared
        /// with a snapshot taken beforehand.
        /// </summary>
        private void SetErrorInfo()
        {
            ReadOnlyCollection<ErrorInfo> existingErrors = ErrorInfos.GetErrors();
            ErrorInfos.ClearErrors();
            ErrorInfos.SetErrors(ParseErrorInfos);

            ErrorInfos newErrors = new ErrorInfos();
            lock (this.m_dicNodesDeploymentStatus)
            {
                foreach (KeyValuePair<int, NodeStatus> item in this.m_dicNodesDeploymentStatus)
                {
                    AddDeploymentStatus(newErrors, item);
                }
            }
            newErrors.SetErrors(FunctionParameterErrorInfos);

            ErrorInfos.SetErrors(newErrors);

            bool identical = ErrorInfos.IsEqual(existingErrors);

            if (!identical && RTFormulaChannelErrorStatusChanged != null)
            {
                RTFormulaChannelErrorStatusChanged();
            }
        }

        /// <summary>
        /// Turns one node's status into a FatalError of type Deployment. Success and non-positive
        /// codes add nothing.
        /// </summary>
        private void AddDeploymentStatus(ErrorInfos errorInfos, KeyValuePair<int, NodeStatus> item)
        {
            if (item.Value.Status == CtrlRTFormulaDBResult.eCtrlRTFormulaDB_Success)
            {
                return;
            }
            if (item.Value.Status <= 0)
            {
                return;
            }
            string statusFormatString = string.Empty;
            string nodeName;
            // For codes 44 to 53 the error names an argument of the node's parse item instead of
            // the node itself.
            if (IsInvalidOperand(item.Value.Status))
            {
                statusFormatString = GetFormatStringForStatus(item);
                RTParseStackItem node = this.m_TopOfStack?.ParseItemFromNode(item.Key);
                // The offset from 44 selects the argument, so status 46 names argument 2. If the
                // node or that argument is not found, the node ID is used as text.
                int argPos = (int)item.Value.Status - 44;

                if (node != null)
                {
                    node = node.GetArgument(argPos);
                }
                if (node != null)
                {
                    nodeName = node.NodeName;
                }
                else
                {
                    nodeName = item.Key.ToString();
                }
            }
            else
            {
                // For other codes the node's own parse-item name is used, or its ID when no parse
                // item holds it.
                nodeName = NameFromNode(item.Key);
                statusFormatString = GetFormatStringForStatus(item);
            }

            // The format string gets the node name as its {0} argument.
            string statusText = string.Format(statusFormatString, nodeName);
            errorInfos.SetError(ErrorStatus.FatalError, ErrorType.Deployment, statusText);
        }

        private static string GetFormatStringForStatus(KeyValuePair<int, NodeStatus> item)
        {
            return RTFormulas.GetFormatStringForStatus(item.Value.Status);
        }

        /// <summary>
        /// Inclusive range: 44 and 53 both return true.
        /// </summary>
        private bool IsInvalidOperand(CtrlRTFormulaDBResult status)
        {
            if ((int)status < 44)
            {
                return false;
            }

            if ((int)status > 53)
            {
                return false;
            }

            return true;
        }

        private string NameFromNode(int key)
        {
            string ret = key.ToString();
            RTParseStackItem item = this.m_TopOfStack?.ParseItemFromNode(key);
            if (item != null)
            {
                ret = item.NodeName;
            }

            return ret;
        }

        private string NameFromChannelID(int key)
        {
            return key.ToString();
        }

        /// <summary>
        /// Text last handed to the parse stack; Expression instead reads the owning formula's
        /// current text.
        /// </summary>
        internal string ParsedExpression
        {
            get
            {
                return this.m_ParseStack?.Formula;
            }
        }

        /// <summary>
        /// Sum over all recorded nodes; 0 when none are recorded.
        /// </summary>
        internal double LatencyPenalty
        {
            get
            {
                double latencyPenalty = 0;
                lock (this.m_dicNodesDeploymentStatus)
                {
                    foreach (KeyValuePair<int, NodeStatus> item in this.m_dicNodesDeploymentStatus)
                    {
                        latencyPenalty += item.Value.LatencyPenalty;
                    }
                }

                return latencyPenalty;
            }
        }

        internal double SyncStorageLoad
        {
            get
            {
                double syncLoad = 0;
                lock (this.m_dicNodesDeploymentStatus)
                {
                    foreach (KeyValuePair<int, NodeStatus> item in this.m_dicNodesDeploymentStatus)
                    {
                        syncLoad += item.Value.SyncStorageLoad;
                    }
                }

                return syncLoad;
            }
        }

        /// <summary>
        /// This and the next two lookups return a neutral value (Undefined or 0) for a node that
        /// has no recorded status.
        /// </summary>
        internal CtrlRTFormulaDBResultType GetResultType(int nodeId)
        {
            lock (m_dicNodesDeploymentStatus)
            {
                if (m_dicNodesDeploymentStatus.ContainsKey(nodeId))
                {
                    return m_dicNodesDeploymentStatus[nodeId].ResultType;
                }
            }

            return CtrlRTFormulaDBResultType.eCtrlRTFormulaDBResultType_Undefined;
        }

        internal double GetLatencyPenalty(int nodeId)
        {
            lock (m_dicNodesDeploymentStatus)
            {
                if (m_dicNodesDeploymentStatus.ContainsKey(nodeId))
                {
                    return m_dicNodesDeploymentStatus[nodeId].LatencyPenalty;
                }
            }

            return 0;
        }

        internal double GetSyncStorageLoad(int nodeId)
        {
            lock (m_dicNodesDeploymentStatus)
            {
                if (m_dicNodesDeploymentStatus.ContainsKey(nodeId))
                {
                    return m_dicNodesDeploymentStatus[nodeId].SyncStorageLoad;
                }
            }

            return 0;
        }

        /// <summary>
        /// A node with no entry reads as Success, the same as a recorded success;
        /// SetNodeDeploymentStatus depends on this when it compares before and after.
        /// </summary>
        internal CtrlRTFormulaDBResult GetDeploymentStatus(int nodeId)
        {
            lock (m_dicNodesDeploymentStatus)
            {
                if (m_dicNodesDeploymentStatus.ContainsKey(nodeId))
                {
                    return m_dicNodesDeploymentStatus[nodeId].Status;
                }
            }

            return CtrlRTFormulaDBResult.eCtrlRTFormulaDB_Success;
        }

        /// <summary>
        /// Joins a "load/location" pair for each node with non-zero CPU load, using " - " between
        /// pairs and dictionary enumeration order. It is empty when no node reports CPU load.
        /// </summary>
        internal string TotalResourceUsage
        {
            get
            {
                string resourceUsage = string.Empty;

                lock (this.m_dicNodesDeploymentStatus)
                {
                    foreach (KeyValuePair<int, NodeStatus> item in this.m_dicNodesDeploymentStatus)
                    {
                        if (item.Value.CPULoad != 0)
                        {
                            if (!string.IsNullOrEmpty(resourceUsage))
                            {
                                resourceUsage += " - ";
                            }
                            
                            resourceUsage += string.Format("{0}/{1}", FormatCPULoad(item.Value.CPULoad), FormatLocation(item.Value.DeploymentLocation));
                        }
                    }
                }

                return resourceUsage;
            }
        }

        private string FormatCPULoad(double cpuLoad)
        {
            return FloatingPoint.ConvertDoubleToStringDecAccTrimmed(cpuLoad, 2, "%") + "%";
        }

        private string FormatMemLoad(double memLoad)
        {
            return "Mem:" + FloatingPoint.ConvertDoubleToStringDecAccTrimmed(memLoad, 2, "%") + "%";
        }

        /// <summary>
        /// A negative value means the mainframe. Otherwise the low byte is an offset from 'A', so 0
        /// gives "Recorder A" and 258 (low byte 2) gives "Recorder C".
        /// </summary>
        private string FormatLocation(int location)
        {
            if (location < 0)
            {
                return "Mainframe";
            }

            int locationOffset = location & 0xFF;
            if (locationOffset >= 0)
            {
                return string.Format("Recorder {0}", (char)(locationOffset + 65));
            }

            return "Unknown location";
        }

        #region Public Properties

        /// <summary>
        /// Takes the ID from the top item when one exists, so it follows AssignID and the parser,
        /// not just the constructor value.
        /// </summary>
        public int NodeId
        {
            get
            {
                if (this.m_TopOfStack != null)
                {
                    return this.m_TopOfStack.NodeId;
                }

                return this.m_NodeId;
            }
        }

        /// <summary>
        /// True only when the top item is a variable reference; all alias color handling depends on
        /// this.
        /// </summary>
        public bool IsAlias
        {
            get
            {
                return this.m_TopOfStack is RTParseStackItemVariable;
            }
        }

        /// <summary>
        /// Searches the parse tree first and then the deployment statuses, so a node that only has
        /// a recorded status also counts.
        /// </summary>
        public bool ContainsNode(int nodeId)
        {
            if (this.m_TopOfStack != null)
            {
                bool ret = this.m_TopOfStack.ContainsNode(nodeId);
                if (ret)
                {
                    return true;
                }
            }

            lock (this.m_dicNodesDeploymentStatus)
            {
                return this.m_dicNodesDeploymentStatus.ContainsKey(nodeId);
            }
        }
        
        /// <summary>
        /// 0 when there is no top item.
        /// </summary>
        public int RecorderIndex
        {
            get
            {
                if (m_TopOfStack != null)
                {
                    return m_TopOfStack.RecorderIndex;
                }

                return 0;
            }
        }
        #endregion

        #region Internal Properties

        internal int FormulaID
        {
            get
            {
                return m_Formula.FormulaID;
            }
        }

        internal int LineNumber => m_Formula.LineNumber;

        internal string Name
        {
            get
            {
                return m_Formula.Name;
            }
        }

        internal string Expression
        {
            get
            {
                return m_Formula.Expression;
            }
        }

        internal string Units
        {
            get
            {
                return m_Formula.Units;
            }
        }

        internal bool PublishToEtherCAT
        {
            get
            {
                return m_Formula.PublishToEtherCAT;
            }
        }

        internal bool StorageEnabled
        {
            get
            {
                return m_Formula.StorageEnabled;
            }
        }

        internal Color PrimaryColor
        {
            get
            {
                return m_Formula.PrimaryColor;
            }
        }

        /// <summary>
        /// Returns the formula's own color unless it is an alias; for an alias it returns the
        /// referenced variable's color.
        /// </summary>
        internal Color AliasSourcePrimaryColor
        {
            get
            {
                if (!this.IsAlias)
                {
                    return this.PrimaryColor;
                }

                RTParseStackItemVariable variableItem = this.m_TopOfStack as RTParseStackItemVariable;

                return variableItem.PrimaryColor;
            }
        }

        private IRTFormulaDBWrapper MainFrame { get; set; }
        private Perception.Interfaces.RTFormulas.IRTFSourcesManaged Sources { get; set; }
        #endregion
        
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Detaches the handlers and disposes the top item once; later calls do nothing because
        /// disposedValue is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (m_TopOfStack != null)
                    {
                        m_TopOfStack.SourceChanged -= ParseStackItemSourceChanged;
                        m_TopOfStack.ErrorInfos.ErrorInfosChanged -= ParseItemErrorStatusChanged;
                        if (IsAlias)
                        {
                            RTParseStackItemVariable aliasItem = m_TopOfStack as RTParseStackItemVariable;
                            aliasItem.PrimaryColorChanged -= ParseItem_PrimaryColorChanged;
                        }

                        m_TopOfStack.Dispose();
                    }
                }

                disposedValue = true;
            }
        }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Explicit implementation, so callers must go through IDisposable to dispose a channel.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Checks for subscribers first, since raising an event with no subscribers would throw.
        /// </summary>
        private void FireSourceChanged()
        {
            if (SourceChanged != null)
            {
                SourceChanged();
            }
        }
    }
}
