using System;
using System.Collections.Generic;

namespace Perception.Common
{
    /// <summary>Events of the program that any part may follow.</summary>
    public static class GlobalEvents
    {
        /// <summary>Mainframes were replaced by others: pairs of the old and the new mainframe name.</summary>
        public static event Action<IReadOnlyList<Tuple<string, string>>> MainframesReplaced;

        public static void RaiseMainframesReplaced(IReadOnlyList<Tuple<string, string>> replacedMainframes)
        {
            MainframesReplaced?.Invoke(replacedMainframes);
        }
    }
}
