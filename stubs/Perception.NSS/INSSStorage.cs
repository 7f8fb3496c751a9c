// Stand-in for the NSS structured-storage library (Perception.NSS): INSSStorage, a named storage
// holding storages and streams. A storage or stream not found comes back null.
namespace Perception.NSS
{
    public interface INSSStorage
    {
        /// <summary>Opens a storage; with nssFlags.CREATE a missing one is created.</summary>
        void OpenStorage(string Name, nssFlags Flags, out INSSStorage Storage);

        /// <summary>Creates a storage, or opens the one of that name.</summary>
        void CreateStorage(string Name, nssFlags Flags, out INSSStorage Storage);

        /// <summary>Opens a stream; with nssFlags.CREATE a missing one is created.</summary>
        void OpenStream(string Name, nssFlags Flags, out INSSStream Stream);

        /// <summary>Creates a stream, or opens the one of that name.</summary>
        void CreateStream(string Name, nssFlags Flags, out INSSStream Stream);

        void GetElementCount(out int Count);

        /// <summary>Element Index runs from 1 to the element count.</summary>
        void GetElementInfo(int Index, out string Name, out nssFlags Flags, out long Size, out long TimeStamp);

        /// <summary>Writes the whole file to disk.</summary>
        void Flush();
    }
}
