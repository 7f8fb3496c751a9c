namespace Perception.Common
{
    /// <summary>
    /// Tells the windows that a long action starts or ends, so they defer their updates meanwhile.
    /// </summary>
    public static class UpdatePerformanceManager
    {
        // One bit each: listeners test an action with (action & X) == X.
        [System.Flags]
        public enum Action
        {
            None = 0,
            NotUpdating = None,
            BatchTdmImport = 1,
            OpenRecording = 2,
            Revert = 4,
            Start = 8,
            ControlUpdate = 16,
            LayoutAndFormulaDatabaseUpdates = 32,
            PowerWizardLoad = 64,
            PowerWizardBindDiagram = 128,
            AttachHarmonic = 256,
            BatchMultipleProposalsForRulers = 512,
            TimeSessionUI = 1024,
            MainframeConnection = 2048,
        }

        public delegate void DeferUpdatesHandler(Action action);

        public static event DeferUpdatesHandler BeginDeferUpdates;
        public static event DeferUpdatesHandler EndDeferUpdates;

        /// <summary>The action running now, None between actions.</summary>
        public static Action CurrentAction { get; private set; }

        public static void FireBeginDeferUpdatesEvent(Action action)
        {
            CurrentAction = action;
            BeginDeferUpdates?.Invoke(action);
        }

        public static void FireEndDeferUpdatesEvent(Action action)
        {
            CurrentAction = Action.None;
            EndDeferUpdates?.Invoke(action);
        }
    }
}
