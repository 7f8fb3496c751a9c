using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Components;
using Perception.Core.Property;
using Perception.Interfaces.Components;

namespace Perception.Controls.Extended_Controls.Header
{
    /// <summary>
    /// What a component's header shows: the component's user name (and the display it is linked to), whether it
    /// may be closed under the user's rights, and the properties button with its image and text.
    /// </summary>
    public class HeaderModel : PropertyChanged
    {
        private readonly ISheetComponent _component;
        private readonly ISheetComponentClose _close;
        private readonly IRestrictions _restrictions;
        private readonly LinkedSheetComponent _linkedComponent;
        /// <summary>
        /// Starts empty, never null, so the equality check in the setter works from the first set.
        /// </summary>
        private string _propertiesText = string.Empty;

        public HeaderModel(ISheetComponent component, ISheetComponentClose close, IRestrictions restrictions, Control owner, LinkedSheetComponent linkedComponent, Bitmap propertiesImage)
        {
            _component = component;
            _close = close;
            _restrictions = restrictions;
            _linkedComponent = linkedComponent;
            Owner = owner;
            PropertiesImage = propertiesImage;
            // A null component is allowed: Caption is then null, and OpenProperties and Close do
            // nothing.
            if (_component != null)
                _component.UserNameChanged += OnUserNameChanged;
        }

        public Control Owner { get; }

        public Bitmap PropertiesImage { get; }

        public string Caption
        {
            get
            {
                string linked = _linkedComponent?.LinkedDisplayName;
                // A user name "Scope 1" linked to "Display A" gives "Scope 1 (Display A)". With no
                // link, or an empty linked name, the caption is the user name alone.
                return string.IsNullOrEmpty(linked) ? _component?.UserName : _component?.UserName + " (" + linked + ")";
            }
        }

        public string PropertiesText
        {
            get { return _propertiesText; }
            set
            {
                // Setting the same text raises no notification.
                if (_propertiesText == value)
                    return;
                _propertiesText = value;
                NotifyPropertyChanged(nameof(PropertiesText));
            }
        }

        /// <summary>The component may be closed: it allows it and the user may write.</summary>
        public bool CloseEnabled
        {
            get
            {
                // A null close or null restrictions counts as allowed. Only ReadOnly rights block
                // closing.
                return (_close == null || _close.CloseEnabled)
                    && (_restrictions == null || _restrictions.Restrictions != RestrictionsType.ReadOnly);
            }
        }

        public void OpenProperties()
        {
            _component?.OpenProperties();
        }

        public void Close()
        {
            // Checked again here, so a call that does not go through the command still honours the
            // rights.
            if (CloseEnabled)
                _component?.DeleteComponent();
        }

        private void OnUserNameChanged(object sender, EventArgs e)
        {
            // The caption is built from the user name, so a change of the user name is reported as
            // a change of Caption.
            NotifyPropertyChanged(nameof(Caption));
        }

        protected override void DisposeInternal(bool disposing)
        {
            if (disposing && _component != null)
                _component.UserNameChanged -= OnUserNameChanged;
            base.DisposeInternal(disposing);
        }
    }
}
