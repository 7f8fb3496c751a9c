using System.Drawing;
using DevExpress.XtraNavBar;

namespace Perception.Common.Helpers
{
    /// <summary>The program's colours, and the look of its controls in them.</summary>
    public static class ColorHelper
    {
        /// <summary>
        /// FromArgb with three parts gives fully opaque colours (alpha 255).
        /// </summary>
        public static readonly Color SELDAVIK_DARK_BLUE = Color.FromArgb(0, 51, 102);
        public static readonly Color SELDAVIK_NAVY_BLUE = Color.FromArgb(0, 32, 96);
        public static readonly Color SELDAVIK_NEUTRAL_GRAY = Color.FromArgb(230, 230, 230);
        public static readonly Color SELDAVIK_ALARM_YELLOW = Color.FromArgb(255, 204, 0);
        public static readonly Color SELDAVIK_ALARM_RED = Color.FromArgb(204, 0, 0);
        public static readonly Color SELDAVIK_RACING_GREEN = Color.FromArgb(0, 102, 51);
        public static readonly Color SELDAVIK_BABY_BLUE = Color.FromArgb(153, 204, 255);
        public static readonly Color SELDAVIK_MACHINE_BLUE = Color.FromArgb(70, 110, 160);
        public static readonly Color SELDAVIK_LIGHT_BLUE = Color.FromArgb(214, 228, 242);
        public static readonly Color SELDAVIK_SILVER_GRAY = Color.FromArgb(192, 196, 200);

        /// <summary>Gives a side bar the program's colours.</summary>
        public static void SetupNavBarControl(NavBarControl navBar)
        {
            navBar.BackColor = SELDAVIK_LIGHT_BLUE;
            navBar.ForeColor = SELDAVIK_DARK_BLUE;
        }

        /// <summary>Gives a grid the program's colours: gray background, navy column headers and selection.</summary>
        public static void SetupDataGridView(this System.Windows.Forms.DataGridView dataGridView)
        {
            // A null grid is ignored.
            if (dataGridView == null)
                return;
            // Without this, the visual style draws the headers and the header back colour has no
            // effect.
            dataGridView.EnableHeadersVisualStyles = false;
            dataGridView.BackgroundColor = SELDAVIK_NEUTRAL_GRAY;
            dataGridView.ColumnHeadersDefaultCellStyle.BackColor = SELDAVIK_NAVY_BLUE;
            dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dataGridView.DefaultCellStyle.SelectionBackColor = SELDAVIK_NAVY_BLUE;
            dataGridView.DefaultCellStyle.SelectionForeColor = Color.White;
        }
    }

}
