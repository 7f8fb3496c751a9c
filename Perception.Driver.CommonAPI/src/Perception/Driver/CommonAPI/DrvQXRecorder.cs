using Perception.Driver.Base;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// A recorder of a QuantumX mainframe.
    /// </summary>
    public abstract class DrvQXRecorder : DrvRecorder
    {
        protected DrvQXRecorder(DrvQXMainframe mf, int recorderIndex) : base(mf, recorderIndex)
        {
        }
    }
}
