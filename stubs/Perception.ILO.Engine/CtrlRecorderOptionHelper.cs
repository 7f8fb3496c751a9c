// Stand-in for the engine's COM type library (Perception.ILO.Engine): reads the options of a recorder.
namespace Perception.ILO.Engine
{
    public static class CtrlRecorderOptionHelper
    {
        /// <summary>Whether the recorder has the option.</summary>
        public static bool IsOptionEnabled(CtrlRecorder recorder, CtrlRecorderOption option)
        {
            return recorder != null && recorder.Options.Contains(option);
        }
    }
}
