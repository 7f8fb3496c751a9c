namespace Perception
{
    ///<summary>Provides the major and minor prefix of the assembly file version number.</summary>
    internal class VersionNumber
    {
        /// <summary>
        /// The trailing dot lets build numbers be appended straight after the prefix.
        /// </summary>
        public const string MajorMinorPrefix = "8.94.";
    }
}
