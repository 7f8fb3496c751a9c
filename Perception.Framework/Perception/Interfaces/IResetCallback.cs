namespace Perception.Interfaces
{
    /// <summary>Told before and after the program resets its workbench.</summary>
    public interface IResetCallback
    {
        void PreReset();
        void PostReset();
    }
}
