namespace Perception.Interfaces.Help
{
    /// <summary>A control that knows the manual topic about itself.</summary>
    public interface IPerceptionHelp
    {
        HelpTopicType HelpTopic { get; }
    }
}
