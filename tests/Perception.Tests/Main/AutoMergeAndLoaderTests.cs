/*
 * Tests the auto-merge part of the main program and the finding of recording-loader plug-ins. One
 * test sends requests to the AutoMerge topic through a GenericRPCController. Others drive a
 * RecordingsMerger and AutoMergeHandler instances: the handler's event methods are non-public, so
 * Call invokes them by name through reflection, and the private waiting list m_AddedRecordings is
 * read the same way. Each test that creates a handler disposes it in a finally block, and the
 * storage test also puts back the setting and disk location it changes. The last test walks up
 * from the test output folder to the Perception folder and starts a plug-in manager on its
 * FileLoaders folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Perception.AutoMerge;
using Perception.ILO.Engine;
using Perception.PluginManager;
using Perception.RPC_Callback;
using PerceptionCommon;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.Main
{
    public class AutoMergeAndLoaderTests
    {
        [Fact]
        public void TheAutoMergeTopicAnswersItsStatusRemotely()
        {
            // The global manager must already hold its auto-merge handler; the requests below go
            // to the AutoMerge topic by name.
            Assert.NotNull(GlobalManager.Instance.AutoMergeHandler);
            var controller = new GenericRPCController(RPC_CallbackManager.Instance);
            string status;
            Assert.Equal(RPC_CallbackResult.Succeeded, controller.ExecuteRequest("AutoMerge", "GetStatus", out status));
            // No merge is started in this test, so the reported status is expected to be "None".
            Assert.Equal("None", status);
            // A request the topic does not know is NotSupported, while a topic name that does not
            // exist is an InvalidArgument.
            Assert.Equal(RPC_CallbackResult.NotSupported, controller.ExecuteRequest("AutoMerge", "Dispose", out status));
            Assert.Equal(RPC_CallbackResult.InvalidArgument, controller.ExecuteRequest("NoTopic", "GetStatus", out status));
        }

        [Fact]
        public void AMergeThatEndsAtOnceIsReportedFinishedOnce()
        {
            string folder = Main.MainProgram.TempFolder();
            // Twenty rounds, each with its own recording name and output file, give a second
            // finished report many chances to show.
            for (int i = 0; i < 20; i++)
            {
                int finished = 0;
                var merger = new RecordingsMerger { RecordingName = "r" + i };
                // Interlocked keeps the count exact if the event is raised on another thread.
                merger.MergeFinished += (sender, e) => Interlocked.Increment(ref finished);
                // No files to merge: the merge fails at once.
                merger.Merge(new List<string>(), Path.Combine(folder, "merged" + i + ".pNRF"));
                // Waits at most 5000 ms for the first report; if none comes, finished stays 0 and
                // the assertion fails. The 20 ms sleep lets a second report arrive before the
                // count is checked.
                SpinWait.SpinUntil(() => finished > 0, 5000);
                Thread.Sleep(20);
                Assert.Equal(1, finished);
            }
        }

        [Fact]
        public void AFileThatIsNotTheActiveRecordingWaitsOnceHoweverManyRecordingsAreOpened()
        {
            var handler = new AutoMergeHandler(null);
            try
            {
                var folder = new RmArchiveFolder("MF1_Data", Main.MainProgram.TempFolder(), RmArchiveFolderType.ftMainFrame);
                var recording = new RmRecording(Path.Combine(folder.Path, "Other.pnrf"), folder);
                // Other.pnrf is added to a mainframe archive folder, which puts it on the
                // handler's waiting list.
                Call(handler, "Folder_RecordingAdded", folder, recording);
                // Each opened recording checks the waiting files again; none matches the active one.
                for (int i = 0; i < 3; i++)
                    Call(handler, "OpenRecordings_RecordingOpened", null, "Reference.pnrf", "Reference");

                // After three openings the waiting list must hold the recording exactly once.
                var waiting = (List<RmRecording>)typeof(AutoMergeHandler).GetField("m_AddedRecordings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
                Assert.Equal(new[] { recording }, waiting);
            }
            finally
            {
                ((System.IDisposable)handler).Dispose();
            }
        }

        [Fact]
        public void StorageStoppingWithoutAnActiveRecordingLeavesTheMergeAlone()
        {
            var handler = new AutoMergeHandler(null);
            // The disk location and the stored AutoMergeStorageEnabled value are saved so that the
            // finally block can restore both.
            var recordingSetup = CtrlAcquisitionSystemFactory.Create().AcquisitionSetup.RecordingSetup;
            CtrlDiskLocation location = recordingSetup.DiskLocation;
            bool enabled = Perception.Properties.Settings.Default.AutoMergeStorageEnabled;
            try
            {
                // Auto merge is on for a mainframe recording, and no recording is open as the active one.
                recordingSetup.DiskLocation = CtrlDiskLocation.ltMainFrameServer;
                Perception.Properties.Settings.Default.AutoMergeStorageEnabled = true;
                Assert.Null(Perception.Common.RecordingHelper.GetActiveRecording());

                // Storage turning inactive with no active recording must not throw; Invoke would
                // surface any exception as a TargetInvocationException.
                Call(handler, "GroupAll_StorageActiveChanged", null, false);
            }
            finally
            {
                Perception.Properties.Settings.Default.AutoMergeStorageEnabled = enabled;
                recordingSetup.DiskLocation = location;
                ((System.IDisposable)handler).Dispose();
            }
        }

        private static void Call(AutoMergeHandler handler, string method, params object[] arguments)
        {
            // GetMethod returns null for a wrong name, so a misspelt method ends in a
            // NullReferenceException rather than a silent pass.
            typeof(AutoMergeHandler).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handler, arguments);
        }

        [Fact]
        public void TheLoaderPlugInsBesideTheProgramAreFound()
        {
            // The build puts the loaders into FileLoaders beside the main program (Perception/bin/<configuration>).
            var output = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            DirectoryInfo root = output;
            // root becomes null if no parent holds a Perception folder, and the assertion below
            // then fails.
            while (root != null && !Directory.Exists(Path.Combine(root.FullName, "Perception")))
                root = root.Parent;
            Assert.NotNull(root);
            // output.Name is the configuration folder; for example, tests built to bin/Debug look
            // in Perception/bin/Debug/FileLoaders.
            var manager = new PluginManager<IRecordingLoader>(Path.Combine(root.FullName, "Perception", "bin", output.Name, "FileLoaders"));
            manager.Start();
            var loaders = manager.CreateAll();
            Assert.NotEmpty(loaders);
            // At least one created loader must report a file extension.
            Assert.Contains(loaders, l => l.Extension != null);
        }
    }
}
