// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): one parameter of a
// deployed function node, as requested by the formula and as the mainframe uses it.
namespace Perception.ILO.Engine
{
    public class RTFDBFunctionParameter
    {
        public CtrlRTFormulaDBParamStatus Status { get; set; }
        public double RequestedValue { get; set; }
        public double ActualValue { get; set; }
    }
}
