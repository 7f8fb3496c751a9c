using System;

namespace Perception.EngineCommon
{
    /// <summary>What a recorder's type name tells of the recorder.</summary>
    public static class RecorderTypeExtensions
    {
        /// <summary>Whether the recorder type is a CAN bus input (its type name names CAN).</summary>
        public static bool IsCANBusRecorder(this string recorderType)
        {
            return !string.IsNullOrEmpty(recorderType) && recorderType.IndexOf("CAN", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
