/*
 * A plain property bag with no logic: each reported value is stored as set, unchecked, and callers
 * decide how status, location, loads and result type are read.
 */
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
    /// <summary>What the mainframe reported for one deployed node.</summary>
    internal class NodeStatus
    {
        public CtrlRTFormulaDBResult Status { get; set; }
        public double LatencyPenalty { get; set; }
        public int DeploymentLocation { get; set; }
        public double CPULoad { get; set; }
        public double SyncStorageLoad { get; set; }
        public CtrlRTFormulaDBResultType ResultType { get; set; }
    }
}
