namespace Perception.PowerWizard.Interfaces
{
    public enum PWLiveLayoutSetupType
    {
        NONE,
        SCOPE,
        SPECTRAL,
        /// <summary>
        /// METER is 4 rather than the next sequential value 3, so stored values must be kept as
        /// they are.
        /// </summary>
        METER = 4,
        Both = SCOPE | METER,
        // The setup editor's names: its live panes in the order they sit (the scope display,
        // the spectral display, the meters); Default is no layout applied yet, CanvasOnly no pane.
        Default = NONE,
        CanvasOnly = NONE,
        Spectral = SCOPE,
        Phasor = SPECTRAL,
        LiveSpectralDisplay = SPECTRAL,
        Meter = METER,
    }
}
