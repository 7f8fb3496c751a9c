/*
 * Supplies value names as a read-only list typed as object, so consumers must cast each item.
 */
using System.Collections.Generic;

namespace Perception.SetpointData.Interfaces
{
    public interface ISetpointsValueNamesProvider
    {
        IReadOnlyList<object> Items { get; }
    }
}
