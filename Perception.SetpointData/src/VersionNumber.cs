using System.Diagnostics.CodeAnalysis;

/// This file is intended to be shared by projects.
/// Note: VersionInfo.cs will be created in the Bin folder. This file is for reference only.

class VersionNumber
{
  // The following field is overwritten as part of building 
  public const string MajorMinorPrefix = "8.94.";
}
