// Stand-in for the NSS structured-storage library (Perception.NSS.Helper): NSSStorageHelper, a
// storage wrapper that hands null for a storage or stream that is not there.
using System.Collections.Generic;
using System.IO;

namespace Perception.NSS.Helper
{
    public class NSSStorageHelper
    {
        private readonly INSSStorage m_Storage;

        public NSSStorageHelper(INSSStorage Storage)
        {
            m_Storage = Storage;
        }

        public INSSStorage Storage
        {
            get { return m_Storage; }
        }

        /// <summary>Root storage of an existing storage file, null when there is none.</summary>
        public static NSSStorageHelper Open(string FileName)
        {
            INSSStorage storage;
            try
            {
                new NSSFiles().OpenStorage(FileName, nssFlags.READ | nssFlags.OPENEXIST, out storage);
            }
            catch (IOException)
            {
                return null;
            }
            return storage == null ? null : new NSSStorageHelper(storage);
        }

        /// <summary>Root storage of a new storage file.</summary>
        public static NSSStorageHelper Create(string FileName)
        {
            INSSStorage storage;
            new NSSFiles().CreateStorage(FileName, nssFlags.CREATE | nssFlags.READ | nssFlags.WRITE, out storage);
            return new NSSStorageHelper(storage);
        }

        public NSSStorageHelper OpenStorage(string Name)
        {
            INSSStorage storage;
            m_Storage.OpenStorage(Name, nssFlags.READ | nssFlags.OPENEXIST, out storage);
            return storage == null ? null : new NSSStorageHelper(storage);
        }

        /// <summary>A new, empty storage of that name.</summary>
        public NSSStorageHelper CreateStorage(string Name)
        {
            INSSStorage storage;
            m_Storage.CreateStorage(Name, nssFlags.CREATE | nssFlags.READ | nssFlags.WRITE, out storage);
            return new NSSStorageHelper(storage);
        }

        public INSSStream OpenStream(string Name)
        {
            INSSStream stream;
            m_Storage.OpenStream(Name, nssFlags.READ | nssFlags.OPENEXIST, out stream);
            return stream;
        }

        /// <summary>The named stream, created when missing, standing at its end so that writes
        /// append.</summary>
        public INSSStream CreateStream(string Name, nssFlags Flags)
        {
            INSSStream stream = OpenStream(Name);
            if (stream == null)
                m_Storage.CreateStream(Name, Flags | nssFlags.CREATE, out stream);
            stream.Seek(0, nssSeekFlags.NSS_SEEK_END, out long position);
            return stream;
        }

        /// <summary>Names of the storage's elements, in the order they were made.</summary>
        public IReadOnlyList<string> ElementNames
        {
            get
            {
                int count;
                m_Storage.GetElementCount(out count);
                List<string> names = new List<string>();
                for (int i = 1; i <= count; i++)
                {
                    string name;
                    nssFlags flags;
                    long size, time;
                    m_Storage.GetElementInfo(i, out name, out flags, out size, out time);
                    names.Add(name);
                }
                return names;
            }
        }

        public void Flush()
        {
            m_Storage.Flush();
        }
    }
}
