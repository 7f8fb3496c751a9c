namespace Perception.DXperience
{
    /// <summary>The commands every user sheet offers.</summary>
    public enum CommonOption
    {
        PrintOption = 0,
        CutOption = 1,
        CopyOption = 2,
        PasteOption = 3,
        CopyToOption = 4,
        PasteFromOption = 5,
    }
}
