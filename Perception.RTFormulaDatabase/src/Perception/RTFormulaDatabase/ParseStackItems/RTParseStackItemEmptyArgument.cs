namespace Perception.RTFormulaDatabase.ParseStackItems
{
    #region References


    using global::Perception.ILO.Engine;
    using global::Perception.Win32;

    #endregion // References

    /// <summary>
    /// Marker for an empty argument position. It has no wrapper, sources or channel and is never
    /// kept in an argument list.
    /// </summary>
    internal class RTParseStackItemEmptyArgument : RTParseStackItem
    {
        public RTParseStackItemEmptyArgument() : base(null, null, null, null)
        {
        }

    }

}  // namespace Perception.RTFormulaDatabase.ParseStackItems
