namespace Perception.PluginManager
{
    /// <summary>The delegates of the plug-in manager.</summary>
    public static class Delegates
    {
        public delegate bool BoolDelegate(object data);
    }
}
