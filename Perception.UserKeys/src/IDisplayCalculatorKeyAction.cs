namespace Perception.UserKeys
{
    /// <summary>
    /// Interface that all new display calculator key actions must implement.
    /// Key actions will be shown in the drop down list of custom key actions.
    /// </summary>
    public interface IDisplayCalculatorKeyAction : IBaseKeyAction
    {
        /// <summary>
        /// Takes the concrete DisplayCalculatorKeyActionInfo class, not its interface.
        /// </summary>
        void DoKeyAction(DisplayCalculatorKeyActionInfo KeyActionInfo);
    }
}
