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
        Default = Both,
        // The live panel's names (031)
        Spectral = SPECTRAL,
        LiveSpectralDisplay = SPECTRAL,
        Meter = METER,
        CanvasOnly = NONE,
        Phasor = 8,
    }
}
