// Stand-in for the NSS structured-storage library (Perception.NSS): NSSStorage, the storage behind
// INSSStorage.
namespace Perception.NSS
{
    internal class NSSStorage : INSSStorage
    {
        private readonly NSSNode m_Node;

        public NSSStorage(NSSNode Node)
        {
            m_Node = Node;
        }

        public void OpenStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            NSSNode node = m_Node.Find(Name, true);
            if (node == null && (Flags & nssFlags.CREATE) != 0)
                node = m_Node.Add(Name, true, Flags);
            Storage = node == null ? null : new NSSStorage(node);
        }

        public void CreateStorage(string Name, nssFlags Flags, out INSSStorage Storage)
        {
            OpenStorage(Name, Flags | nssFlags.CREATE, out Storage);
        }

        public void OpenStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            NSSNode node = m_Node.Find(Name, false);
            if (node == null && (Flags & nssFlags.CREATE) != 0)
                node = m_Node.Add(Name, false, Flags);
            Stream = node == null ? null : new NSSStream(node);
        }

        public void CreateStream(string Name, nssFlags Flags, out INSSStream Stream)
        {
            OpenStream(Name, Flags | nssFlags.CREATE, out Stream);
        }

        public void GetElementCount(out int Count)
        {
            Count = m_Node.Children.Count;
        }

        public void GetElementInfo(int Index, out string Name, out nssFlags Flags, out long Size, out long TimeStamp)
        {
            NSSNode node = m_Node.Children[Index - 1];
            Name = node.Name;
            Flags = node.Flags;
            Size = node.Data.Count;
            TimeStamp = node.TimeStamp;
        }

        public void Flush()
        {
            m_Node.Save();
        }
    }
}
