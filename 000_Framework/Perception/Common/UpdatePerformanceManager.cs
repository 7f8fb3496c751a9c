namespace Perception.Common
{
    /// <summary>
    /// Lets the program defer costly screen and problem-list updates while a long action runs; the end
    /// of the deferral is announced so the deferred work can be done once.
    /// </summary>
    public static class UpdatePerformanceManager
    {
        public enum Action
        {
            None = 0,
            LoadWorkbook,
            Acquisition,
        }

        public delegate void EndDeferUpdatesDelegate(Action action);

        public static event EndDeferUpdatesDelegate EndDeferUpdates;

        public static Action CurrentAction { get; private set; }
    }
}
