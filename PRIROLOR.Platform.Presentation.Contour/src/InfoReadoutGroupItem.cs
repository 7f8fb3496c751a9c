/*
 * A readout line that carries only a key, a value and an order, passing an empty string and null
 * to the base for the rest, reports itself as information, and clones through the base copy
 * constructor.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// An information line.
    /// </summary>
    public class InfoReadoutGroupItem : ReadoutGroupItem
    {
        public InfoReadoutGroupItem(Guid key, string value, int order)
            : base(key, string.Empty, value, order, null)
        {
        }

        private InfoReadoutGroupItem(InfoReadoutGroupItem other)
            : base(other)
        {
        }

        public override bool IsInfo { get { return true; } }

        public override object Clone()
        {
            return new InfoReadoutGroupItem(this);
        }
    }
}
