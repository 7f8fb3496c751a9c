/*
 * Checks how Parameters.TryGetParameterType classifies a command-line argument: an existing file,
 * any other text, an empty string, or a switch beginning with a dash.
 */
using System.IO;
using Perception.Ipc;
using Xunit;

namespace Perception.Tests.Main
{
    public class CommandLineTests
    {
        [Fact]
        public void AnExistingFileIsAFileNameAndAnythingElseNoParameter()
        {
            // The file is actually created, in a fresh temp folder, so its existence is what makes
            // it a file name.
            string file = Path.Combine(MainProgram.TempFolder(), "some.pVWB");
            File.WriteAllText(file, string.Empty);
            ParameterType type;
            Assert.True(Parameters.TryGetParameterType(file, out type));
            Assert.Equal(ParameterType.FileName, type);
            // A name of a file that does not exist is still accepted, with the type None.
            Assert.True(Parameters.TryGetParameterType("no-such-file", out type));
            Assert.Equal(ParameterType.None, type);
            // Only the empty string makes the call return false.
            Assert.False(Parameters.TryGetParameterType(string.Empty, out type));
        }

        [Fact]
        public void ASwitchBeginsWithADash()
        {
            ParameterType type;
            Assert.True(Parameters.TryGetParameterType("-setforeground", out type));
            Assert.Equal(ParameterType.Parameter, type);
        }
    }
}
