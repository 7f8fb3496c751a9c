/*
 * A readout line with an empty prefix and no colour that reports IsSingleLine; Clone uses the
 * private copy constructor, so the copy keeps this type and IsSingleLine stays true.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// A line holding only its value.
    /// </summary>
    public class SimpleReadoutGroupItem : ReadoutGroupItem
    {
        public SimpleReadoutGroupItem(Guid key, string value, int order)
            : base(key, string.Empty, value, order, null)
        {
        }

        private SimpleReadoutGroupItem(SimpleReadoutGroupItem other)
            : base(other)
        {
        }

        public override bool IsSingleLine { get { return true; } }

        public override object Clone()
        {
            return new SimpleReadoutGroupItem(this);
        }
    }
}
