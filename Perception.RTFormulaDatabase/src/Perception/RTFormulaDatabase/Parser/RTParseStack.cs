/*
 * Adapts the shared formula parser to real-time formulas: FormulaParseStack does the parsing and
 * calls back through the IParseStackItemFactory members here to create the real-time parse stack
 * items. Every item is built against the same mainframe wrapper and channel, and most also get the
 * channel's sources. SetFormula must be called before DoParse, which returns the parser's errors.
 */
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;

using Perception.ILO.Engine;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.ParseStackItems;

namespace Perception.RTFormulaDatabase.Parser
{
    public class RTParseStack : IParseStackItemFactory
    {
        public IRTFormulaDBWrapper MainFrame
        {
            get;
            private set;
        }

        public RTFormulaChannel Channel
        {
            get;
            private set;
        }

        internal IRTFSourcesManaged Sources
        {
            get;
            private set;
        }

        /// <summary>
        /// Created with this object as its factory, so parsing builds the real-time item types
        /// defined here.
        /// </summary>
        FormulaParseStack m_stack;

        internal RTParseStackItem TopOfStack
        {
            get { return m_stack.TopOfStack as RTParseStackItem; }
        }

        public int LineNumber
        {
            get { return Channel.LineNumber; }
        }

        public string Name
        {
            get { return Channel.Name; }
        }

        internal string Formula
        {
            get;
            private set;
        }

        public RTParseStack(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, RTFormulaChannel channel)
        {
            m_stack = new FormulaParseStack(this);
            MainFrame = mf;
            Sources = sources;
            Channel = channel;
            Formula = null;
        }

        /// <summary>
        /// The stack gets the text before it is stored here, so Formula stays null until a formula
        /// has been handed to the parser.
        /// </summary>
        public void SetFormula(string strFormula)
        {
            m_stack.SetFormula(strFormula);
            this.Formula = strFormula;
        }

        public ErrorInfos DoParse()
        {
            return m_stack.DoParse();
        }

        #region IParseStackItemFactory Members

        IParseStackItem IParseStackItemFactory.CreateAdd(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemAdd(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateSubtract(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemSubtract(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateMultiply(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemMultiply(MainFrame, Sources, Channel, left, right);
        }

        IParseStackItem IParseStackItemFactory.CreateDivide(IParseStackItem left, IParseStackItem right)
        {
            return new RTParseStackItemDivide(MainFrame, Sources, Channel, left, right);
        }

        /// <summary>
        /// A minus applied directly to a number literal, as in "-5", becomes one negative numeric
        /// item instead of an operator over a number.
        /// </summary>
        IParseStackItem IParseStackItemFactory.CreateUnaryMinus(IParseStackItem left)
        {
            if (left is RTParseStackItemNumerical)
            {
                return new RTParseStackItemNegativeNumerical(left as RTParseStackItemNumerical, MainFrame, Sources, Channel);
            }

            return new RTParseStackItemUnaryMinus(MainFrame, Sources, Channel, left);
        }

        IParseStackItem IParseStackItemFactory.CreateFunction(IParseStackItem left, IParseStackItem varlist)
        {
            return new RTParseStackItemFunction(MainFrame, Sources, Channel, left, varlist);
        }

        IParseStackItem IParseStackItemFactory.CreateVarlist(IParseStackItem left)
        {
            return new RTParseStackItemArguments(MainFrame, Channel, left);
        }

        IParseStackItem IParseStackItemFactory.CreateStart()
        {
            // The start item gets no sources, unlike operand and operator items.
            return new RTParseStackItem(MainFrame, null, Channel, null);
        }

        IParseStackItem IParseStackItemFactory.CreateNumerical(Perception.FormulaDatabase.Tokenizer.Token token)
        {
            return new RTParseStackItemNumerical(MainFrame, Sources, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateFunctionName(Perception.FormulaDatabase.Tokenizer.Token token)
        {
            return new RTParseStackItemFunctionName(MainFrame, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateString(Perception.FormulaDatabase.Tokenizer.Token token)
        {
            // String literals produce no item in real-time formulas.
            return null;
        }

        IParseStackItem IParseStackItemFactory.CreateVariable(Perception.FormulaDatabase.Tokenizer.Token token)
        {
            return new RTParseStackItemVariable(MainFrame, Sources, Channel, token);
        }

        /// <summary>
        /// The member name CreateTokern is dictated by the interface being implemented.
        /// </summary>
        IParseStackItem IParseStackItemFactory.CreateTokern(Perception.FormulaDatabase.Tokenizer.Token token)
        {
            return new RTParseStackItemToken(MainFrame, Channel, token);
        }

        IParseStackItem IParseStackItemFactory.CreateEmptyArgument()
        {
            return new RTParseStackItemEmptyArgument();
        }

        #endregion
    }
}
