using System.Text;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// A real-time formula that calls one function of the real-time formula database with the inputs as
    /// its parameters, in their order: "@Name ( a ; b )".
    /// </summary>
    internal abstract class RTFDBFunction : RTFDBDataProviderItem
    {
        protected RTFDBFunction(string functionName, GHSRTFDBFormulaFactory parent, IPWFormulaInput[] inputs)
            : base(parent, inputs)
        {
            FunctionName = functionName;
        }

        internal string FunctionName { get; private set; }

        internal override string Expression
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("@");
                builder.Append(FunctionName);
                builder.Append(" ( ");
                for (int n = 0; n < Inputs.Length; n++)
                {
                    if (n > 0)
                    {
                        builder.Append(" ; ");
                    }
                    builder.Append(GetInputName(Inputs[n]));
                }
                builder.Append(" )");
                return builder.ToString();
            }
        }
    }
}
