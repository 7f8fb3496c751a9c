using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
    /// <summary>
    /// Each PNRF contains a linearization (graph) stream, which contain a list of numerator and denominator poles and zeros.
    ///
    /// This class supports the merging of this information.
    /// </summary>
    internal class LinearizationMerger : VariableSizeMerger<LinearizationMerger.LinearizationElement>
    {
        public LinearizationMerger(NSSStorageHelper adminStorage)
        : base (adminStorage)
        {

        }

        #region Merger overrides

        internal override string StreamName { get { return PNRFNames.Linearization; } }

        #endregion

        #region Element class(es)

        /// <summary>
        /// This is a specialization of GenericElement applying to Linearization V3 streams.
        ///
        /// This element is used to support keeping track of whether we are spliiting
        /// on adjacent files, etc.
        /// </summary>
        internal class LinearizationElement : MergableElement
        {
            public LinearizationElement()
            {

            }

            #region Properties

            /// <summary>
            /// Read the linearization id from the element buffer
            /// </summary>
            private int LinearizationID { get { return GetInt32(4); } }

            #endregion


            public override int CompareTo(object other)
            {
                LinearizationElement element = other as LinearizationElement;

                return LinearizationID.CompareTo(element.LinearizationID);
            }

        }



        #endregion
    }
}
