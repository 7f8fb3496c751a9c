namespace Perception.RPC_Callback
{
    /// <summary>How a remote call reaches a method: reading a value, writing one, or a command.</summary>
    public enum RPCMethodType
    {
        Get = 0,
        Set = 1,
        Command = 2,
    }
}
