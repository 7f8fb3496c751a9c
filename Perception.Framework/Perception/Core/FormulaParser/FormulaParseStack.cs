/*
 * Recursive-descent parser with one method per grammar level; each method hands what it recognizes
 * to the factory, which builds the tree bottom-up. All methods share the formula text and the
 * single cursor m_Pos, and each advances the cursor past what it consumes. Syntax errors are
 * thrown as FormatException and caught once, in DoParse. Call SetFormula before DoParse;
 * TopOfStack holds the result of the last parse.
 */
using System;
using System.Globalization;
using System.Text;
using Perception.FormulaDatabase.Support;
using Perception.FormulaDatabase.Tokenizer;

namespace Perception.Core.FormulaParser
{
    /// <summary>
    /// Parses a formula text and builds its tree through the factory it is given.
    /// Grammar: expression = term {('+'|'-') term}; term = unary {('*'|'/') unary}; unary = ['-'|'+'] unary | primary;
    /// primary = number | name | '@' name '(' [argument {';' argument}] ')' | '(' expression ')' | '"' text '"'.
    /// A name may hold letters, digits, '_' and '.'; an argument may be empty. An empty formula gives the start item.
    /// A syntax error gives a fatal error and no tree.
    /// </summary>
    public class FormulaParseStack
    {
        private readonly IParseStackItemFactory m_Factory;
        /// <summary>
        /// Starts empty, so DoParse before any SetFormula yields the start item.
        /// </summary>
        private string m_Formula = string.Empty;
        /// <summary>
        /// Index of the next unread character; DoParse resets it, and all parse methods share it.
        /// </summary>
        private int m_Pos;

        public FormulaParseStack(IParseStackItemFactory factory)
        {
            m_Factory = factory;
        }

        /// <summary>
        /// Root of the last parse: null after a syntax error, and the factory's start item for a
        /// blank formula.
        /// </summary>
        public IParseStackItem TopOfStack { get; private set; }

        public void SetFormula(string formula)
        {
            m_Formula = formula ?? string.Empty;
        }

        /// <summary>Parses the formula; the result holds the syntax errors and the errors of the built tree.</summary>
        public ErrorInfos DoParse()
        {
            ErrorInfos errors = new ErrorInfos();
            // Cleared first, so a failed parse leaves no tree from an earlier call.
            TopOfStack = null;
            m_Pos = 0;
            try
            {
                SkipBlanks();
                // A blank or whitespace-only formula is not an error.
                if (m_Pos >= m_Formula.Length)
                {
                    TopOfStack = m_Factory.CreateStart();
                    return errors;
                }
                IParseStackItem top = ParseExpression();
                SkipBlanks();
                // Leftover text means the expression ended early: "1 2" parses 1, stops at the 2
                // and reports position 3.
                if (m_Pos < m_Formula.Length)
                    throw new FormatException(string.Format("Unexpected '{0}' at position {1}", m_Formula[m_Pos], m_Pos + 1));
                TopOfStack = top;
                if (top != null && top.ErrorInfos != null)
                    errors.SetErrorsNoEvent(top.ErrorInfos, true);
            }
            catch (FormatException ex)
            {
                // A syntax error thrown at any depth becomes one fatal expression error carrying
                // its message, and TopOfStack stays null.
                errors.SetErrorNoEvent(ErrorStatus.FatalError, ErrorType.ExpressionError, ex.Message);
            }
            return errors;
        }

        private IParseStackItem ParseExpression()
        {
            // Looping instead of recursing on the right makes + and - group to the left: "1-2-3"
            // builds Subtract(Subtract(1,2),3).
            IParseStackItem left = ParseTerm();
            while (true)
            {
                SkipBlanks();
                if (Accept('+'))
                    left = m_Factory.CreateAdd(left, ParseTerm());
                else if (Accept('-'))
                    left = m_Factory.CreateSubtract(left, ParseTerm());
                else
                    return left;
            }
        }

        private IParseStackItem ParseTerm()
        {
            // The same loop one level down makes * and / bind tighter: "1+2*3" builds Add(1,
            // Multiply(2,3)).
            IParseStackItem left = ParseUnary();
            while (true)
            {
                SkipBlanks();
                if (Accept('*'))
                    left = m_Factory.CreateMultiply(left, ParseUnary());
                else if (Accept('/'))
                    left = m_Factory.CreateDivide(left, ParseUnary());
                else
                    return left;
            }
        }

        private IParseStackItem ParseUnary()
        {
            SkipBlanks();
            // Recursion allows chains: "--2" builds UnaryMinus(UnaryMinus(2)); a leading plus adds
            // no node.
            if (Accept('-'))
                return m_Factory.CreateUnaryMinus(ParseUnary());
            if (Accept('+'))
                return ParseUnary();
            return ParsePrimary();
        }

