namespace Perception.UserKeys
{
    /// <summary>What a key hands its key action when it is pressed.</summary>
    public interface IBaseKeyActionInfo
    {
    }
}
