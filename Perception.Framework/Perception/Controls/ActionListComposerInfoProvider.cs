using System.Collections.Generic;
using Perception.Controls.Search;

namespace Perception.Controls
{
    /// <summary>What an ActionListComposer asks its owner: the actions a search finds, new actions, their names.</summary>
    public interface ActionListComposerInfoProvider
    {
        List<ISearchControlResultObject> GetObjects(string query);
        object CreateAction(ISearchControlResultObject action);
        bool IsMovableAction(object action);
        string GetActionName(object action);
        string GetActionDescription(object action);
    }
}
