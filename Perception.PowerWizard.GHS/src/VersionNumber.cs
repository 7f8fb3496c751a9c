//****************************************************************************
// Version Definitions / Numbers
//
// InterOps Version Definitions/Numbers
//****************************************************************************
using System;

/// <summary>
/// Holds the shared major/minor prefix, which ends in a dot so that a further version part can be
/// appended directly.
/// </summary>
class VersionNumber
{
    /// <summary>
    /// The prefix used in major/minor
    /// </summary>
    public const string MajorMinorPrefix = "8.94.";     // Format: 8.88.
}