        private IParseStackItem ParsePrimary()
        {
            SkipBlanks();
            // Reached when an operator has no operand, as in "1+".
            if (m_Pos >= m_Formula.Length)
                throw new FormatException("Unexpected end of formula");
            // The start is recorded before anything is consumed, so tokens and messages point at
            // the first character; messages count from 1.
            int start = m_Pos;
            char c = m_Formula[m_Pos];
            if (Accept('('))
            {
                IParseStackItem inner = ParseExpression();
                Expect(')');
                return inner;
            }
            if (Accept('@'))
                return ParseFunction(start);
            // Tested without consuming, because ParseString scans from start itself.
            if (c == '"')
                return ParseString(start);
            // A number may begin with a dot only if a digit follows, so ".5" is a number.
            if (char.IsDigit(c) || (c == '.' && m_Pos + 1 < m_Formula.Length && char.IsDigit(m_Formula[m_Pos + 1])))
                return ParseNumber(start);
            if (IsNameStart(c))
                return m_Factory.CreateVariable(new TokenVariableName(ReadName(), start));
            // Anything else, such as a stray ")" or "*", is rejected with its 1-based position.
            throw new FormatException(string.Format("Unexpected '{0}' at position {1}", c, start + 1));
        }

        private IParseStackItem ParseFunction(int start)
        {
            SkipBlanks();
            // Blanks may follow '@', but the name must start with a letter or underscore.
            if (m_Pos >= m_Formula.Length || !IsNameStart(m_Formula[m_Pos]))
                throw new FormatException(string.Format("Function name expected after '@' at position {0}", start + 1));
            IParseStackItem name = m_Factory.CreateFunctionName(new TokenFunction(ReadName(), start + 1));
            SkipBlanks();
            Expect('(');
            SkipBlanks();
            // "@f()" gives a function with null arguments, which differs from a list holding one
            // empty argument.
            if (Accept(')'))
                return m_Factory.CreateFunction(name, null);
            // The first argument creates the list and later ones are appended through a cast, so
            // the factory's list item must implement IParseStackItemArguments.
            IParseStackItem arguments = m_Factory.CreateVarlist(ParseArgument());
            while (true)
            {
                SkipBlanks();
                if (Accept(';'))
                {
                    ((IParseStackItemArguments)arguments).Add(ParseArgument());
                    continue;
                }
                Expect(')');
                return m_Factory.CreateFunction(name, arguments);
            }
        }

        private IParseStackItem ParseArgument()
        {
            SkipBlanks();
            // Peeking without consuming makes empty slots legal: "@f(;2)" gives an empty argument
            // followed by 2.
            if (m_Pos < m_Formula.Length && (m_Formula[m_Pos] == ';' || m_Formula[m_Pos] == ')'))
                return m_Factory.CreateEmptyArgument();
            return ParseExpression();
        }

        private IParseStackItem ParseString(int start)
        {
            // Text runs to the next double quote and has no escapes, so a quote cannot appear
            // inside text.
            int end = m_Formula.IndexOf('"', start + 1);
            if (end < 0)
                throw new FormatException(string.Format("Unterminated text at position {0}", start + 1));
            m_Pos = end + 1;
            return m_Factory.CreateString(new Token(m_Formula.Substring(start + 1, end - start - 1), start));
        }

        private IParseStackItem ParseNumber(int start)
        {
            // Digits and dots are taken greedily; a second dot, as in "1.2.3", makes TryParse fail
            // below.
            while (m_Pos < m_Formula.Length && (char.IsDigit(m_Formula[m_Pos]) || m_Formula[m_Pos] == '.'))
                m_Pos++;
            // The exponent is consumed only when digits follow, so in "2e" the e is left over and
            // DoParse rejects it as unexpected text.
            if (m_Pos < m_Formula.Length && (m_Formula[m_Pos] == 'e' || m_Formula[m_Pos] == 'E'))
            {
                int exp = m_Pos + 1;
                if (exp < m_Formula.Length && (m_Formula[exp] == '+' || m_Formula[exp] == '-'))
                    exp++;
                if (exp < m_Formula.Length && char.IsDigit(m_Formula[exp]))
                {
                    m_Pos = exp;
                    while (m_Pos < m_Formula.Length && char.IsDigit(m_Formula[m_Pos]))
                        m_Pos++;
                }
            }
            string text = m_Formula.Substring(start, m_Pos - start);
            double value;
            // The invariant culture keeps '.' as the decimal separator whatever the user's locale.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException(string.Format("Invalid number '{0}' at position {1}", text, start + 1));
            return m_Factory.CreateNumerical(new TokenNumericalValue(text, value, start));
        }

        private static bool IsNameStart(char c)
        {
            // Only the first character is restricted; ReadName then also accepts digits and dots,
            // so "a.b1" is one name.
            return char.IsLetter(c) || c == '_';
        }

        private string ReadName()
        {
            StringBuilder name = new StringBuilder();
            while (m_Pos < m_Formula.Length && (char.IsLetterOrDigit(m_Formula[m_Pos]) || m_Formula[m_Pos] == '_' || m_Formula[m_Pos] == '.'))
                name.Append(m_Formula[m_Pos++]);
            return name.ToString();
        }

        private void SkipBlanks()
        {
            while (m_Pos < m_Formula.Length && char.IsWhiteSpace(m_Formula[m_Pos]))
                m_Pos++;
        }

        private bool Accept(char c)
        {
            if (m_Pos < m_Formula.Length && m_Formula[m_Pos] == c)
            {
                m_Pos++;
                return true;
            }
            return false;
        }

        private void Expect(char c)
        {
            SkipBlanks();
            if (!Accept(c))
            {
                // When the text has run out, the message says "end of formula" instead of quoting
                // a character.
                string found = m_Pos < m_Formula.Length ? "'" + m_Formula[m_Pos] + "'" : "end of formula";
                throw new FormatException(string.Format("'{0}' expected at position {1}, found {2}", c, m_Pos + 1, found));
            }
        }
    }
}
