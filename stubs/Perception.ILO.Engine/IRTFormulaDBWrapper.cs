// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the real-time formula
// database of one mainframe. Formulas are built from nodes (functions, scalars, physical inputs, aliases)
// and deployed together; the mainframe answers through _ICtrlRTFormulaDBEvents.
using System.Collections.Generic;
using Perception.Interfaces.RTFormulas;

namespace Perception.ILO.Engine
{
    public interface IRTFormulaDBWrapper
    {
        string MainFrameName { get; }
        bool Idle { get; }
        RTFSources RTFSources { get; }

        /// <summary>Connects the sink that receives the mainframe's formula events.</summary>
        void Advise(_ICtrlRTFormulaDBEvents sink);
        void Unadvise(_ICtrlRTFormulaDBEvents sink);

        CtrlRTFormulaDBResult UpdateNodes(int formulaId);
        /// <summary>Names the formula; once deployed, other formulas can use its result by that name.</summary>
        CtrlRTFormulaDBResult SetFormulaName(int formulaId, string name);
        CtrlRTFormulaDBResult RemoveFormula(int formulaId);
        CtrlRTFormulaDBResult RTFDBAddFunctionNode(int formulaId, int nodeId, CtrlRTFormulaDBOperation operation, List<int> operandNodeIds);
        CtrlRTFormulaDBResult RTFDBAddScalarNode(int formulaId, int nodeId, double value);
        CtrlRTFormulaDBResult RTFDBAddPhysicalInputNode(int formulaId, int nodeId, int recorderIndex, int channelIndex, int bitIndex);
        CtrlRTFormulaDBResult RTFDBAddAliasNode(int formulaId, int nodeId, int aliasedNodeId);
        CtrlRTFormulaDBResult RTFDBGetFunctionNodeParameters(int nodeId, out List<RTFDBFunctionParameter> parameters);
        CtrlRTFormulaDBResult DeployNodes();
        CtrlRTFormulaDBResult ClearAll();
        CtrlRTFormulaDBResult ResendDeploymentStatuses();

        CtrlRTFormulaDBResult SetText(int lineNr, string text);
        CtrlRTFormulaDBResult ClearText(int lineNr);
        CtrlRTFormulaDBResult GetAllText(out List<int> lineNrs, out List<string> texts);
        void ResetAllScalarInFieldbus();

        void GetEtherCATReservedProperties(out bool outputStartIndexEnabled, out bool inputStartIndexEnabled, out bool canFrameStartIndexEnabled,
                                           out int outputStartIndex, out int inputStartIndex, out int canFrameStartIndex);
        void GetCANReservedProperties(out bool inputMessageIdStartEnabled, out bool outputMessageIdStartEnabled, out bool canOutAdapterMessageIdStartEnabled,
                                      out int inputMessageIdStart, out int outputMessageIdStart, out int canOutAdapterMessageIdStart,
                                      out int inputStartBit, out int outputStartBit, out int canOutAdapterStartBit);
    }
}
