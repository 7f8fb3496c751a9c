namespace Perception.DXperience
{
    /// <summary>The program's skin.</summary>
    public static class BELROFENSkin
    {
        public static string SelectedSkin { get; set; } = "BELROFEN";

        /// <summary>The back colour of the active (selected) item of the skin's lists and panels.</summary>
        public static System.Drawing.Color ActiveItemBackground
        {
            get { return Common.Helpers.ColorHelper.SELDAVIK_MACHINE_BLUE; }
        }
    }
}
