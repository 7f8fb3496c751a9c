namespace Perception.UserKeys
{
    /// <summary>
    /// Interface that all new custom key actions must implement.
    /// Key actions will be shown in the drop down list of custom key actions.
    /// </summary>
    public interface IDisplayCursorKeyAction : IBaseKeyAction
    {
        /// <summary>
        /// Takes the concrete DisplayCursorKeyActionInfo class, not its interface.
        /// </summary>
        void DoKeyAction(DisplayCursorKeyActionInfo KeyActionInfo);
    }
}
