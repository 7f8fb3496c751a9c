using System;
using System.Collections.Generic;

namespace Perception.UserVariables
{
    /// <summary>The program's user variables: named values (data sources) that components publish and others read by name.</summary>
    public class UserDataSources
    {
        private static readonly UserDataSources s_instance = new UserDataSources();
        private readonly Dictionary<string, NumericalDataSource> _dataSources = new Dictionary<string, NumericalDataSource>(StringComparer.OrdinalIgnoreCase);

        public static UserDataSources Instance
        {
            get { return s_instance; }
        }

        /// <summary>A new numeric user variable under the name (replacing one of that name).</summary>
        public NumericalDataSource CreateNumber(string name, string displayName, bool visible)
        {
            var dataSource = new NumericalDataSource(name, displayName, visible);
            lock (_dataSources)
                _dataSources[name] = dataSource;
            return dataSource;
        }

        public void RemoveDatasource(NumericalDataSource dataSource)
        {
            if (dataSource == null)
                return;
            lock (_dataSources)
            {
                NumericalDataSource held;
                if (_dataSources.TryGetValue(dataSource.Name, out held) && ReferenceEquals(held, dataSource))
                    _dataSources.Remove(dataSource.Name);
            }
        }
    }
}
