using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Perception.Components;
using Perception.Interfaces;

namespace Perception.UserKeys.Scripting
{
    /// <summary>
    /// A script action that moves the active cursor of the active display: each kind says what it searches for
    /// (NavigationKeyActionInfo); this base runs it on the display and serializes the kind's own settings.
    /// </summary>
    public abstract class CursorKeyBaseScriptAction : IScriptAction, IScriptActionInfo, ISerializable
    {
        protected CursorKeyBaseScriptAction()
        {
        }

        protected CursorKeyBaseScriptAction(SerializationInfo info, StreamingContext context)
        {
        }

        internal abstract NavigationKeyActionInfo GetNavigationKeyActionInfo(IWin32Window ownerWindow);
        internal abstract void GetObjectData(SerializationInfo info, StreamingContext context);
        internal abstract Image Image { get; }
        internal abstract string Text { get; }
        internal abstract string HelpText { get; }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        Image IScriptActionInfo.Image { get { return Image; } }
        string IScriptActionInfo.Text { get { return Text; } }
        string IScriptActionInfo.HelpText { get { return HelpText; } }
        string IScriptActionInfo.Category { get { return Properties.Resources.IDS_ACTION_CURSOR_CATEGORY; } }

        /// <summary>Without an active display, or when the display finds nothing, the user is told and the result is Error.</summary>
        public ScriptActionResult RunAction(IScriptContext context)
        {
            Display display = DisplayHelper.GetActiveDisplay();
            if (display == null)
                return Notify(context, Properties.Resources.IDS_ACTION_GOTO_TRIGGER_NO_DISPLAY);

            NavigationKeyActionInfo info = GetNavigationKeyActionInfo(context == null ? null : context.OwnerWindow);
            if (info == null)
                return ScriptActionResult.Error;

            bool noNumber;
            bool moved = info.Navigate(display, out noNumber);
            if (noNumber)
                return Notify(context, Properties.Resources.IDS_ACTION_GOTO_TRIGGER_NO_NUMBER);
            return moved ? ScriptActionResult.Success : ScriptActionResult.Error;
        }

        private ScriptActionResult Notify(IScriptContext context, string message)
        {
            return context == null ? ScriptActionResult.Error : context.NotifyUser(this, message, ScriptActionResult.Error);
        }
    }
}
