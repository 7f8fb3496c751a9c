/*
 * A readout line with an empty prefix and no colour whose IsWarning is true; Clone goes through
 * the private copy constructor, so the copy is still a warning line.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;

    /// <summary>
    /// A warning line.
    /// </summary>
    public class WarningReadoutGroupItem : ReadoutGroupItem
    {
        public WarningReadoutGroupItem(Guid key, string value, int order)
            : base(key, string.Empty, value, order, null)
        {
        }

        private WarningReadoutGroupItem(WarningReadoutGroupItem other)
            : base(other)
        {
        }

        public override bool IsWarning { get { return true; } }

        public override object Clone()
        {
            return new WarningReadoutGroupItem(this);
        }
    }
}
