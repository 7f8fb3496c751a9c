// Stand-in for the structured storage COM library (Perception.NSS) type INSSStorage: a storage file is read as a zip archive, a stream as one of its entries.
namespace Perception.NSS
{
    public interface INSSStorage
    {
        /// <summary>
        /// stream is null when the storage holds no element of that name.
        /// </summary>
        void OpenStream(string Name, nssFlags Flags, out INSSStream stream);
    }
}
