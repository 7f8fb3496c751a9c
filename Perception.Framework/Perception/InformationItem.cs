namespace Perception
{
    /// <summary>The items a sheet type tells about itself through its ISheetInfoRetriever.</summary>
    public enum InformationItem
    {
        Description = 0,
        _Description = 1,
        SHEET_DESCRIPTION = 2,
        InformationItemDescription = 3,
        InformationItemLockedInHelpSubsystems = 4,
        IDs = 5,
        Restrictions = 6,
        BaseRestrictions = 7,
        ChannelUsage = 8,
        SupportedRecorders = 9,
        UserKeys = 10,
        COMPATIBLE_SOLUTIONS = 11,
        INCOMPATIBLE_SOLUTIONS = 12,
    }
}
