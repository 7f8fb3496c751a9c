/*
 * Holds the fixed stream and storage names passed to NSS storage lookups; for example, the
 * settings provider opens the Settings storage under the system storage, then Settings.xml or
 * Settings.xmlx inside it.
 */
namespace Perception.PNRF
{
    /// <summary>
    /// Standard names for items in a PNRF file
    /// </summary>
    internal class PNRFNames
    {
        static public string System = "System";
        static public string Administration = "Administration";
          static public string ContinuousDataInfo = "ContinuousDataInfo";
              static public string SweepInfo = "SweepInfo";
                /// <summary>
                /// The stored name contains a space, unlike the field name, so lookups must go
                /// through this field rather than the identifier text.
                /// </summary>
                static public string ContinuousData = "Continuous Data";
                static public string Sweeps = "Sweeps";
                static public string Timemarks = "Timemarks";
                static public string VNorms = "VNorms";
              static public string TriggerInfo = "TriggerInfo";
              static public string Linearization = "Linearization";
            static public string RecordingInfo = "RecordingInfo.xml";
           static public string MainframeInfo = "MainframeInfo.xml";
           static public string ChannelInfo = "ChannelInfo.xml";
          static public string SettingsBlob = "Settings.blob";
        static public string Settings = "Settings";
          /// <summary>
          /// Settings.xml is tried first; the provider falls back to the compressed Settings.xmlx
          /// only when this stream is absent.
          /// </summary>
          static public string EngineSettings = "Settings.xml";
          static public string CompressedEngineSettings = "Settings.xmlx";
          static public string Setpoints = "Setpoints";
    }
}
