/*
 * Flags enum of reasons a DQ0 setup is invalid; values combine bitwise.
 */
using System;

namespace Perception.PowerWizard.Interfaces
{
    [Flags]
    public enum InvalidDQ0SetupReason
    {
        /// <summary>
        /// Only five distinct bits exist: 1, 4, 8, 16 and 32. Every later name aliases one of them.
        /// </summary>
        ReferencePulseNotFound = 1,
        DigitalSpeedInputNotFound = 4,
        SelectedUserFormulaNotFound = 8,
        UserFormulasNotAvailable = 16,
        NoComputationSelected = 32,
        /// <summary>
        /// Aliases share bits, so MissingTiming | NoDigitalSpeed is 1 | 4 = 5. A HasFlag test for
        /// NoActiveDigitalSpeedPulse therefore also matches ReferencePulseNotFound.
        /// </summary>
        NotElectricalMeasurementPoint = DigitalSpeedInputNotFound,
        NoActiveDigitalSpeedPulse = ReferencePulseNotFound,
        InvalidSelectedOtherFormula = SelectedUserFormulaNotFound,
        OtherFormulaNotFound = UserFormulasNotAvailable,
        NoDQOrZeroComponentChannelSelected = NoComputationSelected,
        MechanicalConnectorValidationFailed = ReferencePulseNotFound,
        NoMechanicalConnectorForSelectedPhase = DigitalSpeedInputNotFound,
        AngleValidationFailed = SelectedUserFormulaNotFound,
        NoAngleSelected = UserFormulasNotAvailable,
        NoComponentsSelected = NoComputationSelected,
        // The setup page's names of the same problems
        MissingTiming = ReferencePulseNotFound,
        NoDigitalSpeed = DigitalSpeedInputNotFound,
        NoUserSelection = SelectedUserFormulaNotFound,
        NoUserAngle = UserFormulasNotAvailable,
        NothingComputed = NoComputationSelected,
    }
}
