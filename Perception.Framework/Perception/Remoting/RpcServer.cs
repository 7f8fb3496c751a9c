using System;

namespace Perception.Remoting
{
    /// <summary>The remote control server. It runs only when started (RemotingServerRpcAutoStart or on request).</summary>
    public class RpcServer : IDisposable
    {
        private static RpcServer s_instance;

        public static RpcServer Instance
        {
            get { return s_instance ?? (s_instance = new RpcServer()); }
        }

        public bool IsRunning { get; private set; }

        public void Start()
        {
            IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void Dispose()
        {
            Stop();
            s_instance = null;
        }
    }
}
