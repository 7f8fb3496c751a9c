using System.IO;
using Perception.PluginManager;
using Perception.RPC_Callback;
using PerceptionCommon;
using RecordingInterface;
using Xunit;

namespace Perception.Tests.Part009
{
    public class AutoMergeAndLoaderTests
    {
        [Fact]
        public void TheAutoMergeTopicAnswersItsStatusRemotely()
        {
            Assert.NotNull(GlobalManager.Instance.AutoMergeHandler);
            var controller = new GenericRPCController(RPC_CallbackManager.Instance);
            string status;
            Assert.Equal(RPC_CallbackResult.Succeeded, controller.ExecuteRequest("AutoMerge", "GetStatus", out status));
            Assert.Equal("None", status);
            Assert.Equal(RPC_CallbackResult.NotSupported, controller.ExecuteRequest("AutoMerge", "Dispose", out status));
            Assert.Equal(RPC_CallbackResult.InvalidArgument, controller.ExecuteRequest("NoTopic", "GetStatus", out status));
        }

        [Fact]
        public void TheLoaderPlugInsBesideTheProgramAreFound()
        {
            string root = Path.GetDirectoryName(typeof(GlobalManager).Assembly.Location);
            var manager = new PluginManager<IRecordingLoader>(Path.Combine(root, "FileLoaders"));
            manager.Start();
            var loaders = manager.CreateAll();
            Assert.NotEmpty(loaders);
            Assert.Contains(loaders, l => l.Extension != null);
        }
    }
}
