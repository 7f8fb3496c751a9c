namespace Perception.Interfaces
{
    /// <summary>Gives the restriction ID base under which a component's menu items are restricted (negative for none).</summary>
    public interface IRestrictionsID_Callback
    {
        int GetRestrictionsID(object component);
    }
}
