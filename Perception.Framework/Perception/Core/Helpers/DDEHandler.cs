using System;

namespace Perception.Core.Helpers
{
    /// <summary>Tells the kind of a file the shell hands the program, by its extension: a workbench (.pVWB, .cVWB)
    /// or an experiment (a recording with its workbench, .pNRF).</summary>
    public static class DDEHandler
    {
        public static FileType GetFileType(string extension)
        {
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".pvwb":
                case ".cvwb":
                    return FileType.Workbench;
                case ".pnrf":
                    return FileType.Experiment;
                default:
                    return FileType.Unknown;
            }
        }
    }
}
