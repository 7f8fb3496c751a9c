namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for the (relative) block location
    /// </summary>
    public interface IPWBlockLocation
    {
        /// <summary>
        /// Gets or sets the location of the block relative to the diagram upleft corner, in block size units.
        /// </summary>
        System.Tuple<int, int> Location { get; set; } //inDiagramUnits: X/Y in number of steps of 25 (blocksize) in the diagram
    }
}
