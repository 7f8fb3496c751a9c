// Stand-in for the engine's COM type library DataSrcManager: how much of a pool name MakeValidName
// checks.
namespace DataSrcManager
{
    public enum DataManagerValidateName
    {
        NameComplete = 0,
        Normal = 1,
        DM_VALIDATE_UNIQUE = 2,
        DataMan_Valid_PartialName = 4,
        cDataManagerValidateNameAny = 3,
    }
}
