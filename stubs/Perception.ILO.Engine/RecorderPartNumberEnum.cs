// Stand-in for the engine's COM type library (Perception.ILO.Engine): part numbers of recorders named by this list.
namespace Perception.ILO.Engine
{
    public static class RecorderPartNumberEnum
    {
        public const CtrlRecorderPartNumberType g_ES210_0 = (CtrlRecorderPartNumberType)220;
    }
}
