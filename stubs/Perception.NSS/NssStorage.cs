// Stand-in for a storage of the NSS library: a named list of sub-storages and streams, in file order.
using System;
using System.Collections.Generic;

namespace Perception.NSS
{
    internal class NssStorage : INSSStorage
    {
        internal readonly List<KeyValuePair<string, object>> Elements = new List<KeyValuePair<string, object>>();
        private readonly string _fileName;
        private readonly NssStorage _root;

        /// <summary>The root storage of the file.</summary>
        internal NssStorage(string fileName)
        {
            _fileName = fileName;
            _root = this;
        }

        internal NssStorage(NssStorage root)
        {
            _root = root;
        }

        internal long Time { get; set; } = DateTime.UtcNow.ToFileTimeUtc();

        private int IndexOf(string name)
        {
            for (int i = 0; i < Elements.Count; i++)
                if (string.Equals(Elements[i].Key, name, StringComparison.Ordinal))
                    return i;
            return -1;
        }

        public void OpenStorage(string name, nssFlags flags, out INSSStorage storage)
        {
            int i = IndexOf(name);
            storage = i >= 0 ? Elements[i].Value as NssStorage : null;
            if (storage == null && i < 0 && (flags & nssFlags.OPENEXIST) == 0 && (flags & nssFlags.CREATE) != 0)
                CreateStorage(name, flags, out storage);
        }

        public void CreateStorage(string name, nssFlags flags, out INSSStorage storage)
        {
            DestroyElement(name);
            var created = new NssStorage(_root);
            Elements.Add(new KeyValuePair<string, object>(name, created));
            storage = created;
        }

        public void OpenStream(string name, nssFlags flags, out INSSStream stream)
        {
            int i = IndexOf(name);
            var data = i >= 0 ? Elements[i].Value as NssStream : null;
            stream = data == null ? null : data.Reopen();
        }

        public void CreateStream(string name, nssFlags flags, out INSSStream stream)
        {
            DestroyElement(name);
            var created = new NssStream(flags);
            Elements.Add(new KeyValuePair<string, object>(name, created));
            stream = created;
        }

        public void DestroyElement(string name)
        {
            int i = IndexOf(name);
            if (i >= 0)
                Elements.RemoveAt(i);
        }

        public void GetElementCount(out int count)
        {
            count = Elements.Count;
        }

        /// <summary>Element indices run from 1 to the element count.</summary>
        public void GetElementInfo(int index, out string name, out nssFlags flags, out long size, out long time)
        {
            var element = Elements[index - 1];
            name = element.Key;
            var stream = element.Value as NssStream;
            if (stream != null)
            {
                flags = stream.Flags | nssFlags.STREAM;
                size = stream.Length;
                time = stream.Time;
            }
            else
            {
                flags = nssFlags.STORAGE;
                size = 0;
                time = ((NssStorage)element.Value).Time;
            }
        }

        /// <summary>Writes the file's whole tree back to the file.</summary>
        public void Flush()
        {
            if (_root._fileName != null)
                NssFileFormat.Write(_root._fileName, _root);
        }
    }
}
