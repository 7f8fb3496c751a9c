namespace Perception.FormulaDatabase
{
    /// <summary>One line of the formula database: a named formula expression with its units.</summary>
    public class Formula
    {
        public string Name { get; set; } = string.Empty;
        public string Expression { get; set; } = string.Empty;
        public string Units { get; set; } = string.Empty;

        /// <summary>The line of the formula in its database, 1-based.</summary>
        public int LineNumber { get; internal set; }

        /// <summary>The name the formula's result has in the data pool ("Formula." and its name); empty without a name.</summary>
        public string PoolEntryName
        {
            get { return string.IsNullOrEmpty(Name) ? string.Empty : "Formula." + Name; }
        }
    }
}
