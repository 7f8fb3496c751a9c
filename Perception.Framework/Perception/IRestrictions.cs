namespace Perception
{
    /// <summary>A control that is told the user rights it works under.</summary>
    public interface IRestrictions
    {
        RestrictionsType Restrictions { get; set; }
    }
}
