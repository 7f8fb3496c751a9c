/*
 * Signature of the handler told the acquisition state whenever it changes.
 */
namespace Perception.RTFormulaDatabase
{
    public delegate void AcquisitionStateChangedDelegate(AcquisitionState newState);
}
