/*
 * Holds the choices of a DQ0 transformation: whether its reference angle comes from a mechanical
 * connector or from another formula, which voltage, current, zero and mean outputs it computes,
 * and whether the whole setup is invalid and why.
 */
using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Settings of the DQ0 transformation of an electrical measurement method.
    /// </summary>
    public interface IDQ0Settings
    {
        bool IsMechanicalReferenceAngle { get; set; }

        IMechanicalConnectorProperties SelectedMechanicalConnectorProperties { get; set; }

        IReadOnlyList<IMechanicalConnectorProperties> ValidMechanicalConnectors { get; }

        IReadOnlyList<IPWFormulaOperation> AllOtherAngleFormulas { get; }

        IPWFormulaOperation SelectedOtherFormula { get; set; }

        bool AlignAxis { get; set; }

        bool ComputeDQVoltages { get; set; }

        bool ComputeDQCurrents { get; set; }

        bool ComputeZeroVoltages { get; set; }

        bool ComputeZeroCurrents { get; set; }

        bool ComputeMean { get; set; }

        bool IsInvalidSetup { get; }

        InvalidDQ0SetupReason InvalidSetupReason { get; }
    }
}
