namespace Perception.PowerWizard
{
    /// <summary>
    /// A yes/no choice offered in a combo box under a text of its own.
    /// </summary>
    internal class ComboBoxBooleanFormatter
    {
        public ComboBoxBooleanFormatter(bool value, string userFriendlyText)
        {
            Value = value;
            UserFriendlyText = userFriendlyText;
        }

        internal bool Value { get; set; }

        internal string UserFriendlyText { get; set; }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
}
