namespace Perception.UserKeys
{
    /// <summary>
    /// Interface that all new custom key actions must implement.
    /// Key actions will be shown in the drop down list of custom key actions.
    /// </summary>
    public interface IFormulaKeyAction : IBaseKeyAction
    {
        /// <summary>
        /// Takes the concrete FormulaKeyActionInfo class, not its interface.
        /// </summary>
        void DoKeyAction(FormulaKeyActionInfo KeyActionInfo);
    }
}
