// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): kind of values a deployed node gives.

namespace Perception.ILO.Engine
{
    public enum CtrlRTFormulaDBResultType
    {
        eCtrlRTFormulaDBResultType_Undefined = 0,
        SyncSamples = 1,
        SyncAmBoolean = 2,
        Table = 3,
        FixedElementTable = 4,
        /// <summary>One value per cycle: its mean.</summary>
        RTFDB_RST_CYCLE_MEAN = 2,
        RTFDB_RST_MEAN = 11,
        RTFDB_RST_RMS = 12,
        Text = 13,
    }
}
