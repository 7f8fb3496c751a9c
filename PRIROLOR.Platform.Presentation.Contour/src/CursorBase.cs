/*
 * Abstract base for cursors that stores a display name and a per-instance debug number. The public
 * members Synchronize, Clone and ToggleKey each forward to a protected hook that subclasses
 * override; by default, synchronization reports no change and the toggle key is Key.None. OnClone
 * has no default, so every concrete cursor supplies its own copy.
 */
namespace PRIROLOR.Platform.Presentation.Contour
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;

    [DebuggerDisplay("{DebuggerDisplay}")]
    public abstract class CursorBase : ICursor, ICloneable
    {
        /// <summary>
        /// Shared by all instances. It is incremented by the field initializer of every new cursor,
        /// so the first instance gets number 1, the second 2, and so on.
        /// </summary>
        private static int instanceCount;

        protected abstract ICursor OnClone();

        private string name = string.Empty;
        /// <summary>
        /// Used only in the debugger display, for example "Main2(3)".
        /// </summary>
        private int number = instanceCount = instanceCount + 1;

        public CursorBase(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return this.name; }
        }

        public Key ToggleKey
        {
            get { return this.GetToggleKey(); }
        }

        public bool Synchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            return this.OnSynchronize(sourceCursor, sourceAxisMapping, owner, axisMapping, notifyChange);
        }

        public object Clone()
        {
            return this.OnClone();
        }

        protected virtual Key GetToggleKey()
        {
            return Key.None;
        }

        protected virtual bool OnSynchronize(ICursor sourceCursor, IAxisMapping sourceAxisMapping, ICursorContainer owner, IAxisMapping axisMapping, bool notifyChange)
        {
            return false;
        }

        private string DebuggerDisplay
        {
            get
            {
                return string.Format("{0}({1})", this.name, this.number);
            }
        }
    }
}
