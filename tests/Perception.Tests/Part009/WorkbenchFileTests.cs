using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Perception.Tests.Part009
{
    public class WorkbenchFileTests
    {
        [Fact]
        public void AWorkbenchFileKeepsNamedDataButNotUnderARegionsName()
        {
            string file = Path.Combine(MainProgram.TempFolder(), "data.pVWB");
            using (Nss nss = Nss.CreateNssFile(file))
            {
                Assert.True(nss.SaveEx("Setpoints", "first", new MemoryStream(new byte[] { 1, 2 })));
                Assert.True(nss.SaveEx("Setpoints", "second", new MemoryStream(new byte[] { 3 })));
                // Predefined regions are written through their own overloads only.
                Assert.False(nss.Save("AcquisitionSetup", new MemoryStream(new byte[] { 9 })));
            }

            List<Stream> streams;
            Assert.True(GlobalManager.Instance.InternalWorkbench.LoadData(file, "Setpoints", out streams));
            Assert.Equal(2, streams.Count);
            Assert.Equal(new byte[] { 1, 2 }, ((MemoryStream)streams[0]).ToArray());
            Assert.False(GlobalManager.Instance.InternalWorkbench.LoadData(file, "Missing", out streams));
            Assert.Null(Nss.OpenNssFile(Path.Combine(Path.GetDirectoryName(file), "none.pVWB")));
        }
    }
}
