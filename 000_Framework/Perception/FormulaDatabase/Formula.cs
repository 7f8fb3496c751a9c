namespace Perception.FormulaDatabase
{
    /// <summary>One formula of the formula database.</summary>
    public class Formula
    {
        public string PoolEntryName { get; set; }
        public string Text { get; set; }
    }
}
