/*
 * Holds a function call's argument items in order and keeps a null slot for each empty argument.
 * It relays every real argument's SourceChanged through its own event. Empty arguments that come
 * before any real one are only counted, and they are written out as nulls when the first real
 * argument arrives. For example, "(,,x)" becomes [null, null, x], "(x,,)" becomes [x, null, null]
 * and "(,)" leaves the list empty.
 */
namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References

    using System.Collections.Generic;

    using global::Perception.ILO.Engine;
    using global::Perception.Core.FormulaParser;

    #endregion // References

    internal class RTParseStackItemArguments : RTParseStackItem, IParseStackItemArguments
    {
        public RTParseStackItemArguments(IRTFormulaDBWrapper mf, RTFormulaChannel channel, IParseStackItem Arguments)
            : base(mf, null, channel, null)
        {
            m_Arguments = new List<RTParseStackItem>();
            // The first argument goes through Add like every later one, so an empty first argument
            // is deferred in the same way.
            Add(Arguments as RTParseStackItem);

        }

        #region Properties

        public List<RTParseStackItem> Arguments { get { return m_Arguments; } }

        #endregion // Properties

        #region Public

        /// <summary>
        /// Only non-null entries are detached and disposed; the null slots left by empty arguments
        /// are skipped.
        /// </summary>
        public override void Dispose()
        {
            foreach (RTParseStackItem item in m_Arguments)
            {
                if (null != item)
                {
                    item.SourceChanged -= new SourceChangedDelegate(FireSourceChanged);
                    item.Dispose();
                }
            }
        }

        public void Add(RTParseStackItem Arguments)
        {
            // A null item also passes this type check. It is added to the list, and the
            // subscription below then throws.
            if (!(Arguments is RTParseStackItemEmptyArgument))
            {
                for (int nEmpty = 0; nEmpty < m_nEmptyArgumentsToAdd; nEmpty++)
                    m_Arguments.Add(null);
                // The deferred count is cleared once it has been written out, so empties are
                // inserted only before the first real argument.
                m_nEmptyArgumentsToAdd = 0;
                m_Arguments.Add(Arguments);
                Arguments.SourceChanged += new SourceChangedDelegate(FireSourceChanged);
            }
            else
            {
                // With the list still empty, the position is only remembered; after a real
                // argument exists, the null slot is added at once.
                if (m_Arguments.Count == 0)
                    m_nEmptyArgumentsToAdd++;
                else
                    m_Arguments.Add(null);
            }
        }

        /// <summary>
        /// Arguments are searched in list order and the first match wins; null slots are skipped.
        /// </summary>
        internal override RTParseStackItem ParseItemFromNode(int nodeId)
        {
            foreach (RTParseStackItem item in m_Arguments)
            {
                if (null != item)
                {
                    RTParseStackItem retVal = item.ParseItemFromNode(nodeId);
                    if (null != retVal)
                        return retVal;
                }
            }
            return null;
        }

        #endregion // Public

        #region IParseStackItemArguments members

        /// <summary>
        /// The interface entry forwards to Add. An item that is not an RTParseStackItem becomes
        /// null through the cast.
        /// </summary>
        void IParseStackItemArguments.Add(IParseStackItem item)
        {
            Add(item as RTParseStackItem);
        }
        #endregion

        #region Members

        List<RTParseStackItem> m_Arguments;
        int m_nEmptyArgumentsToAdd;

        #endregion // Members
    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
