/*
 * Gives a formula key action its data source name and its formula.
 */
namespace Perception.UserKeys
{
    public interface IFormulaKeyActionInfo : IBaseKeyActionInfo
    {
        string DatasourceName { set; get; }
        string Formula { set; get; }
    }
}
