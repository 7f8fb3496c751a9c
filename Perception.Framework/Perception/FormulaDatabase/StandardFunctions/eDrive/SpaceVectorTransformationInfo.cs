namespace Perception.FormulaDatabase.StandardFunctions.eDrive
{
    /// <summary>
    /// The formula function SpaceVectorTransformation: its name as formula text writes it ("@SpaceVectorTransformation ( ... )").
    /// </summary>
    public static class SpaceVectorTransformationInfo
    {
        public static string Name { get { return "SpaceVectorTransformation"; } }
    }
}
