// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the event interface
// through which a mainframe's real-time formula database reports text changes and deployment results.
namespace Perception.ILO.Engine
{
    public interface _ICtrlRTFormulaDBEvents
    {
        void TextLinesCleared();
        void TextLineCleared(int lineNr);
        void TextLineChanged(int lineNr, string text);
        void TextLinesChanged();
        void RTFDBChannelDeploymentStatusChanged(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType);
        void RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status);
        void RTFDBFunctionParametersChanged(int nodeId);
        void RTFDBStorageInfoChanged(int systemUsed, int systemLimit);
    }
}
