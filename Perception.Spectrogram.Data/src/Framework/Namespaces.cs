// This project's files name these namespaces in using lines (SpectrogramPageDataModel.cs,
// TimeFilteringStrategyViewModel.cs) but take no type from them; declared here so the usings resolve.
namespace Perception.Interfaces.DataChannels { }
namespace Perception.Interfaces.DataSource { }
namespace Perception.Interfaces.SpectralDisplay { }
namespace Perception.Interops { }
namespace PRIROLOR.Platform.Presentation.Contour.Data { }
namespace PRIROLOR.Platform.Presentation.Contour.Plotting.Series { }
