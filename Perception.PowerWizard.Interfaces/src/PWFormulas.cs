namespace Perception.PowerWizard.Interfaces
{
    public enum PWFormulas
    {
        /// <summary>
        /// Formula kinds handled by IPWFormulaFactory; check OperationSupported first.
        /// </summary>
        PI,
        Comment,
        RegionStart,
        RegionEnd,
        Add,
        Multiply,
        Subtract,
        Divide,
        Sqrt,
        Cosine,
        RadiansToDegrees,
        Alias,
        /// <summary>
        /// Cycle formulas compute one value per detected cycle.
        /// </summary>
        CycleRMS,
        CycleMean,
        CycleFrequency,
        CycleRPM,
        CycleFundamentalPhase,
        CycleFundamentalRMS,
        CycleHarmonicsIEC61000,
        CycleMax,
        CycleMin,
        CycleTCAverage,
        Power1Phase,
        CycleEvent,
        CycleDetector,
        CycleInterval,
        HWFilter,
        SpaceVectorTransformation,
        UnaryMinus,

        /// <summary>
        /// Experts only: this formula is used for periods of true and false in boolean sync inputs
        /// it has two inputs:
        /// the first one is the boolean input that should be analyzed
        /// the second one is a ustd_min of the samples before the switching happens
        /// run also through cycle analyses first
        /// </summary>
        AsyncBool,

        /// <summary>
        /// Experts only!!! Experimental 6.24.29.10443
        /// This formula is used to generate a trigger in Acquisition routines to start and stop the recording.
        /// It measures the period during which a boolean is set to true or false.
        /// 
        /// This formula works in the same way as CycleDetector internally, but the result is used to generate
        /// a trigger signal, rather than providing output to other formulas/display.
        /// 
        /// This formula is NOT meant to be used as a normal formula for data analysis.
        /// Use AsyncBool if you want to do that.
        /// </summary>
        StartStopTriggerOnBooleanChange,

        /// <summary>
        /// Timed formulas use a time window, NumSamples ones a sample count.
        /// </summary>
        TimedMean,
        TimedStdDev,
        NumSamplesMean,
        NumSamplesStdDev,

        /// <summary>
        /// Efficiency and loss formulas built from input and output power.
        /// </summary>
        EfficiencyMode,
        EfficiencyValue,
        PowerLoss,

        /// <summary>
        /// new in Power Wizard build 20.72.17.8600
        /// This formula aggregates Abs(x)
        /// </summary>
        Abs,

        /// <summary>
        /// new in Power Wizard build 6.24.29.10444
        /// This formula aggregates IF(cond, x1, x2)
        /// </summary>
        IF,

        /// <summary>
        /// This formula sets a scalar
        /// 
        /// new in Power Wizard build 6.24.29.10444
        /// </summary>
        SetScalarFromFieldbus,

        /// <summary>
        /// new in Power Wizard build 6.24.29.10444
        /// This formula creates a DQ0 dataset (d-, q- and 0-axis current, as well as corresponding deg and rad information)
        /// from three AC phase current sinusoidal datasets
        /// </summary>
        DQ0Transformation,

        /// <summary>
        /// An implied formula inserted to convert between degrees and radians
        /// 
        /// new in Power Wizard build 6.24.29.10444
        /// </summary>
        DegreesToRadians,
        PWCommentOperation = Comment,
        PWRegionStartOperation = RegionStart,
        PWRegionEndOperation = RegionEnd,
        Sum = Add,
        Multiplication = Multiply,
        Subtraction = Subtract,
        SquareRoot = Sqrt,
        AnalyzeCycleRMS = CycleRMS,
        AnalyzeCycleMean = CycleMean,
        AnalyzeCycleRPM = CycleRPM,
        AnalyzeCycleFundamentalPhase = CycleFundamentalPhase,
        AnalyzeCycleFundamentalRMS = CycleFundamentalRMS,
        AnalyzeCycleHarmonicsIEC61000 = CycleHarmonicsIEC61000,
        CycleCycleHarmonics = CycleHarmonicsIEC61000,
        AnalyzeCycleMax = CycleMax,
        AnalyzeCycleMin = CycleMin,
        StatisticsCycleTCAverage = CycleTCAverage,
        HardwareFilter = HWFilter,
        AsyncConvert = AsyncBool,
        StatisticsTimedMean = TimedMean,
        StatisticsTimedStdDev = TimedStdDev,
        StatisticsNumSamplesMean = NumSamplesMean,
        StatisticsNumSamplesStdDev = NumSamplesStdDev,
        Efficiency = EfficiencyValue,
        IFOperation = IF,
        SetScalarFromFieldbusOrDefault = SetScalarFromFieldbus,
    }
}
