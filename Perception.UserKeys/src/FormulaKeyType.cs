namespace Perception.UserKeys
{
    // Kind of action of a formula key
    public enum FormulaKeyType
    {
        /// <summary>
        /// Formula is the default value, since it is the first member.
        /// </summary>
        Formula,
        CustomKeyAction
    }
}
