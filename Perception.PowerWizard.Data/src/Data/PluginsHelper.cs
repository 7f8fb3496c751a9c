using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard.Data
{
    /// <summary>
    /// Gathers the Power Wizard plug-ins through MEF: the [Export]s of this assembly and of the
    /// Power Wizard plug-in assemblies (Perception.PowerWizard.*.dll) beside it, e.g. the
    /// measurement methods, hardware providers, comment handlers and data source managers.
    /// </summary>
    internal class PluginsHelper
    {
        internal const string PluginSearchPattern = "Perception.PowerWizard.*.dll";

        public PluginsHelper()
        {
            var catalog = new AggregateCatalog();
            string folder = Path.GetDirectoryName(typeof(PluginsHelper).Assembly.Location);
            catalog.Catalogs.Add(new AssemblyCatalog(typeof(PluginsHelper).Assembly));
            foreach (string file in Directory.GetFiles(folder, PluginSearchPattern))
            {
                if (string.Equals(Path.GetFullPath(file), Path.GetFullPath(typeof(PluginsHelper).Assembly.Location), System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                catalog.Catalogs.Add(new AssemblyCatalog(file));
            }
            var container = new CompositionContainer(catalog);
            container.ComposeParts(this);
        }

        [ImportMany]
        public IEnumerable<IPWMeasurementMethodInfo> MeasurementMethods { get; set; }

        [ImportMany]
        public IEnumerable<IPWHardwareProvider> HardwareProviders { get; set; }

        [ImportMany]
        public IEnumerable<IPWCommentHandler> CommentHandler { get; set; }

        [ImportMany]
        public IEnumerable<IPWDataSourceManager> DataSourceManagers { get; set; }
    }
}
