/*
 * Extends the tabular editor so that every table change and every sensor switch also sends a
 * divider to the voltage probe settings taken from the owner. The divider is the slope between the
 * table's two rows, computed on unscaled values after the base class has redrawn and raised its
 * change.
 */
using System;
using System.Collections.Generic;
using Perception.SensorManagement;
using Perception.Sheets.Sensors.Sections.Transducersettings;

namespace Perception.Sheets.Sensors.Sections.Linearization
{
    /// <summary>Tabular linearization of a voltage probe: the slope of a two-row table is the probe's divider.</summary>
    internal class TabularVoltageProbeLinearization : TabularLinearization
    {
        private VoltageProbe_settings m_VoltageProbe_settings;

        public TabularVoltageProbeLinearization()
        {
        }

        public TabularVoltageProbeLinearization(TransducerCharacteristicsUserControl Owner) : base(Owner)
        {
            m_VoltageProbe_settings = Owner.ctrlVoltageProbe_settings;
        }

        internal override void TabularValueChanged()
        {
            base.TabularValueChanged();
            UpdateDivider();
        }

        private void UpdateDivider()
        {
            List<double> lstTbl = GetTabularArray(false);
            // Only a table of exactly two rows sets a divider; more rows or a bad cell leave the
            // divider unchanged.
            if (lstTbl == null || lstTbl.Count != 4)
                return;
            // The slope is (t2 − t1) / (e2 − e1); for example, rows (0, 0) and (1, 100) give 100.
            // Built without an owner, the settings are null and nothing is sent.
            m_VoltageProbe_settings?.SetDivider((lstTbl[3] - lstTbl[1]) / (lstTbl[2] - lstTbl[0]), false);
        }

        internal override void SetCurrentSensor(Sensor objSensor)
        {
            base.SetCurrentSensor(objSensor);
            UpdateDivider();
        }
    }
}
