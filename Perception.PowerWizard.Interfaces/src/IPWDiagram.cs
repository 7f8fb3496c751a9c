/*
 * Declares the block diagram of a power setup: blocks and efficiency blocks, their measurement
 * points in sorted order, the slicer of acquired data, and the formulas generated from them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// The block diagram of a power setup: blocks, efficiency blocks and the formulas generated from them.
    /// </summary>
    public interface IPWDiagram : System.ComponentModel.INotifyPropertyChanged
    {
        IPWSetup PowerWizardSetup { get; }
        ObservableCollection<IPWBlock> Blocks { get; }
        ObservableCollection<IPWEfficiencyBlock> EfficiencyBlocks { get; }
        IReadOnlyList<IPWMeasurementPoint> SortedMeasurementPoints { get; }
        IPWDataSlicer DataSlicer { get; }
        Dictionary<string, IReadOnlyList<IPWFormulaOperation>> Formulas { get; }
        /// <summary>
        /// Maps a string key to an observable string-to-string dictionary; unlike the other
        /// collections here, it can be replaced as a whole.
        /// </summary>
        Dictionary<string, ObservableDictionary<string, string>> UserDefinedFormulaNames { get; set; }

        IPWBlock CreateBlock();
        IPWEfficiencyBlock CreateEfficiencyBlock();
        void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, Dictionary<string, IPWChannelFormulaInput> channelConfig);
        void BeginDefer(bool rtfdb, bool postprocessing);
        void EndDefer(bool rtfdb, bool postprocessing);
        void ApplyOptionalFormulas(List<PWOptionalFormulas> optionalFormulas);
    }
}
