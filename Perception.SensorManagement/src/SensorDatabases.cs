/*
 * Keeps an ordered list of sensor databases behind a single lock, looked up by display name or by
 * 1-based index. Reads that return several items go through Databases, which copies the list under
 * the lock. As a result, enumeration and name lookups run on a snapshot and are not disturbed by
 * concurrent adds or removes. Adding ignores duplicates; removing ignores null and absent entries.
 */
using PerceptionCommon;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Perception.SensorManagement
{
    public class SensorDatabases : ISensorDatabases, IEnumerable, IEnumerable<ISensorDatabase>
    {
        private List<ISensorDatabase> m_lstDatabases = new List<ISensorDatabase>();

        /// <summary>
        /// Taken around every access to m_lstDatabases.
        /// </summary>
        private object m_lock = new object();

        public SensorDatabases()
        {

        }

        /// <summary>
        /// Gets the number of sensor databases that have been added.
        /// </summary>
        public int Count
        {
            get
            {
                lock (m_lock)
                {
                    return this.m_lstDatabases.Count;
                }
            }
        }


        /// <summary>
        /// Gets the Sensor Database with the specified name or 1 based index.
        /// </summary>
        /// <param name="NameOrIndex">Name or 1 based index of Sensor Database.</param>
        public ISensorDatabase this[object NameOrIndex]
        {
            get
            {
                // Strings go to name lookup and int or long values to 1-based index lookup; any
                // other key type, including null, yields null.
                if (NameOrIndex is string)
                {
                    return this.GetItemByName((string)NameOrIndex);
                }
                else if (NameOrIndex is int)
                {
                    int nIndex = (int)NameOrIndex;
                    return this.GetItemByIndex(nIndex);
                }
                else if (NameOrIndex is long)
                {
                    long nIndex = ((long)NameOrIndex);
                    // The long is narrowed to int before the lookup.
                    return this.GetItemByIndex((int)nIndex);
                }
                else return null;
            }
        }



        private ISensorDatabase GetItemByName(string strName)
        {
            // Empty or whitespace names return null; otherwise the first database whose
            // DisplayName equals the name exactly (case-sensitive) is returned, or null.
            if (string.IsNullOrWhiteSpace(strName))
                return null;
            else
                return this.Databases.Where(dbs => dbs.DisplayName == strName).FirstOrDefault();
        }

        private ISensorDatabase GetItemByIndex(int nIndex)
        {
            // Converts to 0-based: index 1 returns the first database, while 0, negatives and
            // values above Count return null.
            nIndex = nIndex - 1;
            lock (m_lock)
            {
                if (nIndex >= 0 && nIndex < m_lstDatabases.Count)
                    return m_lstDatabases[nIndex];
                else
                    return null;
            }
        }

        private ReadOnlyCollection<ISensorDatabase> Databases
        {
            get
            {
                lock (m_lock)
                {
                    return new ReadOnlyCollection<ISensorDatabase>(new List<ISensorDatabase>(this.m_lstDatabases));
                }
            }
        }

        /// <summary>
        /// Returns an enumerator for Sensor Database Objects.
        /// </summary>
        public IEnumerator<ISensorDatabase> GetEnumerator()
        {
            return Databases.GetEnumerator();
        }



        IEnumerator IEnumerable.GetEnumerator()
        {
            return Databases.GetEnumerator();
        }

        internal void AddSensorDatabase(ISensorDatabase Database)
        {
            lock (m_lock)
            {
                // Contains uses the items' equality, so adding the same database twice keeps a
                // single entry.
                if (m_lstDatabases.Contains(Database))
                    return;
                m_lstDatabases.Add(Database);
            }
        }

        public void RemoveSensorDatabase(ISensorDatabase Database)
        {
            if (Database == null) return;

            lock (m_lock)
            {
                if (m_lstDatabases.Contains(Database))
                    m_lstDatabases.Remove(Database);
            }
        }

        IEnumerator ISensorDatabases.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
