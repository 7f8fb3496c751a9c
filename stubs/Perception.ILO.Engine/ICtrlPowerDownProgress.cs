// Stand-in for the engine's power-down progress callback (COM type library Perception.ILO.Engine): the engine
// tells what it is doing while a system powers down, and when it is done.
namespace Perception.ILO.Engine
{
    public interface ICtrlPowerDownProgress
    {
        void CurrentAction(string SystemText, string LocalText);
        void DoFinished();
    }
}
