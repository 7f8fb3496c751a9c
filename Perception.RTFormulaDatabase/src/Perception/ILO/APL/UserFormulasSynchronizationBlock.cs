namespace Perception.ILO.APL
{
    /// <summary>The synchronization block of the users' real-time formula results.</summary>
    public class UserFormulasSynchronizationBlock : SynchronizationBlock
    {
        public UserFormulasSynchronizationBlock()
            : base("UserFormulas")
        {
        }
    }
}
