// Stand-in for the NSS library's stream interface (Perception.NSS.INSSStream); every stream is also a COM IStream.
using System.Runtime.InteropServices.ComTypes;

namespace Perception.NSS
{
    public interface INSSStream : IStream
    {
        long Length { get; }
    }
}
