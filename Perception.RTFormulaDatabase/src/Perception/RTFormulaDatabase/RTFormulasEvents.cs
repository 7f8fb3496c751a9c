/*
 * Delegate types for the notifications around a formula sheet: a changed range of lines, one
 * line's error status, a finished deployment with reason and result, a flag, storage use against
 * its limit.
 */
using Perception.FormulaDatabase.Support;
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
    public delegate void RTLinesChangedEvent(int StartLine, int EndLine);
    public delegate void RTErrorStatusChangedEvent(int LineNumber, ErrorInfos errorInfos);
    public delegate void RTDeploymentFinishedEvent(RTFormulas sender, CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status);
    public delegate void RTBooleanEvent(RTFormulas sender, bool value);
    public delegate void RTStorageInfoChangedEvent(RTFormulas sender, int systemUsed, int systemLimit);
}
