namespace Perception.RTFormulaDatabase
{
    /// <summary>Raised by a node of a parsed formula when a source it reads now points elsewhere.</summary>
    public delegate void SourceChangedDelegate();
}
