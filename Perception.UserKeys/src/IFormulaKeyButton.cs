/*
 * Adds a key type that picks formula or custom key action, plus the settings for each.
 */
namespace Perception.UserKeys
{
    public interface IFormulaKeyButton : IBaseKeyButton
    {
        FormulaKeyType KeyType { set; get; }

        string Formula  { set; get; }
        string CustomKeyAction  { set; get; }
        
        string XMLCustomKeyActionConfiguration { set; get; }
    }
}
