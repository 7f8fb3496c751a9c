/*
 * Keeps a channel's voltage norms in the order they are added: anyone can read them by count and
 * index, but only this assembly can add one.
 */
using System.Collections.Generic;

namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// The voltage norms of a channel.
    /// </summary>
    public class DataVNorms
    {
        private readonly List<DataVNorm> m_Norms = new List<DataVNorm>();

        public int Count
        {
            get { return m_Norms.Count; }
        }

        /// <summary>
        /// An index outside 0 to Count-1 throws, as the list indexer does.
        /// </summary>
        public DataVNorm this[int Index]
        {
            get { return m_Norms[Index]; }
        }

        internal void Add(DataVNorm Norm)
        {
            m_Norms.Add(Norm);
        }
    }
}
