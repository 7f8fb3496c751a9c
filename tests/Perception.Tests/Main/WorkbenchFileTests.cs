/*
 * Writes workbench files directly through Nss and reads them back through the global internal
 * workbench's LoadData. The first two tests check named streams within a region, the refusal of
 * plain Save for a predefined region name, false for a missing region and null for a nonexistent
 * file. The last test saves the real workbench with Vwb.Instance. It then checks the acquisition
 * setup XML, and checks the recovery test through a VWBRecoverer subclass pointed at that file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Perception.ILO.Engine;
using Perception.Tests.PowerWizardGHS;
using Xunit;

namespace Perception.Tests.Main
{
    public class WorkbenchFileTests
    {
        [Fact]
        public void AWorkbenchFileKeepsNamedDataButNotUnderARegionsName()
        {
            // Each test uses a fixed file name in the program's temp folder and overwrites it when
            // it runs again.
            string file = Path.Combine(MainProgram.TempFolder(), "data.pVWB");
            // Disposing the Nss closes the file before LoadData opens it.
            using (Nss nss = Nss.CreateNssFile(file))
            {
                Assert.True(nss.SaveEx("Setpoints", "first", new MemoryStream(new byte[] { 1, 2 })));
                Assert.True(nss.SaveEx("Setpoints", "second", new MemoryStream(new byte[] { 3 })));
                // Predefined regions are written through their own overloads only.
                Assert.False(nss.Save("AcquisitionSetup", new MemoryStream(new byte[] { 9 })));
            }

            List<Stream> streams;
            // This overload returns every stream saved under the region. Here the first one in the
            // list is the first one saved.
            Assert.True(GlobalManager.Instance.InternalWorkbench.LoadData(file, "Setpoints", out streams));
            Assert.Equal(2, streams.Count);
            Assert.Equal(new byte[] { 1, 2 }, ((MemoryStream)streams[0]).ToArray());
            // An unknown region gives false instead of an empty list.
            Assert.False(GlobalManager.Instance.InternalWorkbench.LoadData(file, "Missing", out streams));
            // Opening a file that does not exist yields null rather than an exception.
            Assert.Null(Nss.OpenNssFile(Path.Combine(Path.GetDirectoryName(file), "none.pVWB")));
        }

        [Fact]
        public void SavingAStreamKeepsTheSetpointsStreamOfItsRegion()
        {
            string file = Path.Combine(MainProgram.TempFolder(), "setpoints.pVWB");
            using (Nss nss = Nss.CreateNssFile(file))
            {
                Assert.True(nss.SaveEx("PowerWizard", "Setpoints", new MemoryStream(new byte[] { 1 })));
                Assert.True(nss.SaveEx("PowerWizard", "Setup", new MemoryStream(new byte[] { 2 })));
            }

            List<Stream> streams;
            Assert.True(GlobalManager.Instance.InternalWorkbench.LoadData(file, "PowerWizard", out streams));
            // The order of the streams is not asserted here. Each stream holds one byte, so the
            // bytes are sorted to 1 and 2 before comparing.
            Assert.Equal(new[] { 1, 2 }, streams.Select(s => (int)((MemoryStream)s).ToArray().Single()).OrderBy(b => b));
        }

        /// <summary>
        /// A workbench saved with the regions its callers ask for holds the engine's acquisition setup as the power wizard
        /// reads it (the channels of the ePowerGroup's recorders), and the settings and report template info that the
        /// recovery check reads.
        /// </summary>
        [Fact]
        public void AWorkbenchSavedWithItsRegionsHoldsTheAcquisitionSetupAndPassesTheRecoveryCheck()
        {
            string file = Path.Combine(MainProgram.TempFolder(), "regions.pVWB");
            // The group is added to the factory's shared groups and removed after saving, so later
            // tests do not meet it.
            CtrlGroups groups = CtrlAcquisitionSystemFactory.Create().Groups;
            CtrlGroup group = groups.CreateGroup("ePowerGroup");
            using (var engine = new GHSEngineFixture())
            {
                group.Recorders.Add(GHSEngineFixture.AddM003Recorder(engine.AddMainframe("Bench")));
                // Saving happens while the engine fixture is alive, so the recorder's mainframe
                // "Bench" is still part of the setup.
                Vwb.Instance.SaveAs(file, NssRegion.eAllExceptData);
                groups.RemoveGroup(group);
            }

            Stream stream;
            // The single-stream overload reads the region's one acquisition setup stream.
            Assert.True(GlobalManager.Instance.InternalWorkbench.LoadData(file, NssRegion.AcquisitionSetup, out stream));
            var settings = new XmlDocument();
            settings.Load(stream);
            // Selects the channel names of the recorder on mainframe Bench within the ePowerGroup
            // group. The M003 recorder is expected to contribute six channels, A01 to A06.
            XmlNodeList channels = settings.SelectNodes("/AcquisitionSystem/Groups/Group[Name='ePowerGroup']/Recorders/Recorder[MainframeData/Name='Bench']/Channels/Channel/Common/Name");
            Assert.Equal(new[] { "A01", "A02", "A03", "A04", "A05", "A06" }, channels.Cast<XmlNode>().Select(n => n.InnerText));
            Assert.True(new RecoveryFrom(file).RecoveryValid);
        }

        /// <summary>
        /// Overrides only RecoveryFile, so the recoverer's validity check runs against the test's
        /// workbench file.
        /// </summary>
        private class RecoveryFrom : VWBRecoverer
        {
            private readonly string _file;

            public RecoveryFrom(string file)
            {
                _file = file;
            }

            internal override string RecoveryFile
            {
                get { return _file; }
            }
        }
    }
}
