using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Perception.Controls.DigitalMeter;
using Perception.Core.Property;
using Perception.PowerWizard.Interfaces;

namespace Perception.PowerWizard
{
    /// <summary>
    /// A tile of a Power Wizard meter container: it shows one data provider (through its data
    /// source), becomes the container's active meter when clicked and can be dragged to another
    /// place of the container.
    /// </summary>
    internal class PowerWizardMeterBase : UserControl
    {
        /// <summary>
        /// Space around a meter tile, in pixels.
        /// </summary>
        internal const int METERPADDING = 3;

        readonly PowerWizardMeterContainer _powerWizardMeterContainer;
        DataConsumerMeterDataSource _dataSource;
        bool _active;
        Color _borderColor = Color.Transparent;
        Point _mouseDownLocation;

        public PowerWizardMeterBase(PowerWizardMeterContainer powerWizardMeterContainer, IPWDataProvidersSetup dataProvidersSetup, DataConsumerMeterDataSource dataSource, PWMeterStyles meterStyle)
        {
            _powerWizardMeterContainer = powerWizardMeterContainer;
            DataProvidersSetup = dataProvidersSetup;
            MeterStyle = meterStyle;
            Padding = new Padding(METERPADDING);
            DataSource = dataSource;
            Disposed += OnDisposed;
        }

        internal PowerWizardMeterContainer PowerWizardMeterContainer => _powerWizardMeterContainer;

        internal IPWDataProvidersSetup DataProvidersSetup { get; }

        internal PWMeterStyles MeterStyle { get; }

        /// <summary>
        /// The data source shown; its property changes reach OnDataSourcePropertyChanged, a new
        /// data source OnDataSourceChanged.
        /// </summary>
        internal DataConsumerMeterDataSource DataSource
        {
            get { return _dataSource; }
            set
            {
                if (ReferenceEquals(_dataSource, value))
                {
                    return;
                }

                if (_dataSource != null)
                {
                    PropertyChanged.UnhookPropertyChanged(_dataSource, OnDataSourcePropertyChanged);
                }
                _dataSource = value;
                if (_dataSource != null)
                {
                    PropertyChanged.HookPropertyChanged(_dataSource, OnDataSourcePropertyChanged);
                }
                OnDataSourceChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The tile is the container's active meter (drawn with a highlighted border).
        /// </summary>
        internal bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    Invalidate(true);
                }
            }
        }

        internal Color MeterBackColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        public virtual DigitalMeter.AutoSizeBehaviourStyle AutoSizeBehaviour { get; internal set; }

        public virtual Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                Invalidate();
            }
        }

        protected virtual void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
        }

        protected virtual void OnDisposed(object sender, EventArgs e)
        {
            Disposed -= OnDisposed;
            if (_dataSource != null)
            {
                PropertyChanged.UnhookPropertyChanged(_dataSource, OnDataSourcePropertyChanged);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _mouseDownLocation = e.Location;
            _powerWizardMeterContainer?.SetActiveControl(this);
        }

        /// <summary>
        /// Dragging with the left button held moves the tile within the container.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Size dragSize = SystemInformation.DragSize;
            if (e.Button == MouseButtons.Left &&
                (Math.Abs(e.X - _mouseDownLocation.X) > dragSize.Width || Math.Abs(e.Y - _mouseDownLocation.Y) > dragSize.Height))
            {
                DoDragDrop(this, DragDropEffects.Move);
            }
        }
    }
}
