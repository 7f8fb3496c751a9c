using System;
using System.Globalization;
using DataSrcManager;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;

namespace Perception.UserKeys
{
    /// <summary>
    /// Builds the tree of a key's formula text for the program's formula parser (FormulaParseStack) and computes each
    /// node as it is made: numbers, texts and data pool values joined by + - * / and the unary minus. Functions ('@')
    /// run in the formula database only: here they give an error.
    /// </summary>
    internal class FormulaValueFactory : IParseStackItemFactory
    {
        /// <summary>A computed node: its value (a double or a text; null after an error) and its errors with those of its operands.</summary>
        internal class Item : IParseStackItemArguments
        {
            private readonly ErrorInfos m_ErrorInfos = new ErrorInfos();

            public Item(object value)
            {
                Value = value;
            }

            public object Value { get; set; }

            public ErrorInfos ErrorInfos { get { return m_ErrorInfos; } }

            public void Add(IParseStackItem item)
            {
                m_ErrorInfos.SetErrorsNoEvent(item.ErrorInfos, true);
            }

            public static Item Failed(string format, params object[] args)
            {
                Item item = new Item(null);
                item.ErrorInfos.SetErrorNoEvent(ErrorStatus.Error, ErrorType.ExpressionError, string.Format(format, args));
                return item;
            }
        }

        /// <summary>A pool value as the keys read it: numbers as double, anything else as it is.</summary>
        internal static object ToValue(object value)
        {
            return value is IConvertible && !(value is string) ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : value;
        }

        /// <summary>The result of the operation on the operands' numbers; an operand's error or an operand that is no number gives no value.</summary>
        private static IParseStackItem Compute(Func<double[], double> operation, params IParseStackItem[] operands)
        {
            Item result = new Item(null);
            double[] values = new double[operands.Length];
            for (int i = 0; i < operands.Length; i++)
            {
                Item operand = (Item)operands[i];
                result.Add(operand);
                if (operand.Value is double)
                    values[i] = (double)operand.Value;
                else if (operand.ErrorInfos.Count == 0)
                    result.Add(Item.Failed("'{0}' is not a number", operand.Value));
            }
            if (result.ErrorInfos.Count == 0)
                result.Value = operation(values);
            return result;
        }

        public IParseStackItem CreateAdd(IParseStackItem left, IParseStackItem right)
        {
            return Compute(v => v[0] + v[1], left, right);
        }

        public IParseStackItem CreateSubtract(IParseStackItem left, IParseStackItem right)
        {
            return Compute(v => v[0] - v[1], left, right);
        }

        public IParseStackItem CreateMultiply(IParseStackItem left, IParseStackItem right)
        {
            return Compute(v => v[0] * v[1], left, right);
        }

        public IParseStackItem CreateDivide(IParseStackItem left, IParseStackItem right)
        {
            return Compute(v => v[0] / v[1], left, right);
        }

        public IParseStackItem CreateUnaryMinus(IParseStackItem left)
        {
            return Compute(v => -v[0], left);
        }

        public IParseStackItem CreateFunctionName(Token token)
        {
            return Item.Failed("The function '@{0}' is computed by the formula database only", token.TokenText);
        }

        public IParseStackItem CreateFunction(IParseStackItem left, IParseStackItem varlist)
        {
            return left;
        }

        public IParseStackItem CreateVarlist(IParseStackItem left)
        {
            Item arguments = new Item(null);
            arguments.Add(left);
            return arguments;
        }

        public IParseStackItem CreateEmptyArgument()
        {
            return new Item(null);
        }

        public IParseStackItem CreateStart()
        {
            return Item.Failed("The formula is empty");
        }

        public IParseStackItem CreateNumerical(Token token)
        {
            return new Item(((TokenNumericalValue)token).Value);
        }

        public IParseStackItem CreateString(Token token)
        {
            return new Item(token.TokenText);
        }

        public IParseStackItem CreateVariable(Token token)
        {
            PoolEntry entry = new DataManagerClass().PoolEntries[token.TokenText];
            if (entry == null || entry.DataSource == null)
                return Item.Failed("Unknown data pool variable '{0}'", token.TokenText);
            return new Item(ToValue(entry.DataSource.Value));
        }

        public IParseStackItem CreateTokern(Token token)
        {
            return Item.Failed("Unexpected '{0}'", token.TokenText);
        }
    }
}
