namespace Perception.Interfaces
{
    /// <summary>Takes commands handed over by another start of the program.</summary>
    public interface IRemotableIPC
    {
        void ParseCommandLine(string[] Args, ParameterType HandleType);
    }
}
