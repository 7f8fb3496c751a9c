namespace Perception.Recording.Loader.ASCII
{
    /// <summary>
    /// The header layouts the readers handle; fiUnknown is a file of none of them.
    /// </summary>
    public enum ASCIIFiletype
    {
        fiUnknown,
        fiPerception,
        fiDataNoHeader,
        fiCatman,
        fiTDG
    }
}
