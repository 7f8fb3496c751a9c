/*
 * Turns real-time formula database result types and deployment result codes into display text.
 * Deployment messages keep a {0} placeholder that the caller fills with the failing node's name.
 */
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
    /// <summary>Texts of the real-time formula database's result codes and types.</summary>
    internal static class RTFDBHelper
    {
        internal static string GetResultTypeString(CtrlRTFormulaDBResultType resultType)
        {
            switch (resultType)
            {
                case CtrlRTFormulaDBResultType.SyncSamples: return "Synchronous";
                case CtrlRTFormulaDBResultType.SyncAmBoolean: return "Synchronous boolean";
                case CtrlRTFormulaDBResultType.Table: return "Table";
                case CtrlRTFormulaDBResultType.FixedElementTable: return "Fixed element table";
                // Any other result type, the undefined one included, gives an empty string rather
                // than a name.
                default: return string.Empty;
            }
        }

        /// <summary>Message of a deployment result; {0} takes the name of the failing node.</summary>
        internal static string GetFormatStringForResult(this CtrlRTFormulaDBResult status)
        {
            // Codes whose integer value lies from 44 to 53 inclusive are tested before the switch,
            // so they all share the invalid-operand text.
            if ((int)status >= 44 && (int)status <= 53)
                return "Invalid operand '{0}'";
            switch (status)
            {
                // Ok gives an empty string, so formatting it yields no message.
                case CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok: return string.Empty;
                case CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_NotDeployed: return "'{0}' is not deployed";
                // Appends the enum's name, or its number when it has no name, so different
                // failures stay distinguishable.
                default: return "Deployment of '{0}' failed (" + status + ")";
            }
        }
    }
}
