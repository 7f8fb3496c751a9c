using Perception.PowerWizard.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    /// <summary>
    /// Builds a cycle RMS call from two inputs, separated by a semicolon.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave "RMS" over a cyclic period defined by a trigger
    /// </summary>
    internal class DemoPW_CycleRMSOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Cycle RMS operation to compute a the "RMS" of an input signal over the window defined to be over the cyclic period defined by trigger.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleRMSOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The text is built by concatenation before string.Format is called, so any braces in
            // an input expression are read as format items.
            return string.Format(@"@CycleRMS(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }



    /// <summary>
    /// Builds a cycle mean call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave average over a cyclic period defined by a trigger
    /// </summary>
    internal class DemoPW_CycleMeanOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Calculate the mean value for an input signal over the window defined to be over the cyclic period defined by trigger.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleMeanOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The argument order is input 0 then input 1. For example, "a" and "b" give
            // "@CycleMean(a;b)".
            return string.Format(@"@CycleMean(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Builds a cycle time cross average call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate a wave's time cross average over a cyclic period defined by a trigger.
    /// </summary>
    internal class DemoPW_CycleTCAverageOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate a wave's time cross average over a cyclic period defined by a trigger. 
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleTCAverageOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleTCAverage(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }

    /// <summary>
    /// Builds a cycle maximum call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to get the maximum value of a wave over a cycle
    /// </summary>
    internal class DemoPW_CycleMaxOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to get the maximum value of a wave over a cycle
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleMaxOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleMax(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a cycle minimum call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to get the minimum value of a wave over a cycle
    /// </summary>
    internal class DemoPW_CycleMinOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to get the minimum value of a wave over a cycle
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleMinOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleMin(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds an absolute value call. It passes 1 to the base.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to get the absolute value of a wave
    /// </summary>
    internal class DemoPW_AbsOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to get the absolute value of a wave
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_AbsOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Only the first input appears in the text.
            return string.Format(@"@Abs(" + Inputs[0].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a single phase power call from two inputs, in the order given.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate single phase power given voltage and current channels
    /// </summary>
    internal class DemoPW_Power1PhaseOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate single phase power given voltage and current channels
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_Power1PhaseOperation(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@Power1Phase(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a three phase power call. It passes 6 to the base. This class is not in the factory
    /// table, so CreateOperation cannot produce it.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate three phase power given voltage and current channels
    /// </summary>
    internal class DemoPW_Power3PhaseOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate three phase power given voltage and current channels
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_Power3PhaseOperation(params IPWFormulaInput[] inputs) : base(6, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Only three semicolons are written for six inputs. Inputs 1 and 2, and inputs 3 and
            // 4, are joined with nothing between them.
            return string.Format(@"@Power3Phase(" + Inputs[0].RealTimeExpression
                + @";" + Inputs[1].RealTimeExpression + Inputs[2].RealTimeExpression
                + @";" + Inputs[3].RealTimeExpression + Inputs[4].RealTimeExpression + @";" + Inputs[5].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a cycle detect call. It passes 4 to the base.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate Cycle Detector
    /// </summary>
    internal class DemoPW_CycleDetectorOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate cycle detection
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleDetectorOperation(params IPWFormulaInput[] inputs) : base(4, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // Inputs 1 and 2 are joined with no separator, so the text holds three arguments. For
            // example, "w", "t1", "t2" and "e" give "@CycleDetect(w;t1t2;e)".
            return string.Format(@"@CycleDetect(" + Inputs[0].RealTimeExpression //wave
                + @";" + Inputs[1].RealTimeExpression + Inputs[2].RealTimeExpression //Threshold
                + @";" + Inputs[3].RealTimeExpression + @")");  //Event
        }
    }


    /// <summary>
    /// Builds a cycle interval call from one input.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate the cycle interval
    /// </summary>
    internal class DemoPW_CycleIntervalOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate the cycle interval
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleIntervalOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleInterval(" + Inputs[0].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a cycle event call from one input.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate the cycle event
    /// </summary>
    internal class DemoPW_CycleEventOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate the cycle event
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleEventOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleEvent(" + Inputs[0].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a hardware filter call from three inputs, in the order given.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to apply a hardware filter to a waveform
    /// </summary>
    internal class DemoPW_HWFilter : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to apply a hardware filter
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_HWFilter(params IPWFormulaInput[] inputs) : base(3, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@HWFilter(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @";" + Inputs[2].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a cycle frequency call from one input.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate cycle frequency for a waveform
    /// </summary>
    internal class DemoPW_CycleFrequencyOperation : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Operation to calculate cycle frequency
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleFrequencyOperation(params IPWFormulaInput[] inputs) : base(1, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            return string.Format(@"@CycleFrequency(" + Inputs[0].RealTimeExpression + @")");
        }
    }


    /// <summary>
    /// Builds a cycle RPM call from two inputs.
    /// </summary>
    [ExcludeFromCodeCoverage]
    /// <summary>
    /// Operation to calculate Cycle RPM
    /// </summary>
    internal class DemoPW_CycleRPM : DemoPW_FormulaOperation
    {
        /// <summary>
        /// Cycle RPM operation to compute the RPM of an input signal over the cyclic period defined by trigger.
        /// </summary>
        /// <param name="inputs">Input Stack to operate on</param>
        public DemoPW_CycleRPM(params IPWFormulaInput[] inputs) : base(2, inputs)
        {
        }

        /// <summary>
        /// Protected function to return the representative expression for RealTime
        /// </summary>
        protected override string GetSubExpression()
        {
            // The argument order is input 0 then input 1. For example, "a" and "b" give
            // "@CycleRPM(a;b)".
            return string.Format(@"@CycleRPM(" + Inputs[0].RealTimeExpression + @";" + Inputs[1].RealTimeExpression + @")");
        }
    }
}
