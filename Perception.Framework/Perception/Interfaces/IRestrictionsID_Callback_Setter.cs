namespace Perception.Interfaces
{
    /// <summary>A component told whom to ask for its restriction ID base.</summary>
    public interface IRestrictionsID_Callback_Setter
    {
        IRestrictionsID_Callback RestrictionsID_Callback { get; set; }
    }
}
