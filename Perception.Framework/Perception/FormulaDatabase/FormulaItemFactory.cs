/*
 * Builds the computed tree of a formula line for the parser. Each create method returns an Item
 * whose result is computed at once through Compute, so errors travel upward by copying the
 * operands' ErrorInfos rather than by exceptions. Leaves are numbers, pool entries read by
 * PoolEntryResult, or error items for text. Operators combine their child results through
 * FormulaResult.Apply, and function calls go through Call. FormulaDB then reads the Result of the
 * item at the top of the stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DataSrcManager;
using Perception.Common;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Functions;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;
using RecordingInterface;

namespace Perception.FormulaDatabase
{
    /// <summary>
    /// Makes the nodes of a formula line for the parser, each computed as it is made: a number, a data
    /// pool entry (its name, or a formula's name without "Formula."), + - * /, or a call of a function of
    /// FunctionInfos whose waveform it reads. A node that cannot be computed holds its error, and so does
    /// every node above it.
    /// </summary>
    internal class FormulaItemFactory : IParseStackItemFactory
    {
        /// <summary>A computed node: its result, or its errors; a function name, or an argument list.</summary>
        internal class Item : IParseStackItemArguments
        {
            public ErrorInfos ErrorInfos { get; } = new ErrorInfos();
            public FormulaResult Result { get; set; }
            public string Name { get; set; }
            public List<Item> Arguments { get; } = new List<Item>();

            public void Add(IParseStackItem item)
            {
                // Only items made by this factory can be added; any other type fails the cast.
                Arguments.Add((Item)item);
            }
        }

        public IParseStackItem CreateAdd(IParseStackItem left, IParseStackItem right)
        {
            return Operation(left, right, (a, b) => a + b);
        }

        public IParseStackItem CreateSubtract(IParseStackItem left, IParseStackItem right)
        {
            return Operation(left, right, (a, b) => a - b);
        }

        public IParseStackItem CreateMultiply(IParseStackItem left, IParseStackItem right)
        {
            return Operation(left, right, (a, b) => a * b);
        }

        public IParseStackItem CreateDivide(IParseStackItem left, IParseStackItem right)
        {
            return Operation(left, right, (a, b) => a / b);
        }

        public IParseStackItem CreateUnaryMinus(IParseStackItem left)
        {
            // The operand is passed twice to reuse the binary path; the lambda ignores its second
            // value.
            return Operation(left, left, (a, b) => -a);
        }

        public IParseStackItem CreateFunction(IParseStackItem left, IParseStackItem varlist)
        {
            // A call with no argument list gets an empty item, so a count of 0 still reaches
            // Call's range check.
            Item arguments = (Item)varlist ?? new Item();
            // The arguments are the operands, so an error in any argument stops the call before
            // Call runs. The name item carries no result and is not checked.
            return Compute(() => Call(((Item)left).Name, arguments.Arguments), arguments.Arguments.ToArray());
        }

        public IParseStackItem CreateVarlist(IParseStackItem left)
        {
            // The list starts with its first argument; the parser appends further arguments
            // through Add.
            var arguments = new Item();
            arguments.Add(left);
            return arguments;
        }

        public IParseStackItem CreateStart()
        {
            return new Item();
        }

        public IParseStackItem CreateNumerical(Token token)
        {
            return new Item { Result = new FormulaResult(((TokenNumericalValue)token).Value) };
        }

        public IParseStackItem CreateFunctionName(Token token)
        {
            return new Item { Name = token.TokenText };
        }

        public IParseStackItem CreateString(Token token)
        {
            // Text never yields a value: the thrown message becomes the item's expression error
            // through Compute's catch, and every node above it inherits that error.
            return Compute(() => { throw new FormatException(string.Format("Text \"{0}\" is no value", token.TokenText)); });
        }

        public IParseStackItem CreateVariable(Token token)
        {
            return Compute(() => PoolEntryResult(token.TokenText));
        }

        public IParseStackItem CreateTokern(Token token)
        {
            // This token kind is handled exactly like text.
            return CreateString(token);
        }

        public IParseStackItem CreateEmptyArgument()
        {
            // A left-out argument has no Result, so Call passes null in its place.
            return new Item();
        }

        private static Item Operation(IParseStackItem left, IParseStackItem right, Func<double, double, double> operation)
        {
            // An error in either operand skips the operation and is carried up instead.
            return Compute(() => FormulaResult.Apply(((Item)left).Result, ((Item)right).Result, operation), (Item)left, (Item)right);
        }

        /// <summary>The node of the computation, which runs only when its operands hold no error.</summary>
        private static Item Compute(Func<FormulaResult> compute, params Item[] operands)
        {
            var item = new Item();
            foreach (Item operand in operands)
                item.ErrorInfos.SetErrorsNoEvent(operand.ErrorInfos, true);
            if (item.ErrorInfos.Count > 0)
                return item;
            try
            {
                item.Result = compute();
            }
            catch (Exception ex)
            {
                // Any exception, including a failed cast, becomes one expression error, and Result
                // stays null.
                item.ErrorInfos.SetErrorNoEvent(ErrorStatus.Error, ErrorType.ExpressionError, ex.Message);
            }
            return item;
        }

        /// <summary>The pool entry's samples, or its value; the name is tried as it is, then as a formula's.</summary>
        private static FormulaResult PoolEntryResult(string name)
        {
            PoolEntries entries = DataManagerWrapper.DataManager.PoolEntries;
            // A pool entry with the bare name wins. Otherwise "Speed" resolves to "Formula.Speed",
            // so a formula can name the lines above it without the prefix.
            string entryName = entries.EntryExists(name) ? name : "Formula." + name;
            if (!entries.EntryExists(entryName))
                throw new ArgumentException(string.Format("'{0}' is no entry of the data pool", name));
            PoolEntry entry = entries[entryName];
            if (entry.DataSource == null)
                return new FormulaResult(Convert.ToDouble(entry.Value, CultureInfo.InvariantCulture));
            object data;
            // The whole time range is requested, but only the first segment is used.
            entry.DataSource.Data(double.MinValue, double.MaxValue, out data);
            IDataSegment segment = (data as IDataSegments)?.FirstOrDefault();
            // A data source without segments falls back to its single value.
            return segment != null ? FormulaResult.FromSegment(segment) : new FormulaResult(Convert.ToDouble(entry.DataSource.Value, CultureInfo.InvariantCulture));
        }

        /// <summary>The waveform the function gives for the arguments (numbers, samples, or null where left out).</summary>
        private static FormulaResult Call(string name, List<Item> arguments)
        {
            IFunctionInfo info = FunctionInfos.Instance[name];
            if (info == null)
                throw new ArgumentException(string.Format("Unknown function '{0}'", name));
            // The count must lie between MinimumParameterCount and the number of parameter names.
            // For example, a minimum of 1 with 3 names accepts 1 to 3 arguments.
            if (arguments.Count < info.MinimumParameterCount || arguments.Count > info.ParameterNames.Length)
                throw new ArgumentException(string.Format("Function '{0}' takes {1} to {2} arguments", info.Name, info.MinimumParameterCount, info.ParameterNames.Length));
            IFunction function = info.CreateFunction();
            // Each argument is passed as its samples when it has them, else as its number, and as
            // null when it was left out.
            function.SetParameters(arguments.Select(a => a.Result == null ? null : (object)a.Result.Samples ?? a.Result.Number).ToArray());
            object data;
            function.Data(double.MinValue, double.MaxValue, out data);
            IDataSegment segment = ((IDataSegments)data).FirstOrDefault();
            // An empty result means the function produced nothing for these arguments, which is
            // reported as an error.
            if (segment == null)
                throw new ArgumentException(string.Format("Function '{0}' refuses its arguments", info.Name));
            return FormulaResult.FromSegment(segment);
        }
    }
}
