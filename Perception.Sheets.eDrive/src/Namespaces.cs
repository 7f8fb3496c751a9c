// This project's files name these namespaces in using lines (eDriveSetupSheet.cs) but take no type from them;
// declared here so the usings resolve.
namespace Perception.Common.EventArgs { }
namespace Perception.XmlTools.Enumerations { }
namespace Perception.ILO.Power { }
