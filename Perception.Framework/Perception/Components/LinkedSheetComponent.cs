using System;
using System.Windows.Forms;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>
    /// A sheet component linked to a display by the display's user name (e.g. a meter reading a display's cursors).
    /// The link is kept by a provider (a control choosing the display), injected as a ComponentLink.
    /// </summary>
    public class LinkedSheetComponent : SheetComponent
    {
        private string _linkedDisplayName = string.Empty;
        private ComponentLink _componentLink;

        public LinkedSheetComponent()
        {
        }

        protected LinkedSheetComponent(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>The user name of the linked display, empty for none.</summary>
        public string LinkedDisplayName
        {
            get { return _linkedDisplayName; }
            set
            {
                if (_linkedDisplayName == value)
                    return;
                _linkedDisplayName = value ?? string.Empty;
                if (_componentLink?.Provider != null && _componentLink.Provider.LinkedDisplayName != _linkedDisplayName)
                    _componentLink.Provider.LinkedDisplayName = _linkedDisplayName;
                UpdateLinkedUserNameInternal();
            }
        }

        /// <summary>Whether the control choosing the linked display is shown.</summary>
        public bool LinkVisible
        {
            get { return (_componentLink?.Provider as Control)?.Visible ?? false; }
            set
            {
                var control = _componentLink?.Provider as Control;
                if (control != null)
                    control.Visible = value;
            }
        }

        /// <summary>Takes the link: the provider shows the linked display from now on.</summary>
        protected void InjectComponentLink(ComponentLink componentLink)
        {
            _componentLink = componentLink;
            if (componentLink?.Provider != null)
                componentLink.Provider.LinkedDisplayName = componentLink.LinkedUserName ?? string.Empty;
        }

        /// <summary>The user name of the linked display.</summary>
        protected string GetLinkedUserName()
        {
            return _linkedDisplayName;
        }

        /// <summary>Whether a display may be linked by that name: none (empty) or a display of the workbench.</summary>
        protected bool CheckName(string name)
        {
            return string.IsNullOrEmpty(name) || ComponentManager.Instance[name] is IDisplay;
        }

        protected virtual void UpdateLinkedUserNameInternal()
        {
        }

        /// <summary>Builds the menu of the displays the component may link to.</summary>
        protected virtual void CreateLinkedItemMenuInternal()
        {
        }
    }
}
