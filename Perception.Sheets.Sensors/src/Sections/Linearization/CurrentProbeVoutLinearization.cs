/*
 * Specializes the standard linearization for a current probe with voltage output, keeping the
 * multiplier tied to the sensitivity of the owner's CurrentProbeVout_settings control. Assigning
 * CurrentProbeSettings subscribes to SensitivityChanged and immediately copies the current
 * sensitivity into the multiplier. SetMultiplier in turn writes each multiplier back as the
 * sensitivity. Apply writes only for a sensor whose ToString equals
 * SensorID.VOLTAGE_PROBE_CURRENT.
 */
using System;

using Perception.Sheets.Sensors.Sections.Transducersettings;
using Perception.Sheets.Sensors.Properties;
using Perception.SensorManagement;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal partial class CurrentProbeVoutLinearization : StandardLinearization
    {
        private CurrentProbeVout_settings m_CurrentProbe_settings;
        public CurrentProbeVoutLinearization()
            :this(null)
		{
		}
        public CurrentProbeVoutLinearization(TransducerCharacteristicsUserControl Owner)
            : base(Owner)
        {
            InitializeComponent();
            lblLinearizationComment.Text = Resources.IDS_LIN_CURRENT_PROBE_VOUT;
            lblLinearizationComment.Visible = true;
            lblLinearizationComment_Bold.Visible = false;
            // Without an owner, the property receives null, and no settings control is attached.
            CurrentProbeSettings = Owner != null ? Owner.ctrlCurrentProbeVout_settings : null;
        }

        internal override void SetMultiplier(double dMultiplier)
        {
            base.SetMultiplier(dMultiplier);
            // The null check covers instances built without an owner.
            if (m_CurrentProbe_settings != null)
            {
                m_CurrentProbe_settings.SetSensitivity(dMultiplier, true);
            }
        }

        /// <summary>
        /// Unsubscribes from the old control before subscribing to the new one, so a control never
        /// gets two handlers from here. Dispose assigns null to detach.
        /// </summary>
        internal CurrentProbeVout_settings CurrentProbeSettings
        {
            set
            {
                if (m_CurrentProbe_settings != null)
                {
                    m_CurrentProbe_settings.SensitivityChanged -= new EventHandler(m_CurrentProbe_setting_SensitivityChanged);
                }
                m_CurrentProbe_settings = value;
                if (m_CurrentProbe_settings != null)
                {
                    m_CurrentProbe_settings.SensitivityChanged += new EventHandler(m_CurrentProbe_setting_SensitivityChanged);
                    // Syncs the multiplier with the existing sensitivity right away.
                    m_CurrentProbe_setting_SensitivityChanged(m_CurrentProbe_settings, EventArgs.Empty);
                }
            }
        }

        void m_CurrentProbe_setting_SensitivityChanged(object sender, EventArgs e)
        {
            double dMultiplier = 1.0;
            m_CurrentProbe_settings.GetSensitivity(out dMultiplier);
            SetMultiplier(dMultiplier);
        }

        internal override bool Apply()
        {
            if (m_objSensor == null)
            {
                return false;
            }
            // Any other sensor id returns false and leaves the sensor unchanged.
            bool bSensor = string.Compare(m_objSensor.ToString(), SensorID.VOLTAGE_PROBE_CURRENT) == 0;

            if (!bSensor)
            {
                return false;
            }

            return base.Apply();
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);
            if (m_CurrentProbe_settings != null)
            {
                double dSensitivity = 1.0;
                m_CurrentProbe_settings.GetSensitivity(out dSensitivity);
                // After the base class has loaded the sensor, the control's current sensitivity is
                // written back through SetSensitivity with true.
                m_CurrentProbe_settings.SetSensitivity(dSensitivity, true);
            }
        }
    }
}
