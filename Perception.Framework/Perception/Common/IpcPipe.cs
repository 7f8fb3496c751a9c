using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace Perception.Common
{
    /// <summary>
    /// A named pipe between two starts of the program. The server side listens and hands each received line to
    /// ProcessCommand; the client side sends a line to a running server.
    /// </summary>
    public abstract class IpcPipe : IDisposable
    {
        private readonly string _pipeName;
        private readonly bool _server;
        private Thread _listener;
        private volatile bool _stopping;

        protected IpcPipe(string pipeName, bool server)
        {
            _pipeName = pipeName;
            _server = server;
            if (server)
            {
                // Background thread, so a listener blocked in WaitForConnection does not keep the
                // process alive.
                _listener = new Thread(Listen) { IsBackground = true, Name = "IPC " + pipeName };
                _listener.Start();
            }
        }

        /// <summary>
        /// Called on the listener thread, once per non-empty received line.
        /// </summary>
        protected abstract string ProcessCommand(string command);

        /// <summary>Sends a command to the running server; false when none answers within the time.</summary>
        public bool SendCommand(string command, int timeoutMilliseconds = 1000)
        {
            // Only the client side may send.
            if (_server)
                throw new InvalidOperationException("The server side does not send.");
            try
            {
                using (var client = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut))
                {
                    // Throws TimeoutException when no server accepts within the time; that is
                    // returned as false.
                    client.Connect(timeoutMilliseconds);
                    // Each command ends with a newline for the server's ReadLine; a command
                    // containing a newline arrives as two commands.
                    byte[] bytes = Encoding.UTF8.GetBytes(command + "\n");
                    client.Write(bytes, 0, bytes.Length);
                    client.Flush();
                    return true;
                }
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (IOException)
            {
                return false;
            }
        }

        private void Listen()
        {
            while (!_stopping)
            {
                try
                {
                    // One instance only: while a client is served, another client's Connect waits
                    // and may time out.
                    using (var server = new NamedPipeServerStream(_pipeName, PipeDirection.InOut, 1))
                    {
                        server.WaitForConnection();
                        // Dispose wakes the listener with an empty connection; this check ends the
                        // loop without reading it.
                        if (_stopping)
                            return;
                        using (var reader = new StreamReader(server, Encoding.UTF8))
                        {
                            string line;
                            while ((line = reader.ReadLine()) != null)
                                if (line.Length > 0)
                                    ProcessCommand(line);
                        }
                    }
                }
                catch (IOException)
                {
                    if (_stopping)
                        return;
                    // A short pause before recreating the pipe, so a repeating IO error does not
                    // spin the thread.
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // Only the server has a listener to stop; a second Dispose does nothing.
            if (!_server || _stopping)
                return;
            _stopping = true;
            try
            {
                // Connecting releases WaitForConnection so the listener sees _stopping; a failed
                // connect is ignored.
                using (var wake = new NamedPipeClientStream(".", _pipeName, PipeDirection.InOut))
                    wake.Connect(200);
            }
            catch (Exception)
            {
            }
        }
    }
}
