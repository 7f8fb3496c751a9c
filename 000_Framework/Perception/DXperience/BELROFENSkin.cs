namespace Perception.DXperience
{
    /// <summary>The program's skin.</summary>
    public static class BELROFENSkin
    {
        public static string SelectedSkin { get; set; } = "BELROFEN";
    }
}
