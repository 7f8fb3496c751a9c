/*
 * Holds a readout's content: a header that raises PropertyChanged only when it really changes, the
 * group collection the providers fill, and a visible information group created with the key
 * InfoGroupKey. Clone builds a new instance through the private copy constructor, which copies the
 * header and clones both the collection and the info group, so the copy holds those clones rather
 * than the originals.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// The content of a readout: a header, the groups the readout providers fill, and the
    /// information group.
    /// </summary>
    public class ReadoutData : IReadoutData
    {
        /// <summary>
        /// Key of the information group.
        /// </summary>
        public static readonly Guid InfoGroupKey = new Guid("5b0c8f40-31a4-5c1e-9a53-6f1b2f0a7e11");

        private string header;

        public ReadoutData()
        {
            this.Groups = new ReadoutGroupCollection();
            // The info group starts visible and takes int.MaxValue, the largest order value any
            // group can have.
            this.InfoGroup = new ReadoutGroup(InfoGroupKey, "Info", int.MaxValue, true);
        }

        private ReadoutData(ReadoutData other)
        {
            this.header = other.header;
            this.Groups = (ReadoutGroupCollection)other.Groups.Clone();
            this.InfoGroup = (IReadoutGroup)other.InfoGroup.Clone();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Header
        {
            get { return this.header; }
            set
            {
                if (value == this.header) return;
                this.header = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Header)));
            }
        }

        public ReadoutGroupCollection Groups { get; private set; }

        public IReadoutGroup InfoGroup { get; private set; }

        public object Clone()
        {
            return new ReadoutData(this);
        }
    }
}
