using System.ComponentModel;
using DevExpress.XtraBars;

namespace Perception.DXperience
{
    /// <summary>The bar manager of a workbook, which knows its main menu bar.</summary>
    public class BarManagerPlus : BarManager
    {
        public BarManagerPlus()
        {
        }

        public BarManagerPlus(IContainer container) : base(container)
        {
        }

        public BarPlus MainMenuPlus { get; set; }
    }
}
