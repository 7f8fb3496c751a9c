/*
 * Groups a key's text, help text, font and alignment together with the container it belongs to;
 * IBaseKeyButton extends this interface.
 */
using System.Drawing;

namespace Perception.UserKeys
{
    /// <summary>
    /// Interface that encapsulates text properties 
    /// </summary>
    public interface ITextProperties
    {
        string                  Text        { set; get; }
        string                  HelpText    { set; get; }

        Font                    Font        { set; get; }
        ContentAlignment        TextAlign   { set; get; }
        
        BaseKeyContainer        KeyContainer { set; get; }
    }
}
