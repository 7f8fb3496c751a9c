/*
 * One readout line whose settable properties all go through Set, which stores a value and raises
 * PropertyChanged only when it differs from the old one by object.Equals. Key and Order are fixed
 * at construction. The three virtual flags are false here: subclasses override one of them, and
 * they override Clone to return their own type through the protected copy constructor. Dispose
 * only drops every PropertyChanged subscriber.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// One line of a readout group: a prefix and a value, with colour, weight, warning and tooltip.
    /// </summary>
    public class ReadoutGroupItem : IReadoutGroupItem
    {
        private string prefix;
        private string value;
        private Color? color;
        private bool isBold;
        private string warning;
        private object tooltip;

        public ReadoutGroupItem(Guid key, string prefix, string value, int order, Color? color)
        {
            this.Key = key;
            this.prefix = prefix;
            this.value = value;
            this.Order = order;
            this.color = color;
        }

        /// <summary>
        /// Chains to the public constructor for the first five fields, then copies the three fields
        /// that constructor does not take; the tooltip reference is copied, so both items share the
        /// same tooltip object.
        /// </summary>
        protected ReadoutGroupItem(ReadoutGroupItem other)
            : this(other.Key, other.prefix, other.value, other.Order, other.color)
        {
            this.isBold = other.isBold;
            this.warning = other.warning;
            this.tooltip = other.tooltip;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Key { get; private set; }

        public int Order { get; private set; }

        public string Prefix { get { return this.prefix; } set { Set(ref this.prefix, value, nameof(Prefix)); } }

        public string Value { get { return this.value; } set { Set(ref this.value, value, nameof(Value)); } }

        public Color? Color { get { return this.color; } set { Set(ref this.color, value, nameof(Color)); } }

        public bool IsBold { get { return this.isBold; } set { Set(ref this.isBold, value, nameof(IsBold)); } }

        public string Warning { get { return this.warning; } set { Set(ref this.warning, value, nameof(Warning)); } }

        public object Tooltip { get { return this.tooltip; } set { Set(ref this.tooltip, value, nameof(Tooltip)); } }

        public virtual bool IsSingleLine { get { return false; } }

        public virtual bool IsWarning { get { return false; } }

        public virtual bool IsInfo { get { return false; } }

        private void Set<T>(ref T field, T newValue, string name)
        {
            // Static object.Equals handles nulls and boxed values: two null strings count as
            // equal, and so do two equal Color? values. Setting Value from "5" to "5" therefore
            // raises nothing.
            if (Equals(field, newValue)) return;
            field = newValue;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public virtual object Clone()
        {
            return new ReadoutGroupItem(this);
        }

        public void Dispose()
        {
            PropertyChanged = null;
        }
    }
}
