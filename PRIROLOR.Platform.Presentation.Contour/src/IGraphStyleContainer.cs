/*
 * An empty marker interface that gives implementers no members to provide.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    public interface IGraphStyleContainer { }
}
