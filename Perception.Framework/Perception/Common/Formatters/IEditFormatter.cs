namespace Perception.Common.Formatters
{
    /// <summary>Turns a value into the text an edit control shows.</summary>
    public interface IEditFormatter
    {
        string Format(object value);
    }
}
