namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Interface for a class that handles comments.
    /// </summary>
    public interface IPWCommentHandler
    {
        /// <summary>
        /// A comment attached to the instance implementing this interface.
        /// </summary>
        string Comment { get; set; }
    }
}
