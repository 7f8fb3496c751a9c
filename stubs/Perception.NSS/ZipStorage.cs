// Stand-in for the structured storage COM library (Perception.NSS) type ZipStorage: a storage file is read as a zip archive, a stream as one of its entries.
using System.IO;
using System.IO.Compression;

namespace Perception.NSS
{
    internal class ZipStorage : INSSStorage
    {
        private readonly ZipArchive m_archive;

        public ZipStorage(ZipArchive archive)
        {
            m_archive = archive;
        }

        public void OpenStream(string Name, nssFlags Flags, out INSSStream stream)
        {
            ZipArchiveEntry entry = m_archive.GetEntry(Name);
            stream = null;
            if (entry != null)
            {
                using (Stream source = entry.Open())
                {
                    MemoryStream content = new MemoryStream();
                    source.CopyTo(content);
                    stream = new ZipStream(Name, content.ToArray());
                }
            }
        }
    }
}
