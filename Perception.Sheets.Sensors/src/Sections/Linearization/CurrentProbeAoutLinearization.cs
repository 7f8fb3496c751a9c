/*
 * Specializes the standard linearization for a current probe with analog output, keeping its
 * multiplier tied to the divider of the owner's CurrentProbeAout_settings control. Assigning
 * CurrentProbeAoutSettings subscribes to DividerChanged and copies the current divider into the
 * multiplier at once. SetMultiplier in turn pushes each multiplier back to that control as its
 * divider. The offset is always forced to 0.0 and the electrical unit to "A". Apply writes only
 * for a sensor whose ToString matches SensorID.CURRENT_PROBE.
 */
using System;

using Perception.MathSupport;
using PerceptionCommon;

using Perception.Sheets.Sensors.Sections;
using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal partial class CurrentProbeAoutLinearization : StandardLinearization
    {
        /// <summary>
        /// Linked settings control; it stays null when the control was built without an owner.
        /// </summary>
        private CurrentProbeAout_settings m_CurrentProbe_Aout_settings;
        public CurrentProbeAoutLinearization()
            :this(null)
		{
		}
        public CurrentProbeAoutLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            lblLinearizationComment.Text = Resources.IDS_LIN_CURRENT_PROBE_AOUT;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = false;
            if (Owner != null)
            {
                CurrentProbeAoutSettings = Owner.ctrlCurrentProbeAout_settings;
            }
        }

        internal override void SetOffset(double dOffset)
        {
            // Any requested offset is discarded; the base always receives 0.0.
            base.SetOffset(0.0);
        }
        internal override void SetMultiplier(double dMultiplier)
        {
            base.SetMultiplier(dMultiplier);
            if (m_CurrentProbe_Aout_settings != null)
            {
                m_CurrentProbe_Aout_settings.SetDivider(dMultiplier, true);
            }
        }

        /// <summary>
        /// Detaches from the previous control before attaching to the new one, so one control never
        /// holds two handlers from here. Assigning null, as Dispose does, only detaches.
        /// </summary>
        internal CurrentProbeAout_settings CurrentProbeAoutSettings
        {
            set
            {
                if (m_CurrentProbe_Aout_settings != null)
                {
                    m_CurrentProbe_Aout_settings.DividerChanged -= new EventHandler(m_CurrentProbe_Aout_settings_DividerChanged);
                }
                m_CurrentProbe_Aout_settings = value;
                if (m_CurrentProbe_Aout_settings != null)
                {
                    m_CurrentProbe_Aout_settings.DividerChanged += new EventHandler(m_CurrentProbe_Aout_settings_DividerChanged);
                    // Direct call syncs the multiplier with the divider already present, without
                    // waiting for a change event.
                    m_CurrentProbe_Aout_settings_DividerChanged(m_CurrentProbe_Aout_settings, EventArgs.Empty);
                }
            }
        }

        void m_CurrentProbe_Aout_settings_DividerChanged(object sender, EventArgs e)
        {
            double dDivider = 1.0;
            m_CurrentProbe_Aout_settings.GetDivider(out dDivider);
            SetMultiplier(dDivider);
        }

        internal override bool Apply()
        {
            if (m_objSensor == null)
            {
                return false;
            }
            // Exact, case-sensitive match via string.Compare. Any other sensor id returns false,
            // and the sensor is left unchanged.
            bool bSensor = string.Compare(m_objSensor.ToString(), SensorID.CURRENT_PROBE) == 0;
            
            if (!bSensor)
            {
                return false;
            }

            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);
            if (m_CurrentProbe_Aout_settings != null)
            {
                double dDivider = 1.0;
                m_CurrentProbe_Aout_settings.GetDivider(out dDivider);
                // After the base class has loaded the sensor, the control's own divider is written
                // back to it through SetDivider with true.
                m_CurrentProbe_Aout_settings.SetDivider(dDivider, true);
            }
        }

        protected override void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            strElectricalUnits = "A";
            base.SetUnits(strTechnicalUnits, strElectricalUnits);
        }

        /// <summary>
        /// Replaces the base factor of 1.0 with 1000 for this probe.
        /// </summary>
        protected override double ElectricalFactor
        {
            get
            {
                return 1000;
            }
        }

	}
}
