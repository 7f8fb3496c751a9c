using System.Collections.Generic;

namespace Perception.Controls.Search
{
    /// <summary>What a search control searches: the objects matching a query, and where a picked one is shown.</summary>
    public interface ISearchControlInfoProvider
    {
        List<ISearchControlResultObject> GetObjects(string query);
        ISearchControlResultObject SelectedObject { set; }
        ISearchControlResultObject SelectedListObject { set; }
    }
}
