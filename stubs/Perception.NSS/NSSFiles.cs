// Stand-in for the NSS structured-storage library (Perception.NSS): NSSFiles, which opens or
// creates a storage file and hands its root storage (null when it cannot).
using System;
using System.IO;

namespace Perception.NSS
{
    public class NSSFiles
    {
        public void OpenStorage(string FileName, nssFlags Flags, out INSSStorage Storage)
        {
            Storage = null;
            NSSNode root = NSSNode.Load(FileName);
            if (root != null)
                Storage = new NSSStorage(root);
        }

        /// <summary>Creates a new, empty storage file, replacing one of that name.</summary>
        public void CreateStorage(string FileName, nssFlags Flags, out INSSStorage Storage)
        {
            NSSNode root = new NSSNode(Path.GetFileName(FileName), true, Flags) { FileName = FileName };
            root.Save();
            Storage = new NSSStorage(root);
        }
    }
}
