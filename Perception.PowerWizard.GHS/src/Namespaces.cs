// This project's files name these namespaces in using lines but take no type from them;
// declared here so the usings resolve.
namespace Perception.ILO.Interops.Engine { }
namespace Perception.ILO.ValueObjects { }
namespace Perception.Core.Formatting { }
namespace Perception.Core.Xml { }
namespace Perception.Core.Threading { }
namespace Perception.SystemDossier { }
namespace Perception.EngineCommon.EngineOrderCodes { }
namespace Perception.PowerWizard.Data.PowerConfiguration { }
namespace PerceptionResources { }
namespace Perception.PowerWizard.GHS.Layers.Interfaces { }
namespace Perception.FormulaDatabase.Interfaces { }
namespace Perception.FormulaDatabase.StandardFunctions.SensorFunctions { }

namespace Perception.PowerWizard.Data
{
    // GHSIdentification.cs names this class in a using alias only; nothing is called on it.
    internal static class ArrayExtension { }
}
