using System.Collections.Generic;

namespace Perception.Common
{
    /// <summary>
    /// Keeps what blocks the program's start/stop of work (e.g. a workbench being saved, an export running),
    /// each block by its owner with a reason, and the clients that are told when the program may start.
    /// </summary>
    public class StartManager
    {
        private static readonly StartManager s_instance = new StartManager();
        private readonly Dictionary<object, string> _blocks = new Dictionary<object, string>();
        private readonly List<IStartClient> _clients = new List<IStartClient>();

        public static StartManager Instance { get { return s_instance; } }

        /// <summary>What the start is waiting for now (e.g. the client being asked), empty when nothing.</summary>
        public string StatusDescription { get; private set; } = string.Empty;

        public event System.Action<string> StatusDescriptionChanged;

        private void SetStatusDescription(string description)
        {
            StatusDescription = description ?? string.Empty;
            StatusDescriptionChanged?.Invoke(StatusDescription);
        }

        public bool IsBlocked
        {
            get { lock (_blocks) return _blocks.Count > 0; }
        }

        /// <summary>The reasons of the blocks now in place.</summary>
        public IList<string> BlockReasons
        {
            get { lock (_blocks) return new List<string>(_blocks.Values); }
        }

        public void Block(object owner, string reason)
        {
            lock (_blocks)
                _blocks[owner] = reason;
        }

        public void Unblock(object owner)
        {
            lock (_blocks)
                _blocks.Remove(owner);
        }

        public void RegisterClient(IStartClient client)
        {
            lock (_clients)
                if (client != null && !_clients.Contains(client))
                    _clients.Add(client);
        }

        public void UnregisterClient(IStartClient client)
        {
            lock (_clients)
                _clients.Remove(client);
        }

        /// <summary>Asks every client whether the program may start; a blocked program may not.</summary>
        public bool CanStart(System.Windows.Forms.IWin32Window owner = null)
        {
            if (IsBlocked)
                return false;
            List<IStartClient> clients;
            lock (_clients)
                clients = new List<IStartClient>(_clients);
            try
            {
                foreach (IStartClient client in clients)
                {
                    SetStatusDescription(client.StatusDescription);
                    string details;
                    if (client.PreStart(owner, out details) != StartCondition.Proceed)
                        return false;
                }
                return true;
            }
            finally
            {
                SetStatusDescription(string.Empty);
            }
        }
    }
}
