namespace Perception.PluginManager.Delegates
{
    /// <summary>A yes/no question about a plug-in (its assembly is handed in).</summary>
    public delegate bool BoolDelegate(object Data);
}
