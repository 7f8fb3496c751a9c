/*
 * Declares one call building string lines from traces, cursors, host, mode and transposition.
 */
namespace Perception.Interfaces.Components
{
    public interface IDialogFormatter
    {
        string[] CreateInfo(IActiveTraceAndTimeSourceProvider traceProvider, I3DimensionsCursorsInteractor cursorsInteractor, ICursorsDialogHost host, SpectrogramSetupMode mode, bool isTransposed);
    }
}
