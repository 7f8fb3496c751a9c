using DataSrcManager;
using Perception.Controls.Extended_Controls;

namespace Perception.NavigatorTrees
{
    /// <summary>Entry of a data pool name (or a fixed value) for a setting, the kinds of pool entry it offers set by Filter.</summary>
    public class DataSourceSelector : CUEBannerTextBox
    {
        public PoolEntryType Filter { get; set; }

        /// <summary>A number typed in is a fixed value, not the start of a pool name.</summary>
        public bool BlockSearchResultListOnNumericalInput { get; set; }

        public string DataSourceName
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
