namespace Perception.Interfaces
{
    /// <summary>The menu and control restrictions of the definer mode.</summary>
    public interface IRestrictionsManager
    {
        bool IsRestricted(string name);
        RestrictionsPassword RestrictionsPassword { get; }
        bool SaveRestrictionsPassword();

        /// <summary>Whether any command or control is restricted.</summary>
        bool ContainsRestrictions { get; }

        /// <summary>The right the user has on the control of that restriction ID.</summary>
        RestrictionsType GetRestriction(int restrictionID);
    }
}
