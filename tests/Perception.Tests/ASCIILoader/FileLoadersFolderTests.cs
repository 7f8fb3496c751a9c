using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.ASCIILoader
{
    public class FileLoadersFolderTests
    {
        /// <summary>
        /// The build puts the loader plug-ins into FileLoaders beside the main program, where its
        /// RecordingLoaderManager looks for IRecordingLoader types.
        /// </summary>
        [Fact]
        public void TheBuildPutsEveryLoaderIntoTheMainProgramsFileLoadersFolder()
        {
            string folder = Path.Combine(Main.MainProgram.BuildFolder(), "FileLoaders");

            var loaders = Directory.GetFiles(folder, "*.dll")
                .SelectMany(f => Assembly.LoadFrom(f).GetExportedTypes())
                .Where(t => typeof(IRecordingLoader).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => ((IRecordingLoader)Activator.CreateInstance(t)).Extension)
                .OrderBy(e => e);

            Assert.Equal(new[] { "ASC", "Bin", "CSV" }, loaders);
        }
    }
}
