/*
 * Names six ways of comparing one value with another, with no explicit underlying numbers
 * assigned.
 */
namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// A comparision operator.
    /// </summary>
    internal enum ComparisionOperator
    {
        Equals,
        DoesNotEqual,
        IsGreaterThan,
        IsGreaterThanOrEqualTo,
        IsLessThan,
        IsLessThanOrEqualTo,
    }
}
