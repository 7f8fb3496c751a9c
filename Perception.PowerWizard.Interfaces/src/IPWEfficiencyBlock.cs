using Perception.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for an efficiency block where you can add inputs and outputs to calculate the total efficiency.
    /// </summary>
    public interface IPWEfficiencyBlock : IPWBlockLocation, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the diagram the efficiency block is contained within.
        /// </summary>
        IPWDiagram Diagram { get; }

        /// <summary>
        /// Gets or sets the name of the efficiency block.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The formulas to generate for both realtime and post processing engines.
        /// </summary>
        /// <param name="rtfdb">Whether to setup the formulas for the realtime or post processing formula databases. True will be used for realtime and false for post processing.</param>
        /// <param name="userDefinedFormulas">User defined formula names and the original formula name.</param>
        void GenerateFormulas(bool rtfdb, Dictionary<string, Dictionary<string, string>> userDefinedFormulas);

        /// <summary>
        /// Gets the inputs to the efficiency block.
        /// </summary>
         ObservableCollection<IPWEfficiencyItem> Inputs { get; }

        /// <summary>
        /// Gets the outputs of the efficiency block.
        /// </summary>
        ObservableCollection<IPWEfficiencyItem> Outputs { get; }

        /// <summary>
        /// Gets the data slicer.
        /// </summary>
        IPWDataSlicer DataSlicer { get; }

        /// <summary>
        /// Defines whether to calculate measured or engine efficiency.
        /// </summary>
        PWEfficiencyDirections EfficiencyDirectionCalculation { get; set; }

        /// <summary>
        /// Gets the efficiency direction produced text such as given active power as a function of performance.
        /// This text would change depending of the efficiency type selected (measured or engine efficiency).
        /// </summary>
        string EfficiencyDirectionText { get; }

        /// <summary>
        /// Prevents the efficiency block from notifying its users when changes are occurring.
        /// </summary>
        void BeginDefer();
        /// <summary>
        /// Allows the efficiency block to notify its users when changes are occurring.
        /// </summary>
        void EndDefer();

        /// <summary>
        /// Whether the efficiency block can be validated or not.
        /// </summary>
        bool Valid { get; }

        /// <summary>
        /// The reason why the efficiency block is not valid.
        /// </summary>
        IReadOnlyCollection<string> InvalidReasons { get; }

        /// <summary>
        /// Returns an interface for the setup of the main meter.
        /// This could be electrical or a speed monitoring sensor.
        /// This setup will change with the measurement method selected.
        /// </summary>
        IPWMainMeterSetup MainMetersSetup { get; }

        /// <summary>
        /// The generated formulas.
        /// </summary>
        IReadOnlyList<IPWFormulaOperation> Formulas { get; }

        /// <summary>
        /// The user changed user defined formula names, including the formula Original name.
        /// </summary>
        ObservableDictionary<string, string> UserDefinedFormulaNames { get; set; }

        /// <summary>
        /// See which optional formulas are available based on how the hardware is setup.
        /// </summary>
        IReadOnlyList<PWOptionalFormulas> PossibleOptionalFormulas { get; }

        /// <summary>
        /// Gets which optional formulas to add to the formulas that are generated.
        /// </summary>
        RangeObservableCollection<PWOptionalFormulas> OptionalFormulas { get; }
    }
}
