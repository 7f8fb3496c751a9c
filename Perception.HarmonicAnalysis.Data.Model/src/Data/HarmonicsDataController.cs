using Perception.HarmonicAnalysis.Data.Interfaces;
using Perception.DataSrc.Core.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model.Data
{
	/// <summary>
	/// Harmonics data controller.
	/// </summary>
	class HarmonicsDataController : DataController
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="HarmonicsDataController"/> class.
        /// </summary>
        /// <param name="layout">Associated Layout object.</param>
        /// <param name="provider">Data source provider.</param>
        public HarmonicsDataController( IHADisplayLayout layout, IPoolEntryProvider provider)
        : base( layout, provider)
        {
        }
        #region DataController overrides

        /// <summary>
        /// Creates a new linked data item for specified IHATrace object.
        /// </summary>
        /// <param name="item">Item to create the link for.</param>
        /// <param name="provider">Pool provider to use to get pool item from.</param>
        internal override IHarmonicsTraceDataLink CreateLinkedItem( IHATrace item, IPoolEntryProvider provider)
        {
            // Every call returns a new link, so calling it twice for one trace gives two separate
            // links. The link gets the provider passed to this call, which may differ from the one
            // given to the constructor.
            return new HarmonicsTraceDataLink( item, provider);
        }
        #endregion // DataController overrides
    }
}
