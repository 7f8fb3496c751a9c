namespace Perception.PowerWizard
{
    /// <summary>
    /// An entry of a property page's drop-down list: the object it stands for and the text shown.
    /// </summary>
    internal class ComboItem<T>
    {
        internal ComboItem(T value, string text)
        {
            Value = value;
            Text = text;
        }

        internal T Value { get; }

        internal string Text { get; }

        public override string ToString() => Text ?? string.Empty;
    }
}
