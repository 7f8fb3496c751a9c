// Stand-in for the NSS library's file entry point (Perception.NSS.NSSFiles): opens or creates the root storage
// of an NSS file. The whole tree lives in memory; flushing the root writes it back to its file.
using System;
using System.IO;

namespace Perception.NSS
{
    public class NSSFiles
    {
        public void OpenStorage(string fileName, nssFlags flags, out INSSStorage storage)
        {
            storage = null;
            if (!File.Exists(fileName))
            {
                if ((flags & nssFlags.OPENEXIST) != 0 || (flags & nssFlags.CREATE) == 0)
                    return;
                storage = new NssStorage(fileName);
                return;
            }
            storage = NssFileFormat.Read(fileName);
        }

        public void CreateStorage(string fileName, nssFlags flags, out INSSStorage storage)
        {
            var root = new NssStorage(fileName);
            root.Flush();
            storage = root;
        }
    }
}
