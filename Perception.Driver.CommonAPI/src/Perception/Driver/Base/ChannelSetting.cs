namespace Perception.Driver.Base
{
    /// <summary>
    /// One channel setting with its conflict flag (non-zero when the hardware disagrees).
    /// </summary>
    public class ChannelSetting<T>
    {
        public T Value;
        public int Conflict;
    }
}
