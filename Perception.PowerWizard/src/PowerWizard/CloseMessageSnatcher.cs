/*
 * Subclasses the owner control's native window so that an open drop-down panel closes when the
 * user clicks outside it or when the owner loses focus. A click on the owner itself, or a
 * child-window click reported through WM_PARENTNOTIFY that lands outside the panel's bounds,
 * raises CloseRequested with the panel as sender. The hook is attached to the owner's handle and
 * released when the panel's handle is destroyed or when the snatcher is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Win32.Enumerations;

namespace Perception.PowerWizard
{
    internal class CloseMessageSnatcher : NativeWindow, IDisposable
    {
        #region Instance Data Members

        private BaseDropDownControl _dropDownControl;
        
        /// <summary>
        /// Guards AssignHandle and ReleaseHandle so that neither runs twice in a row.
        /// </summary>
        private bool _handleAssigned;
        #endregion Instance Data Members

        #region Class CTOR's
        /// <summary>
        /// Needs the panel's Owner to be set first; with no owner, only the panel's HandleDestroyed
        /// is watched.
        /// </summary>
        public CloseMessageSnatcher(BaseDropDownControl dropDownControl)
        {
            _dropDownControl = dropDownControl;

            if (_dropDownControl?.Owner != null)
            {
                if (_dropDownControl.Owner.Handle != IntPtr.Zero)
                {
                    AssignHandleInternal(_dropDownControl.Owner.Handle);
                }
                else
                {
                    // If the owner has no window yet, hooking waits for its HandleCreated event.
                    _dropDownControl.Owner.HandleCreated += OnHandleCreated;
                }

                _dropDownControl.Owner.Leave += OnControlLeave;
            }

            if (_dropDownControl != null)
            {
                _dropDownControl.HandleDestroyed += OnHandleDestroyed;
            }

        }
        /// <summary>
        /// A null or zero handle is ignored, and a second call after a successful assign has no
        /// effect.
        /// </summary>
        private void AssignHandleInternal(IntPtr? handle)
        {
            if (_handleAssigned) return;

                if (handle != null && handle != IntPtr.Zero)
                {
                    AssignHandle(handle.Value);
                    _handleAssigned = true;
                }
        }
        private void ReleaseHandleInternal()
        {
            if (!_handleAssigned) return;

            ReleaseHandle();
            _handleAssigned = false;
        }

        #endregion Class CTOR's

        #region Event Handling

        /// <summary>
        /// Focus leaving the owner counts as a close request.
        /// </summary>
        private void OnControlLeave(object sender, EventArgs e)
        {
            CloseRequested?.Invoke(_dropDownControl, EventArgs.Empty);
        }
        #endregion Event Handling

        protected override void WndProc(ref Message m)
        {
            // Check for command message conditions
            if (m.Msg == 0x0210) // WM_PARENTNOTIFY
            {
                // The message reports a left-button press in a child window; lParam holds the
                // click point in the owner's client coordinates, the same space as the panel's
                // Bounds.
                if (m.WParam.ToInt64() == 0x0201) // WM_LBUTTONDOWN
                {
                    // x is in the low 16 bits and y in the high 16 bits. For example, lParam =
                    // (100 << 16) | 50 gives the point (50, 100).
                    Point pt = new Point((int)m.LParam & 0xFFFF, (int)m.LParam >> 16);

                    if (_dropDownControl.Bounds.Contains(pt) == false)
                    {
                        CloseRequested?.Invoke(_dropDownControl, EventArgs.Empty);
                    }
                }
            }
            else if (m.Msg == 0x0201) // WM_LBUTTONDOWN
            {
                // A click directly on the owner's own surface always requests a close.
                CloseRequested?.Invoke(_dropDownControl, EventArgs.Empty);
            }

            // Pass message on to default handler
            base.WndProc(ref m);
        }
        private void OnHandleCreated(object sender, EventArgs e)
        {
            AssignHandleInternal(_dropDownControl?.Owner?.Handle);
        }
        private void OnHandleDestroyed(object sender, EventArgs e)
        {
            ReleaseHandleInternal();
        }

        #region Events & Event Handling

        /// <summary>
        /// The empty default handler means the event is never null, even after
        /// MessageSnatcher_CloseRequested is removed.
        /// </summary>
        public event EventHandler CloseRequested = delegate { };

        #endregion Events & Event Handling

        #region Implement IDisposable
        private bool disposedValue;

        /// <summary>
        /// Later calls have no effect once disposedValue is set. On the disposing path the snatcher
        /// unhooks its handlers on the panel and owner, then releases the owner's window.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_dropDownControl != null)
                    {
                        if (_dropDownControl.Owner != null)
                        {
                            _dropDownControl.Owner.Leave -= OnControlLeave;
                        }

                        _dropDownControl.HandleDestroyed -= OnHandleDestroyed;
                        _dropDownControl = null;
                    }
                    ReleaseHandleInternal();
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion ImplementIDisposable
    }
}
