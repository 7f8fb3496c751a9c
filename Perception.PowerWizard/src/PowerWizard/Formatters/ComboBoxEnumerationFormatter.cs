namespace Perception.PowerWizard
{
    /// <summary>
    /// An enumeration value offered in a combo box under a text of its own.
    /// </summary>
    internal class ComboBoxEnumerationFormatter<T>
    {
        public ComboBoxEnumerationFormatter(T value, string userFriendlyText)
        {
            Value = value;
            UserFriendlyText = userFriendlyText;
        }

        internal T Value { get; set; }

        internal string UserFriendlyText { get; set; }

        public override string ToString()
        {
            return UserFriendlyText;
        }
    }
}
