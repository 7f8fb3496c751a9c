/*
 * Keeps a label showing the display name of the active object of the attached wizard control's
 * canvas. It subscribes to that canvas and rereads the name on every ActiveObjectChanged event.
 */
using System.Windows.Forms;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// Task panel naming the item selected on the diagram (block, measurement point or efficiency block).
    /// </summary>
    internal class ActiveItemControl : UserControl
    {
        readonly Label _labelActiveItem = new Label { Dock = DockStyle.Top, AutoEllipsis = true };
        Canvas _canvas;

        public ActiveItemControl()
        {
            Controls.Add(_labelActiveItem);
            Disposed += (s, e) => SetCanvas(null);
        }

        internal void SetupControl(PowerWizardUserControl powerWizardUserControl, IPWSetup powerWizardSetup)
        {
            // Without a setup the canvas is detached, so the label stops following it.
            SetCanvas(powerWizardSetup != null ? powerWizardUserControl?.canvas : null);
            // The event only reports later changes, so the current object is shown right away.
            OnActiveObjectChanged(null, _canvas?.ActiveObject);
        }

        void SetCanvas(Canvas canvas)
        {
            // Unhooking before switching keeps the handler on one canvas at a time, so a replaced
            // canvas can no longer change the label.
            if (_canvas != null)
            {
                _canvas.ActiveObjectChanged -= OnActiveObjectChanged;
            }
            _canvas = canvas;
            if (_canvas != null)
            {
                _canvas.ActiveObjectChanged += OnActiveObjectChanged;
            }
        }

        void OnActiveObjectChanged(object oldActiveObject, object newActiveObject)
        {
            _labelActiveItem.Text = Canvas.GetDisplayName(newActiveObject);
        }
    }
}
