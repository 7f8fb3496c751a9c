/*
 * Root of the setup object graph. It gives access to the factories and managers for measurement
 * methods, hardware, comments, cycle providers and data sources, plus the diagram and cycle mode
 * setup. It also holds the canvas splitter distance, the averager settings and the
 * acquisition-cycle settings, and generates formulas. Changes are announced through
 * INotifyPropertyChanged, and the averager settings can be replaced as a whole.
 */
using System.ComponentModel;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWSetup : INotifyPropertyChanged
    {
        IPWMeasurementMethodFactory MeasurementMethodFactory { get; }
        
        IPWHardwareManager PowerWizardHardwareManager { get; }

        IPWCommentHandler PowerWizardCommentHandler { get; }

        IPWCycleProviderManager CycleDetectorManager { get; }
        
        IPWDiagram Diagram { get; }
        
        double CanvasLiveControlSplitterDistance { get; set; }

        IPWAveragerSettings AveragerSettings { get; set; }

        /// <summary>
        /// channelConfig maps names to formula inputs (none: the channels as they are);
        /// useStartStopTrigger adds the start/stop trigger formula.
        /// </summary>
        void GenerateFormulas(bool rtfdb, bool useStartStopTrigger, System.Collections.Generic.Dictionary<string, IPWChannelFormulaInput> channelConfig = null);

        /// <summary>
        /// This flag, the cycle count and the cycle provider below form one group of
        /// acquisition-cycle settings.
        /// </summary>
        bool UseAcquisitionCycleSetup { get; set; }

        int AcquisitionNrOfCycles { get; set; }

        IPWCycleProvider AcquisitionCycleProvider { get; set; }

        IPWDataSourceManager PowerWizardDataSourceManager { get; }

        IPWCycleSetup CycleModeSetup { get; }

    }
}
