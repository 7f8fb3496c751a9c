using System.Threading;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Makes the driver's worker threads: background threads named after the driver.
    /// </summary>
    public class DriverThreadFactory : IDriverThreadFactory
    {
        private readonly string m_sDriverName;

        public DriverThreadFactory(string driverName)
        {
            m_sDriverName = driverName;
        }

        public Thread CreateThread(ThreadStart start, string purpose)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Name = m_sDriverName + ": " + purpose;
            return thread;
        }
    }
}
