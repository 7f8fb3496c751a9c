namespace Perception.MU.Interfaces
{
    /// <summary>
    /// The acquisition hardware a measurement uncertainty is calculated for; None when no recorder
    /// is assigned, unknown when it is of no recognised type.
    /// </summary>
    public enum RecorderType
    {
        None,
        GN310,
        GN610,
        GN800,
        ERM,
        RemoteProbe,
        PWII,
        PWIII,
        Recorder,
        unknown,
        Type_SL1000M,
        Type_Scope,
        BDA,
        EXD,
        RT2,
        undefined,
        BipolarRecorder,
        FreqRecorder1_,
        UserDefined,
        NONE = None,
        None_ = None,
        Recorder1 = Recorder,
        RecorderUndefined = undefined,
    }
}
