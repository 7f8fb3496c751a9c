// Stand-in for the NSS structured-storage library (Perception.NSS): nssSeekFlags, the origin of a
// stream seek.
namespace Perception.NSS
{
    public enum nssSeekFlags
    {
        NSS_SEEK_SET = 0,
        NSS_SEEK_CUR = 1,
        NSS_SEEK_END = 2,
    }
}
