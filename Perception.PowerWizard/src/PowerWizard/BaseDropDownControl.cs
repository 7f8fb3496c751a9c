/*
 * Base class for pop-up panels that are hosted inside an owner control rather than in a separate
 * window. The static Show helpers attach a panel to its owner, size and place it, and reveal it
 * through the Visible override, which animates the window. Two of the helpers also attach a
 * CloseMessageSnatcher, which listens on the owner for clicks outside the panel and for loss of
 * focus, and raises CloseRequested. That event ends in HideDropDownControl, which hides the panel,
 * tears down the snatcher and detaches the panel from its owner. Derived panels load their own
 * values in InitSettings, which runs after Owner is set and before the panel is shown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Perception.Common;
using Perception.Common.Helpers;
using Perception.Interfaces;
using Perception.Win32;
using Perception.Win32.Enumerations;

namespace Perception.PowerWizard
{
    internal class BaseDropDownControl : UserControl
    {
        /// <summary>
        /// Called before a non-forced close; returning false keeps the panel open.
        /// </summary>
        internal delegate bool AllowClose();

        public BaseDropDownControl()
        {
            InitializeComponent();

            // Double buffering and all-in-WM_PAINT drawing reduce flicker while the panel slides
            // in.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            // ResizeRedraw is turned off, so a resize does not by itself force a full repaint.
            SetStyle(ControlStyles.ResizeRedraw, false);

            // The panel starts hidden and only appears through one of the Show helpers.
            Visible = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Width - 1 and Height - 1 keep the one-pixel border inside the client area, because
            // DrawRectangle covers one extra pixel on the right and bottom edges.
            var rectangle = new Rectangle(0, 0, Width - 1, Height - 1);

            using (Pen pen = new Pen(ColorHelper.SELDAVIK_DARK_BLUE))
            {
                e.Graphics.DrawRectangle(pen, rectangle);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // The message is answered here and not passed to the base handler, so no context menu
            // comes up over the panel.
            if (m.Msg == 0x007B)
            {
                // Discard WM_CONTEXTMENU
                m.Result = IntPtr.Zero;
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Runs after Owner is set and before the panel is added and shown, so overrides can read
        /// the owner but the panel is not yet visible.
        /// </summary>
        protected virtual void InitSettings()
        {
            // To override in derived classes.
        }

        #region Instance Properties

        /// <summary>
        /// Created by the ShowDropDownControl overloads and disposed in HideDropDownControl;
        /// ShowOnWindow does not set it.
        /// </summary>
        private CloseMessageSnatcher CloseMessageSnatcher { get; set; }
        internal Control Owner { get; set; }
        internal AllowClose AllowCloseDelegate { get; set; }

        /// <summary>
        /// Chooses the show and hide animations in the Visible setter; a new panel starts as Down,
        /// the enum's first member.
        /// </summary>
        internal DropDownDirectionType DropDownDirection { get; set; }

        #endregion Instance Properties

        /// <summary>
        /// Hides the base Visible so that showing and hiding run the AnimateWindow effects, each
        /// lasting 200 ms. Down slides in vertically and blends out; Left slides in and out
        /// horizontally.
        /// </summary>
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // A disposed control is not animated, but base.Visible is still assigned below.
                if (!IsDisposed)
                {
                    if (value)
                    {
                        switch (DropDownDirection)
                        {
                            case DropDownDirectionType.Down:
                                User32.AnimateWindow(this.Handle, 200,
                                    AW.SLIDE | AW.VER_POSITIVE | AW.ACTIVATE);
                                break;
                            case DropDownDirectionType.Left:
                                User32.AnimateWindow(this.Handle, 200,
                                    AW.SLIDE | AW.HOR_POSITIVE | AW.ACTIVATE);
                                break;
                        }
                    }
                    else
                    {
                        switch (DropDownDirection)
                        {
                            case DropDownDirectionType.Down:
                                User32.AnimateWindow(this.Handle, 200,
                                    AW.BLEND | AW.HIDE);
                                break;
                            case DropDownDirectionType.Left:
                                User32.AnimateWindow(this.Handle, 200,
                                    AW.SLIDE | AW.HIDE | AW.HOR_NEGATIVE);
                                break;
                        }
                    }
                }

                // Runs after the animation as well, so the WinForms visibility state stays in step
                // with the window.
                base.Visible = value;
            }
        }

        #region Class Methods: DropDown Helpers

        /// <summary>
        /// Docks the panel to fill a Panel owner. No close snatcher or close delegate is attached,
        /// and DropDownDirection keeps its current value.
        /// </summary>
        internal static void ShowOnWindow(BaseDropDownControl dropDownControl, Panel owner)
        {
            // Each Show helper does nothing unless UpdatePerformanceManager reports
            // LayoutAndFormulaDatabaseUpdates as the current action; the null and already-visible
            // checks likewise make the call return silently.
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.LayoutAndFormulaDatabaseUpdates)
                return;

            if (dropDownControl == null)
                return;

            // Don't do anything if we're already visible
            if (dropDownControl.Visible)
                return;

            if (owner == null)
                return;

            dropDownControl.Owner = owner;

            // Settings load before the panel joins the owner's controls.
            dropDownControl.InitSettings();

            owner.Controls.Add(dropDownControl);
            dropDownControl.Dock = DockStyle.Fill;
            dropDownControl.BringToFront();
            dropDownControl.Visible = true;
        }

        /// <summary>
        /// Drops the panel down, centred horizontally in the owner, just below the given top
        /// offset. Its size is the panel's natural size, capped to the owner's width and to the
        /// height left under top less a 20-pixel margin.
        /// </summary>
        internal static void ShowDropDownControl(BaseDropDownControl dropDownControl, Control owner, int top, AllowClose allowCloseDelegate = null)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.LayoutAndFormulaDatabaseUpdates)
                return;

            if (dropDownControl == null)
                return;

            // Don't do anything if we're already visible
            if (dropDownControl.Visible)
                return;

            if (owner == null)
                return;

            dropDownControl.Owner = owner;
            dropDownControl.AllowCloseDelegate = allowCloseDelegate;

            dropDownControl.DropDownDirection = DropDownDirectionType.Down;

            dropDownControl.InitSettings();

            Rectangle ownerRect = owner.ClientRectangle;

            // Example: owner client area 400x300, top 50, display size 200x260 with 10 pixels of
            // padding each way gives width min(210, 400) = 210 and height min(270, 300 - 50 - 20)
            // = 230.
            int width = Math.Min(dropDownControl.DisplayRectangle.Width + dropDownControl.Padding.Horizontal, ownerRect.Right - ownerRect.Left);
            int height = Math.Min(dropDownControl.DisplayRectangle.Height + dropDownControl.Padding.Vertical, ownerRect.Height - top - 20);

            dropDownControl.Width = width;
            dropDownControl.Height = height;
            // With the numbers above, x = 400/2 - 210/2 = 95 and y = 50 + 5 = 55.
            dropDownControl.Location = new Point(ownerRect.Width / 2 - dropDownControl.Width / 2, top + 5);
            // The panel is anchored to the top, right and bottom, so it follows the owner's right
            // edge and stretches vertically as the owner resizes.
            dropDownControl.Anchor = AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;

            // The snatcher has to be created after Owner is set, because its constructor hooks the
            // owner's window and Leave event.
            var messageSnatcher = new CloseMessageSnatcher(dropDownControl);
            messageSnatcher.CloseRequested += MessageSnatcher_CloseRequested;
            dropDownControl.CloseMessageSnatcher = messageSnatcher;

            // Adding the panel to the owner and bringing it to the front must come before Visible
            // is set, so the animation runs on a parented, topmost child.
            owner.Controls.Add(dropDownControl);
            dropDownControl.BringToFront();
            dropDownControl.Visible = true;
        }

        /// <summary>
        /// Places the panel at the given location with the owner's full client height and slides it
        /// in horizontally. The panel's own width is kept.
        /// </summary>
        internal static void ShowDropDownControl(BaseDropDownControl dropDownControl, Control owner, Point location, AllowClose allowCloseDelegate = null)
        {
            if (UpdatePerformanceManager.CurrentAction != UpdatePerformanceManager.Action.LayoutAndFormulaDatabaseUpdates)
                return;

            if (dropDownControl == null)
                return;

            // Don't do anything if we're already visible
            if (dropDownControl.Visible)
                return;

            if (owner == null)
                return;

            dropDownControl.Owner = owner;
            dropDownControl.AllowCloseDelegate = allowCloseDelegate;

            dropDownControl.DropDownDirection = DropDownDirectionType.Left;

            dropDownControl.InitSettings();

            Rectangle ownerRect = owner.ClientRectangle;

            dropDownControl.Location = location;
            dropDownControl.Height = ownerRect.Height;
            // The panel is anchored to the top, left and bottom, so it keeps its left edge and
            // stretches vertically with the owner.
            dropDownControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom;

            var messageSnatcher = new CloseMessageSnatcher(dropDownControl);
            messageSnatcher.CloseRequested += MessageSnatcher_CloseRequested;
            dropDownControl.CloseMessageSnatcher = messageSnatcher;

            owner.Controls.Add(dropDownControl);
            dropDownControl.BringToFront();
            dropDownControl.Visible = true;
        }

        #endregion Class Methods: DropDown Helpers

        #region Event Handling

        /// <summary>
        /// The snatcher raises CloseRequested with the panel as sender, which is why the sender is
        /// cast to BaseDropDownControl here. This path is never forced, so the close delegate can
        /// veto it.
        /// </summary>
        private static void MessageSnatcher_CloseRequested(object sender, EventArgs e)
        {
            var dropDownControl = sender as BaseDropDownControl;

            HideDropDownControl(dropDownControl, false);
        }
        #endregion Event Handling

        /// <summary>
        /// Hides the panel and undoes everything a Show helper set up. forceClose skips the
        /// AllowCloseDelegate check; without it, a delegate returning false leaves everything
        /// untouched.
        /// </summary>
        internal static void HideDropDownControl(BaseDropDownControl dropDownControl, bool forceClose)
        {
            if (dropDownControl == null)
                return;

            if (!forceClose && dropDownControl.AllowCloseDelegate != null)
            {
                if (!dropDownControl.AllowCloseDelegate())
                    return;
            }

            // The panel is hidden first so the hide animation runs while it is still parented to
            // the owner.
            dropDownControl.Visible = false;

            CloseMessageSnatcher messageSnatcher = dropDownControl.CloseMessageSnatcher;

            if (messageSnatcher != null)
            {
                // The handler is removed before Dispose, so the snatcher releases the owner's
                // window and stops raising CloseRequested.
                messageSnatcher.CloseRequested -= MessageSnatcher_CloseRequested;
                messageSnatcher.Dispose();
                messageSnatcher = null;
            }

            Control owner = dropDownControl.Owner;

            if (owner != null)
            {
                owner.Controls.Remove(dropDownControl);
                // Focus goes back to the owner, and the owner and its children are repainted over
                // the area the panel covered.
                owner.Select();
                owner.Invalidate(true);
            }

            // Clearing these lets the panel be shown again later, possibly with a different owner
            // or delegate.
            dropDownControl.Owner = null;
            dropDownControl.AllowCloseDelegate = null;
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDropDownControl));
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Name = "BaseDropDownControl";
            this.ResumeLayout(false);

        }

        #endregion

        internal enum DropDownDirectionType
        {
            Down,
            Left
        }
    }

}
