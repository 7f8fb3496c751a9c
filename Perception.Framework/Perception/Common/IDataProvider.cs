using System.Collections.Generic;

namespace Perception.Common
{
    /// <summary>The values an editor offers for autocomplete, and their descriptions.</summary>
    public interface IDataProvider
    {
        List<string> GetValuesStartingWith(string strQuery);
        List<string> GetValuesStartingWith(string strQuery, PrefixInfo Info);
        bool IsValueExact(string strName);
        bool IsValueExact(string strName, PrefixInfo Info);
        List<PrefixInfo> GetPrefixes();
        string GetDescription(string strName, PrefixInfo Info);
    }
}
