// Stand-in for the engine's COM type library TimeView: IDView, one view (time, 2Dx) of a time display: its shown time span and its commands.
namespace TimeView
{
    public interface IDView
    {
        /// <summary>The start and length of the shown time span.</summary>
        void GetDisplayTime(out double start, out double length);

        void SetDisplayTime(double start, double length);

        void InvokeCommand(ActionType action, out ActionResultType result);
    }
}
