using System.Collections.Generic;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Defines an efficiency item that can be used in an efficiency block.
    /// Can be a input or output.
    /// </summary>
    public interface IPWEfficiencyItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the name of the efficiency item.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Registers another efficiency block with the efficiency item. If the efficiency item changes
        /// in a way which would require the efficiency block to regenerate. It must add itself as a user.
        /// </summary>
        /// <param name="efficiencyBlock">The efficiency block to become a user of this efficiency item.</param>
        void RegisterUser(IPWEfficiencyBlock efficiencyBlock);
        /// <summary>
        /// Unregisters a user no longer using this efficiency item.
        /// </summary>
        /// <param name="efficiencyBlock">The block to be removed from the list of registered users.</param>
        void UnRegisterUser(IPWEfficiencyBlock efficiencyBlock);
        /// <summary>
        /// The registered users of this efficiency item.
        /// </summary>
        IReadOnlyList<IPWEfficiencyBlock> RegisteredUsers { get; }

        /// <summary>
        /// Returns the active power formula input for this efficiency item.
        /// </summary>
        IPWFormulaInput GetActivePower(bool rtfdb);

        /// <summary>
        /// Returns the formula database for realtime (true) or post processing (false).
        /// </summary>
        IPWFormulaDatabase Database(bool rtfdb);

        /// <summary>
        /// Whether the efficiency item is valid or not.
        /// </summary>
        bool Valid { get; }
    }
}
