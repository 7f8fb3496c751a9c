// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the real-time formula
// database of a mainframe. It keeps the text lines and the nodes it is given; a deployment takes the nodes
// of every formula, checks that each operand names a node, reports a status per node and the end of the
// deployment to the advised sink (with the kind of values each node gives), and keeps the deployed nodes so they can be read back.
// Each deployed formula's name stands in the source table for the formula's top node; the names of formulas no
// longer deployed leave it.
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Interfaces.RTFormulas;

namespace Perception.ILO.Engine
{
    public class RTFormulaDBWrapper : IRTFormulaDBWrapper
    {
        /// <summary>First status code for an operand that names no node (one code per operand position).</summary>
        private const int InvalidOperandStatus = 44;

        private readonly object _lock = new object();
        private readonly Dictionary<int, List<RTFDBNode>> _nodes = new Dictionary<int, List<RTFDBNode>>();
        private readonly Dictionary<int, List<RTFDBNode>> _deployed = new Dictionary<int, List<RTFDBNode>>();
        private readonly SortedDictionary<int, string> _text = new SortedDictionary<int, string>();
        private readonly List<_ICtrlRTFormulaDBEvents> _sinks = new List<_ICtrlRTFormulaDBEvents>();
        private readonly Dictionary<int, string> _formulaNames = new Dictionary<int, string>();
        private readonly HashSet<string> _deployedNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <param name="recorders">The recorders of the mainframe, whose channels the formulas can name.</param>
        public RTFormulaDBWrapper(string mainFrameName, CtrlRecorders recorders = null)
        {
            MainFrameName = mainFrameName;
            RTFSources = new RTFSources(recorders);
        }

        public string MainFrameName { get; private set; }
        public bool Idle { get { return true; } }
        public RTFSources RTFSources { get; private set; }

        /// <summary>The nodes of the last deployment, by formula id.</summary>
        public IDictionary<int, List<RTFDBNode>> DeployedNodes
        {
            get { lock (_lock) return _deployed.ToDictionary(kv => kv.Key, kv => new List<RTFDBNode>(kv.Value)); }
        }

        public void Advise(_ICtrlRTFormulaDBEvents sink)
        {
            lock (_lock)
                if (!_sinks.Contains(sink))
                    _sinks.Add(sink);
        }

        public void Unadvise(_ICtrlRTFormulaDBEvents sink)
        {
            lock (_lock)
                _sinks.Remove(sink);
        }

        private _ICtrlRTFormulaDBEvents[] Sinks
        {
            get { lock (_lock) return _sinks.ToArray(); }
        }

