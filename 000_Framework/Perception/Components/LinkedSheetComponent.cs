namespace Perception.Components
{
    /// <summary>A sheet component linked to a display by the display's user name (e.g. a meter reading a display's cursors).</summary>
    public class LinkedSheetComponent : SheetComponent
    {
        private string _linkedDisplayName = string.Empty;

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
                UpdateLinkedUserNameInternal();
            }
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
