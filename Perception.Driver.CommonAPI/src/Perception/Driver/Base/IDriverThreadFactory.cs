/*
 * Creates a driver worker thread for the given start code and purpose.
 */
using System.Threading;

namespace Perception.Driver.Base
{
    public interface IDriverThreadFactory
    {
        Thread CreateThread(ThreadStart start, string purpose);
    }
}
