/*
 * Holds a single numeric block output, starting as NaN and set back to NaN by Clear.
 */
using System;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>An output holding one number; NaN when it has no value.</summary>
    public class NumericalOutputVariable : OutputVariableBase
    {
        public NumericalOutputVariable(string blockName, string name)
            : base(blockName, name)
        {
            Value = double.NaN;
        }

        /// <summary>
        /// Setting Value raises no event, so readers see a new value only after Update is called.
        /// </summary>
        public double Value { get; set; }

        public override Type ValueType
        {
            get { return typeof(double); }
        }

        public override void Clear()
        {
            Value = double.NaN;
        }
    }
}
