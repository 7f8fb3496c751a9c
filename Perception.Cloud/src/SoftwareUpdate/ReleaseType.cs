using System;
using System.ComponentModel;
using Perception.Cloud.Interfaces;

namespace Perception.Cloud.SoftwareUpdate
{
    /// <summary>
    /// Software update release type
    /// </summary>
    [Flags]
    public enum ReleaseType
    {
        /// <summary>
        /// Single bits are hidden from IntelliSense. Callers should use the combined values below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ReleaseBit = 1,
        [EditorBrowsable(EditorBrowsableState.Never)]
        FeaturePreviewBit = 1 << 1,
        [EditorBrowsable(EditorBrowsableState.Never)]
        BetaBit = 1 << 2,
        /// <summary>
        /// Not part of Release, FeaturePreview or Beta.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        TestBit = 1 << 15,

        /// <summary>
        /// For release version, accept all release version updates
        /// </summary>
        Release = ReleaseBit,
        /// <summary>
        /// For feature preview version, accept feature preview or release updates
        /// </summary>
        FeaturePreview = Release | FeaturePreviewBit,
        /// <summary>
        /// For beta version, accept all Release, FeaturePreview and Beta versions
        /// </summary>
        Beta = Release | FeaturePreview | BetaBit,
    }
}
