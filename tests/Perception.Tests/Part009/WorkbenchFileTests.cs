using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Perception.Tests.Part009
{
    public class WorkbenchFileTests
    {
        [Theory]
        [InlineData("bench.pVWB")]
        [InlineData("bench.cVWB")]
        public void ASavedWorkbenchOpensAgainWithItsLayout(string name)
        {
            string file = Path.Combine(MainProgram.TempFolder(), name);
            MainProgram.OnUIThread(() =>
            {
                Workbench workbench = GlobalManager.Instance.InternalWorkbench;
                MainProgram.Workbook.UserName = "Bench A";
                workbench.SaveInto(file);
                MainProgram.Workbook.UserName = "changed";

                workbench.Open(file);

                var primary = (Workbook)workbench.PrimaryWorkbook;
                Assert.Equal("Bench A", primary.UserName);
                Assert.Equal(file, workbench.CurrentVwb);
            });
        }

        [Fact]
        public void RevertGoesBackToTheWorkbenchAsOpened()
        {
            string file = Path.Combine(MainProgram.TempFolder(), "revert.pVWB");
            MainProgram.OnUIThread(() =>
            {
                Workbench workbench = GlobalManager.Instance.InternalWorkbench;
                MainProgram.Workbook.UserName = "as opened";
                workbench.SaveInto(file);
                workbench.Open(file);

                ((Workbook)workbench.PrimaryWorkbook).UserName = "edited";
                workbench.SaveInto(file);

                workbench.Revert(null);

                Assert.Equal("as opened", ((Workbook)workbench.PrimaryWorkbook).UserName);
                Assert.Equal(file, workbench.CurrentVwb);
            });
        }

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
