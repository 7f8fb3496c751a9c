// Stand-in for the NSS library's storage interface (Perception.NSS.INSSStorage): a named element holding
// sub-storages and streams.
namespace Perception.NSS
{
    public interface INSSStorage
    {
        void OpenStorage(string name, nssFlags flags, out INSSStorage storage);
        void CreateStorage(string name, nssFlags flags, out INSSStorage storage);
        void OpenStream(string name, nssFlags flags, out INSSStream stream);
        void CreateStream(string name, nssFlags flags, out INSSStream stream);
        void DestroyElement(string name);
        void GetElementCount(out int count);
        void GetElementInfo(int index, out string name, out nssFlags flags, out long size, out long time);
        void Flush();
    }
}
