/*
 * Base for demo formula operations: it holds a fixed number of input nodes and a name, and derived
 * classes build the expression text through GetSubExpression. Because an operation is also an
 * IPWFormulaInput, one operation can be passed as another's input. The other metadata members are
 * plain auto-properties, and Dispose drops the inputs once.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using Perception.Core.Diagnostics;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data.DemoChannelProvider
{
    [ExcludeFromCodeCoverage]
    internal abstract class DemoPW_FormulaOperation : IPWFormulaOperation, IPWFormulaInput, System.IDisposable
    {
        #region fields

        protected string _name;
        private IPWFormulaInput[] _inputs;
        private uint _numberofexpectedinputs;
        #endregion

        #region Constructor
        public DemoPW_FormulaOperation(uint numberOfExpectedInputs, params IPWFormulaInput[] inputs)
        {
            // Must be set before SetInputs, whose assertion checks the array length against it;
            // _name is still unset here, so a mismatch reported from the constructor shows no
            // operation name.
            this._numberofexpectedinputs = numberOfExpectedInputs;
            SetInputs(inputs);
        }
        #endregion

        #region IPWFormulaOperation Members

        string IPWFormulaOperation.Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Shares _name with Name, so renaming through Name also changes what OriginalName returns.
        /// </summary>
        string IPWFormulaOperation.OriginalName { get { return _name; } }

        string IPWFormulaOperation.UserDefinedName { get; set; }

        /// <summary>
        /// Returns the stored inputs; derived classes read the protected Inputs property instead.
        /// </summary>
        IPWFormulaInput[] IPWFormulaOperation.Inputs { get { return _inputs; } }

        /// <summary>
        /// A length mismatch is only reported through the assertion; the array is stored by
        /// reference anyway and true is returned in every case. A null array throws on Length.
        /// </summary>
        internal bool SetInputs(params IPWFormulaInput[] inputs)
        {
            DiagnosticsLogger.Assert(inputs.Length == (int)_numberofexpectedinputs, $"Expected {_numberofexpectedinputs} inputs, actual {inputs.Length} for operation {_name}");
            this._inputs = inputs;
            return (true);
        }

        #endregion

        #region IPWFormulaInput Members
        /// <summary>
        /// Both expression properties return the same GetSubExpression text, so the real-time and
        /// post-processing forms never differ.
        /// </summary>
        string IPWFormulaInput.RealTimeExpression { get { return GetSubExpression(); } }

        string IPWFormulaInput.PostProcessingExpression { get { return GetSubExpression(); } }

        protected abstract string GetSubExpression();

        PWSignalType IPWFormulaInput.SignalType { get; set; }

        string IPWFormulaOperation.Units { get; set; }

        Color IPWFormulaOperation.Color { get; set; }

        double IPWFormulaOperation.ScalingFactor { get; set; }

        bool IPWFormulaOperation.StorageEnabled { get; set; }

        string IPWFormulaOperation.GroupName { get; set; }
        #endregion

        /// <summary>
        /// Null after disposal, since DisposeInternal clears the array.
        /// </summary>
        protected IPWFormulaInput[] Inputs => _inputs;

        #region IDisposable Support
        private bool _disposedValue = false;

        protected virtual void DisposeInternal(bool disposing)
        {
            if (disposing)
            {
                _inputs = null;
            }
        }

        /// <summary>
        /// The flag turns a second Dispose into a no-op, so a derived DisposeInternal runs at most
        /// once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                DisposeInternal(disposing);
                _disposedValue = true;
            }
        }

        /// <summary>
        /// The only way to dispose is through the IDisposable interface, and it always passes true.
        /// </summary>
        void System.IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
