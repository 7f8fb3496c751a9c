using DevExpress.XtraEditors;

namespace Perception.DXperience
{
    /// <summary>The base of the program's forms.</summary>
    public class PerceptionForm : XtraForm
    {
    }
}
