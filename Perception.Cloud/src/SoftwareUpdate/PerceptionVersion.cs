namespace Perception.Cloud.SoftwareUpdate
{
    /// <summary>
    /// The version of the software an update check is made for (IUpdateCheckCallback.CurrentVersion). The update
    /// contracts have no implementation and no caller, so nothing reads its parts yet.
    /// </summary>
    public class PerceptionVersion
    {
    }
}
