namespace Perception.Common
{
    /// <summary>
    /// Tells the windows that a long action starts or ends, so they defer their updates meanwhile.
    /// </summary>
    public static class UpdatePerformanceManager
    {
        public enum Action
        {
            None = 0,
            NotUpdating = None,
            BatchTdmImport = 1,
            OpenRecording = 2,
            Revert = 3,
            Start = 4,
            ControlUpdate = 5,
            LayoutAndFormulaDatabaseUpdates = 6,
            PowerWizardLoad = 7,
            PowerWizardBindDiagram = 8,
            AttachHarmonic = 9,
            BatchMultipleProposalsForRulers = 10,
            TimeSessionUI = 11,
            MainframeConnection = 12,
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
