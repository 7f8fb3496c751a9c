// Stand-in for the structured storage COM library (Perception.NSS) type NSSFiles: a storage file is read as a zip archive, a stream as one of its entries.
using System.IO;
using System.IO.Compression;

namespace Perception.NSS
{
    public class NSSFiles
    {
        /// <summary>
        /// storage is null when the file is missing or no storage file.
        /// </summary>
        public void OpenStorage(string FileName, nssFlags Flags, out INSSStorage storage)
        {
            storage = null;
            try
            {
                storage = new ZipStorage(new ZipArchive(new MemoryStream(File.ReadAllBytes(FileName))));
            }
            catch (IOException) { }
            catch (InvalidDataException) { }
            catch (System.UnauthorizedAccessException) { }
        }
    }
}
