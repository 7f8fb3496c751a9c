// Stand-in for the engine's COM type library (Perception.ILO.Engine): part numbers of input modules named by their kind.
namespace Perception.ILO.Engine
{
    public static class CtrlInputModuleType
    {
        public const CtrlRecorderPartNumberType DigitalCounterBoard = (CtrlRecorderPartNumberType)230;
    }
}
