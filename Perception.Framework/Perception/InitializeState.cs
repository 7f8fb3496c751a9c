namespace Perception
{
    /// <summary>How far a sheet got in Initialize(IProgram): the state it hands back to the program.</summary>
    public enum InitializeState
    {
        Off = 0,
        Ready = 1,
        NeedsConfiguration = 2,
        Running = 3,
        Initialized = 4,
        PostLoading = 5,
        Done = 6,
        Terminate = 7,
    }
}
