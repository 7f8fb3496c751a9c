using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Perception.PowerWizard.Interfaces
{
    public interface IPWSetpointMapSetup : INotifyPropertyChanged
    {
        IPWDataProvider XDataProvider { get; set; }

        IPWDataProvider YDataProvider { get; set; }

        IPWDataProvider ZDataProvider { get; set; }

        double FixedXMin { get; set; }

        double FixedXMax { get; set; }

        double FixedYMin { get; set; }

        double FixedYMax { get; set; }

        double FixedZMin { get; set; }

        double FixedZMax { get; set; }

        /// <summary>
        /// When true, the FixedXMin and FixedXMax values set the X range.
        /// </summary>
        bool UseFixedXValues { get; set; }

        bool UseFixedYValues { get; set; }

        bool UseFixedZValues { get; set; }

        bool ShowPoints { get; set; }

        /// <summary>
        /// Integer selector for how iso lines are drawn, fixed count or distance.
        /// </summary>
        int IsoLinesType { get; set; }

        int FixedIsoLines { get; set; }

        double DistanceIsoLines { get; set; }

        bool UseLineLabels { get; set; }

        int LabelLines { get; set; }

        int DecimalsInLabels { get; set; }

        int SpaceBetweenLabels { get; set; }

        /// <summary>
        /// Two-dimensional colour bar table used by the map display.
        /// </summary>
        double[,] Colorbar { get; set; }

        /// <summary>
        /// Each stop pairs an integer position with its colour.
        /// </summary>
        List<Tuple<int, Color>> GradientStops { get; set; }

        string ZUnit { get; set; }

        IPWDataProvidersSetup DataProvidersSetup { get; }

        /// <summary>
        /// This property holds the Identifier under which the IPWSetpointReceivers have
        /// registered for this setpoint map.
        /// This enables an IPWSetpointReceiver to 'talk back' to the corresponding SetpointMapWindow.
        /// This must be None, when OriginalSetpointMode is not used.
        /// </summary>
        string SetpointsIdentifier { get; set; }

        /// <summary>
        /// This property holds the Identifier under which the IPWSetpointReceivers have
        /// registered with their Difference Table for this setpoint map.
        /// </summary>
        string SetpointsDiffIdentifier { get; set; }

        /// <summary>
        /// Selects the setpoint mode that decides whether SetpointsIdentifier is used.
        /// </summary>
        SetpointMapMode SetpointsMode { get; set; }
    }
}
