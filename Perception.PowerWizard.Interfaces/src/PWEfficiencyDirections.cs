/*
 * Efficiency direction choices: input to output, output to input, both, or mode.
 */
namespace Perception.PowerWizard.Interfaces
{
    public enum PWEfficiencyDirections
    {
        Input_Output,
        Output_Input,
        Both,
        Mode
    }
}
