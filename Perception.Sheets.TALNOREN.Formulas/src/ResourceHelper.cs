using System.IO;
using Perception.IEC62271;

namespace Perception.Sheets.TALNOREN.Formulas
{
    /// <summary>The sheet's embedded default setups ("Table_&lt;test type&gt;") and writing one out to a file.</summary>
    internal static class ResourceHelper
    {
        /// <summary>The resource name part of the setup's test type; an index above 0 is appended ("OCO_1").</summary>
        internal static string GetResourceName(TALNORENSetup talnorenSetup, ResourceType resourceType, int index)
        {
            string name = talnorenSetup.CommonSetup.TestType.ToString();
            return index > 0 ? name + "_" + index : name;
        }

        /// <summary>Writes the embedded resource to the file; false when the assembly holds no such resource.</summary>
        internal static bool CreateFileFromResource(string resourceName, string fileName)
        {
            using (Stream stream = typeof(ResourceHelper).Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                    return false;
                using (FileStream file = File.Create(fileName))
                    stream.CopyTo(file);
            }
            return true;
        }
    }
}
