// Stand-in for the MATLAB runtime's MWArray dispatch driver (MWDispatchDriverClass). The real class loads the
// MATLAB Compiler Runtime DLLs when it is created; no runtime is here, so creating it loads nothing and succeeds.
// It stands in the global namespace because its caller (Perception.MATLAB.MatlabSupport) names it without a using.
public class MWDispatchDriverClass
{
}
