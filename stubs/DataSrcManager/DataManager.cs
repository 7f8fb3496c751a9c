// Stand-in for the engine's DataSrcManager.DataManager / IDataManager / DataManagerClass (COM type library
// DataSrcManager): the process-wide pool of data sources by name. Every DataManagerClass sees the same pool.
using System;
using System.Collections.Generic;

namespace DataSrcManager
{
    public interface IDataManager
    {
        void Register(string name, IDataSrc dataSource);
        void Unregister(string name);
        PoolEntry Find(string name);
        IList<PoolEntry> Entries { get; }
    }

    public interface DataManager : IDataManager
    {
    }

    public class DataManagerClass : DataManager
    {
        private static readonly List<PoolEntry> s_pool = new List<PoolEntry>();

        public IList<PoolEntry> Entries
        {
            get { lock (s_pool) return s_pool.ToArray(); }
        }

        public void Register(string name, IDataSrc dataSource)
        {
            lock (s_pool)
            {
                s_pool.RemoveAll(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                s_pool.Add(new PoolEntry(name, dataSource));
            }
        }

        public void Unregister(string name)
        {
            lock (s_pool)
                s_pool.RemoveAll(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public PoolEntry Find(string name)
        {
            lock (s_pool)
                return s_pool.Find(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
