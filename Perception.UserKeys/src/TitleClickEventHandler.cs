/*
 * Signature for title pane click handlers: the container, the clicked pane and its row.
 */
namespace Perception.UserKeys
{
    public delegate void TitleClickEventHandler(BaseKeyContainer KeyContainer, TitlePane sender, int nRow);
}
