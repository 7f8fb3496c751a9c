using Perception.Common;
using Perception.Interfaces;

namespace Perception.Components
{
    /// <summary>
    /// Sets up a sheet component that another control embeds: whom it asks for its restriction IDs (the program's
    /// sheet manager, as the sheets' components do) and which of its own options the user gets.
    /// </summary>
    public class ComponentBuilder
    {
        private readonly SheetComponent _component;

        public ComponentBuilder(SheetComponent component)
        {
            _component = component;
        }

        public ComponentBuilder WithRestrictions()
        {
            IProgram program = ProgramProvider.Program;
            var setter = _component as IRestrictionsID_Callback_Setter;
            if (setter != null)
                setter.RestrictionsID_Callback = program?.SheetManager as IRestrictionsID_Callback;
            return this;
        }

        /// <summary>Whether the user may close the component and open its context menu.</summary>
        public ComponentBuilder WithOptions(bool closeEnabled, bool showContextMenu)
        {
            if (_component != null)
            {
                _component.CloseEnabled = closeEnabled;
                _component.ShowContextMenu = showContextMenu;
            }
            return this;
        }
    }
}
