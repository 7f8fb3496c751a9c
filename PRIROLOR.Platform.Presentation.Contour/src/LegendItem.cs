/*
 * A bindable legend entry whose key and index are fixed at construction. The name, colour,
 * selection, preview flag and the optional warning, info and icon text can change, and each change
 * raises PropertyChanged with that property's name. All setters go through one helper that raises
 * no event when the value is unchanged.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;

    /// <summary>
    /// One entry of a legend: the name and colour of a curve and its state.
    /// </summary>
    public class LegendItem : ILegendItem, INotifyPropertyChanged
    {
        private string name;
        private string warning;
        private string info;
        private string userIcon;
        private Color color;
        private bool isSelected;
        private bool isPreview;

        /// <summary>
        /// Assigns the fields directly, so building an item raises no PropertyChanged; warning,
        /// info and icon default to null.
        /// </summary>
        public LegendItem(Guid key, string name, Color color, bool isSelected, bool isPreview, int index, string warning = null, string info = null, string userIcon = null)
        {
            this.Key = key;
            this.name = name;
            this.color = color;
            this.isSelected = isSelected;
            this.isPreview = isPreview;
            this.Index = index;
            this.warning = warning;
            this.info = info;
            this.userIcon = userIcon;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Key { get; private set; }

        public int Index { get; private set; }

        public string Name { get { return this.name; } set { Set(ref this.name, value, nameof(Name)); } }

        public string Warning { get { return this.warning; } set { Set(ref this.warning, value, nameof(Warning)); } }

        public string Info { get { return this.info; } set { Set(ref this.info, value, nameof(Info)); } }

        public string UserIcon { get { return this.userIcon; } set { Set(ref this.userIcon, value, nameof(UserIcon)); } }

        public Color Color { get { return this.color; } set { Set(ref this.color, value, nameof(Color)); } }

        public bool IsSelected { get { return this.isSelected; } set { Set(ref this.isSelected, value, nameof(IsSelected)); } }

        public bool IsPreview { get { return this.isPreview; } set { Set(ref this.isPreview, value, nameof(IsPreview)); } }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            // Uses object.Equals, so an equal value (the same colour, a string with the same
            // content, or null over null) is neither stored nor announced.
            if (Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
