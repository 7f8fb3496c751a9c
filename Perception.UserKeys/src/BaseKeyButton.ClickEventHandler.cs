/*
 * Signature for key button click handlers, passing the clicked button and an index.
 */
using System.Windows.Forms;

namespace Perception.UserKeys
{
    public delegate void ButtonClickEventHandler(BaseKeyButton sender, int nIndex);
}