        public CtrlRTFormulaDBResult UpdateNodes(int formulaId)
        {
            lock (_lock)
                _nodes[formulaId] = new List<RTFDBNode>();
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        /// <summary>The name under which the formula's result is known once it is deployed.</summary>
        public CtrlRTFormulaDBResult SetFormulaName(int formulaId, string name)
        {
            lock (_lock)
                _formulaNames[formulaId] = name;
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult RemoveFormula(int formulaId)
        {
            lock (_lock)
                _nodes.Remove(formulaId);
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        private CtrlRTFormulaDBResult Add(RTFDBNode node)
        {
            lock (_lock)
            {
                List<RTFDBNode> nodes;
                if (!_nodes.TryGetValue(node.FormulaId, out nodes))
                    return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_UnknownFormula;
                nodes.RemoveAll(n => n.NodeId == node.NodeId);
                nodes.Add(node);
            }
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult RTFDBAddFunctionNode(int formulaId, int nodeId, CtrlRTFormulaDBOperation operation, List<int> operandNodeIds)
        {
            return Add(new RTFDBNode { FormulaId = formulaId, NodeId = nodeId, Kind = RTFDBNodeKind.Function, Operation = operation, Operands = new List<int>(operandNodeIds ?? new List<int>()) });
        }

        public CtrlRTFormulaDBResult RTFDBAddScalarNode(int formulaId, int nodeId, double value)
        {
            return Add(new RTFDBNode { FormulaId = formulaId, NodeId = nodeId, Kind = RTFDBNodeKind.Scalar, Value = value });
        }

        public CtrlRTFormulaDBResult RTFDBAddPhysicalInputNode(int formulaId, int nodeId, int recorderIndex, int channelIndex, int bitIndex)
        {
            return Add(new RTFDBNode { FormulaId = formulaId, NodeId = nodeId, Kind = RTFDBNodeKind.PhysicalInput, RecorderIndex = recorderIndex, ChannelIndex = channelIndex, BitIndex = bitIndex });
        }

        public CtrlRTFormulaDBResult RTFDBAddAliasNode(int formulaId, int nodeId, int aliasedNodeId)
        {
            return Add(new RTFDBNode { FormulaId = formulaId, NodeId = nodeId, Kind = RTFDBNodeKind.Alias, AliasedNodeId = aliasedNodeId });
        }

        public CtrlRTFormulaDBResult RTFDBGetFunctionNodeParameters(int nodeId, out List<RTFDBFunctionParameter> parameters)
        {
            // The stand-in adjusts no parameter: each scalar operand is used as requested.
            parameters = new List<RTFDBFunctionParameter>();
            lock (_lock)
            {
                var all = _deployed.Values.SelectMany(n => n).ToList();
                RTFDBNode node = all.FirstOrDefault(n => n.NodeId == nodeId && n.Kind == RTFDBNodeKind.Function);
                if (node == null)
                    return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_UnknownNode;
                foreach (int operand in node.Operands)
                {
                    RTFDBNode op = all.FirstOrDefault(n => n.NodeId == operand);
                    double value = op != null && op.Kind == RTFDBNodeKind.Scalar ? op.Value : double.NaN;
                    parameters.Add(new RTFDBFunctionParameter { Status = CtrlRTFormulaDBParamStatus.RTFDBPARAM_OK, RequestedValue = value, ActualValue = value });
                }
            }
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult DeployNodes()
        {
            UpdateSources();
            var statuses = new List<Tuple<int, CtrlRTFormulaDBResult, CtrlRTFormulaDBResultType>>();
            CtrlRTFormulaDBResult overall = CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
            lock (_lock)
            {
                _deployed.Clear();
                var all = _nodes.Values.SelectMany(n => n).ToList();
                var known = new HashSet<int>(all.Select(n => n.NodeId));
                var byId = new Dictionary<int, RTFDBNode>();
                all.ForEach(n => byId[n.NodeId] = n);
                var types = new Dictionary<int, CtrlRTFormulaDBResultType>();
                // An alias of a node no formula defines cannot be resolved, and neither can an input read through it.
                var unresolved = new HashSet<int>(all.Where(n => n.Kind == RTFDBNodeKind.Alias && !known.Contains(n.AliasedNodeId)).Select(n => n.NodeId));
                foreach (var formula in _nodes)
                {
                    _deployed[formula.Key] = new List<RTFDBNode>(formula.Value);
                    foreach (RTFDBNode node in formula.Value)
                    {
                        CtrlRTFormulaDBResult status = CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
                        List<int> operands = node.Kind == RTFDBNodeKind.Alias ? new List<int> { node.AliasedNodeId } : node.Operands;
                        for (int i = 0; i < operands.Count; i++)
                        {
                            if (operands[i] == -1 && node.Kind == RTFDBNodeKind.Function)
                                continue; // an optional argument left out
                            if (!known.Contains(operands[i]) || unresolved.Contains(operands[i]))
                            {
                                status = (CtrlRTFormulaDBResult)(InvalidOperandStatus + i);
                                overall = CtrlRTFormulaDBResult.ERROR;
                                break;
                            }
                        }
                        statuses.Add(Tuple.Create(node.NodeId, status, ResultType(node, byId, types)));
                    }
                }
            }
            foreach (_ICtrlRTFormulaDBEvents sink in Sinks)
            {
                foreach (var status in statuses)
                    sink.RTFDBChannelDeploymentStatusChanged(status.Item1, status.Item2, 0, -1, 0, 0, status.Item3);
                sink.RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason.CtrlRTFormulaDBDeploymentReason_Formulas, overall);
            }
            return overall;
        }

        /// <summary>
        /// Names each formula to be deployed in the source table after its top node (the node no other node of it
        /// uses; of formulas of the same name, the first made), and drops the names of formulas deployed before and gone since. Formulas naming them are told so
        /// (and may hand over their nodes again) before the deployment is checked.
        /// </summary>
        private void UpdateSources()
        {
            var names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            List<string> gone;
            lock (_lock)
            {
                foreach (var formula in _nodes.OrderBy(f => f.Key))
                {
                    string name;
                    var used = new HashSet<int>(formula.Value.SelectMany(n => n.Kind == RTFDBNodeKind.Alias ? new List<int> { n.AliasedNodeId } : n.Operands));
                    RTFDBNode top = formula.Value.FirstOrDefault(n => !used.Contains(n.NodeId));
                    if (top != null && _formulaNames.TryGetValue(formula.Key, out name) && !string.IsNullOrEmpty(name) && !names.ContainsKey(name))
                        names[name] = top.NodeId;
                }
                gone = _deployedNames.Where(n => !names.ContainsKey(n)).ToList();
                _deployedNames.Clear();
                _deployedNames.UnionWith(names.Keys);
            }
            foreach (string name in gone)
                RTFSources.Remove(name);
            foreach (var name in names)
                RTFSources.AddFunction(name.Key, name.Value);
        }

        /// <summary>
        /// A per-cycle calculation gives one time-stamped value per cycle, a table; so does every node computed
        /// from one. Other nodes give synchronous samples.
        /// </summary>
        private static CtrlRTFormulaDBResultType ResultType(RTFDBNode node, Dictionary<int, RTFDBNode> nodes, Dictionary<int, CtrlRTFormulaDBResultType> known)
        {
            CtrlRTFormulaDBResultType type;
            if (node == null)
                return CtrlRTFormulaDBResultType.SyncSamples;
            if (known.TryGetValue(node.NodeId, out type))
                return type;
            known[node.NodeId] = CtrlRTFormulaDBResultType.SyncSamples; // a node using itself
            if (node.Kind == RTFDBNodeKind.Function && (node.Operation >= CtrlRTFormulaDBOperation.FDB_OT_CYCLE_INTERVAL
                && node.Operation <= CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_HARMONIC_PHASE || node.Operation == CtrlRTFormulaDBOperation.CTRL_RT_FORMULADB_OP_CYCLE_CALC_TC_AVERAGE))
                type = CtrlRTFormulaDBResultType.Table;
            else
            {
                List<int> operands = node.Kind == RTFDBNodeKind.Alias ? new List<int> { node.AliasedNodeId } : node.Operands;
                RTFDBNode operand;
                type = operands.Any(id => nodes.TryGetValue(id, out operand) && ResultType(operand, nodes, known) == CtrlRTFormulaDBResultType.Table)
                    ? CtrlRTFormulaDBResultType.Table : CtrlRTFormulaDBResultType.SyncSamples;
            }
            return known[node.NodeId] = type;
        }

        /// <summary>Removes every node; the text lines stay.</summary>
        public CtrlRTFormulaDBResult ClearAll()
        {
            lock (_lock)
            {
                _nodes.Clear();
                _deployed.Clear();
            }
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult ResendDeploymentStatuses()
        {
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult SetText(int lineNr, string text)
        {
            lock (_lock)
                _text[lineNr] = text;
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult ClearText(int lineNr)
        {
            lock (_lock)
                _text.Remove(lineNr);
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public CtrlRTFormulaDBResult GetAllText(out List<int> lineNrs, out List<string> texts)
        {
            lock (_lock)
            {
                lineNrs = _text.Keys.ToList();
                texts = _text.Values.ToList();
            }
            return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
        }

        public void ResetAllScalarInFieldbus()
        {
        }

        public void GetEtherCATReservedProperties(out bool outputStartIndexEnabled, out bool inputStartIndexEnabled, out bool canFrameStartIndexEnabled,
                                                  out int outputStartIndex, out int inputStartIndex, out int canFrameStartIndex)
        {
            // No index is reserved by the stand-in mainframe.
            outputStartIndexEnabled = inputStartIndexEnabled = canFrameStartIndexEnabled = false;
            outputStartIndex = inputStartIndex = canFrameStartIndex = -1;
        }

        public void GetCANReservedProperties(out bool inputMessageIdStartEnabled, out bool outputMessageIdStartEnabled, out bool canOutAdapterMessageIdStartEnabled,
                                             out int inputMessageIdStart, out int outputMessageIdStart, out int canOutAdapterMessageIdStart,
                                             out int inputStartBit, out int outputStartBit, out int canOutAdapterStartBit)
        {
            inputMessageIdStartEnabled = outputMessageIdStartEnabled = canOutAdapterMessageIdStartEnabled = false;
            inputMessageIdStart = outputMessageIdStart = canOutAdapterMessageIdStart = -1;
            inputStartBit = outputStartBit = canOutAdapterStartBit = -1;
        }

        /// <summary>Highest EtherCAT object id a formula can publish to in a configuration mode.</summary>
        public static int GetMaxEtherCATOneBasedObjectID(CtrlFieldBusConfigurationMode mode)
        {
            return mode == CtrlFieldBusConfigurationMode.CtrlFieldBusConfigurationMode_InputModule ? 64 : 32;
        }

        /// <summary>Message ids available for published formulas.</summary>
        public static int GetMaxCANMessageID(CtrlCANBusMode mode)
        {
            return mode == CtrlCANBusMode.CtrlCANBusMode_CAN ? 0x7FF : 0x7FF;
        }

        /// <summary>Start bits of the 32-bit values packed into one message (8 bytes CAN, 64 bytes CAN FD).</summary>
        public static List<int> GetCANMessageStartBitItems(CtrlCANBusMode mode)
        {
            int bits = mode == CtrlCANBusMode.CtrlCANBusMode_CAN ? 64 : 512;
            var items = new List<int>();
            for (int bit = 0; bit < bits; bit += 32)
                items.Add(bit);
            return items;
        }
    }
}
