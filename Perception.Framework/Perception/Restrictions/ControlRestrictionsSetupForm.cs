using System;
using System.Globalization;

namespace Perception.Restrictions
{
    /// <summary>
    /// Chooses which controls the definer mode restricts: the items of a restriction ID enum (e.g. the power wizard's menu
    /// items, whose tags these are), each restricted under its ID, as the controls read it (IRestrictionsManager.GetRestriction).
    /// </summary>
    public class ControlRestrictionsSetupForm : MenuRestrictionsSetupForm
    {
        public ControlRestrictionsSetupForm(Type restrictionIDs)
            : base("Control restrictions", Enum.GetValues(restrictionIDs), id => Convert.ToInt32(id, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture))
        {
        }
    }
}
