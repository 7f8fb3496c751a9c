namespace Perception.Components
{
    /// <summary>A component told of the acquisition state (each argument non-zero while that state holds).</summary>
    public interface IComponentAcquisitionState
    {
        void SetAcquisitionState(int Running, int OneShot, int Stopping, int Paused, int Idle);
    }
}
