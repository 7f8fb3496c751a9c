using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface defining a Formula Operation.
    /// </summary>
    public interface IPWFormulaOperation
    {
        /// <summary>
        /// Gets or sets the name of the formula.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets the original formula name. May never change.
        /// </summary>
        string OriginalName { get; }
        /// <summary>
        /// Gets or sets the formula userdefined name.
        /// </summary>
        string UserDefinedName { get; set; }
        /// <summary>
        /// Gets or sets the units of the formula.
        /// </summary>
        string Units { get; set; }
        /// <summary>
        /// Gets or sets the color of the formula.
        /// </summary>
        Color Color { get; set; }
        /// <summary>
        /// Gets or sets the scaling factor to multiply the formula by.
        /// </summary>
        double ScalingFactor { get; set; }
        /// <summary>
        /// Gets or sets whether to store or not the formula when acquiring or processing data.
        /// </summary>
        bool StorageEnabled { get; set; }
        /// <summary>
        /// Gets or sets the group name of the formula so formulas can be grouped together.
        /// </summary>
        string GroupName { get; set; }
        /// <summary>
        /// The inputs to the formula.
        /// </summary>
        IPWFormulaInput[] Inputs { get; }
    }
}
