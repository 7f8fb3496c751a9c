using System.Windows.Forms;

namespace Perception.Controls.Extended_Controls
{
    /// <summary>A data grid view painted double-buffered, so scrolling a large grid does not flicker.</summary>
    public class DataGridViewDoubleBuffered : DataGridView
    {
        public DataGridViewDoubleBuffered()
        {
            DoubleBuffered = true;
        }
    }
}
