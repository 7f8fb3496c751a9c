/*
 * Shared base control for the linearization editors. It holds the bound sensor, its technical and
 * electrical units and its technical range, and hosts the graph panel and the excitation checkbox.
 * SetCurrentSensor reads those values from the sensor only while LoadSensorSettings is true;
 * ReloadSensorSettings sets that flag and SetCurrentSensor clears it. The data is then handed to
 * the virtual SetLinearizationSettings. Apply asks the virtual GetLinearizationSettings for data
 * and writes it only on success. The base hooks do nothing or return false, so subclasses supply
 * the real behaviour. The excitation flag is static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Perception.ILO.Engine;

using PerceptionCommon;

using Perception.Core.Conversion;
using Perception.Core.TechnicalUnits;
using Perception.MathSupport;
using Perception.Sheets.Sensors.Sections;
using Perception.Sheets.Sensors.Sections.Graph;
using Perception.SensorManagement;
using Perception.Controls.Extended_Controls;

using Perception.Common.Helpers;


namespace Perception.Sheets.Sensors.Sections.Linearization
{
    internal partial class LinearizationBase : System.Windows.Forms.UserControl
    {
        protected Sensor m_objSensor;
        /// <summary>
        /// Divisor that ConvertElectrical applies to RMS ranges.
        /// </summary>
        internal static double SQRT2 = Math.Sqrt(2.0);
        protected TransducerCharacteristicsUserControl m_Owner;
        protected Boolean m_bUseExcitation;
        /// <summary>
        /// True for an RMS range; taken from Sensor.RMSRange when loading, or set through
        /// SetTechnicalRanges.
        /// </summary>
        protected Boolean m_bRMSRange;
        protected string m_strTechnicalunits = string.Empty;
        protected string m_strElectricalUnits = string.Empty;
        /// <summary>
        /// Stays NaN until a sensor with a double range setting is loaded or SetTechnicalRanges is
        /// called.
        /// </summary>
        protected double m_dTechnicalRangeFrom = Double.NaN;
        protected double m_dTechnicalRangeTo = Double.NaN;
        /// <summary>
        /// Static, so checking excitation in one editor applies to every editor in the process.
        /// </summary>
        private static bool s_bExcitationChecked = false;
        internal event BoolEventHandler SensorLinearizationValidtyChanged;
        public LinearizationBase()
            : this(null)
		{
		}
        public LinearizationBase(TransducerCharacteristicsUserControl Owner)
        {
            InitializeComponent();
            m_Owner = Owner; 
            pnlDescriptions.BorderColor = ColorHelper.SELDAVIK_MACHINE_BLUE;
            lblLinearizationComment.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            lblLinearizationComment_Bold.ForeColor = ColorHelper.SELDAVIK_DARK_BLUE;
            pnlGraph.Owner = this;
            pnlGraph.SensorLinearizationValidtyChanged += new BoolEventHandler(pnlGraph_SensorLinearizationValidtyChanged);
            // Sets LoadSensorSettings so that the first SetCurrentSensor call reads the sensor's
            // settings, and syncs the checkbox with the shared flag.
            ReloadSensorSettings();
        }
        /// <summary>
        /// OnHandleCreated
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (this.DesignMode)
            {
                return;
            }

            // Called directly rather than through an event, so a subclass sets up the measurement
            // channel before InitControl and SetUnits run.
            this.m_Owner_MeasurementChannelChanged(m_Owner, EventArgs.Empty);
            InitControl(false);
            SetUnits(m_strTechnicalunits, m_strElectricalUnits);
		}

        private void m_Owner_MeasurementChannelChanged(object sender, System.EventArgs e)
        {
            SetNewMeasurementChannel();
        }

 
        /// <summary>
        /// Relays the graph's validity change to this control's own subscribers; nothing is raised
        /// when there are none.
        /// </summary>
        void pnlGraph_SensorLinearizationValidtyChanged(bool BoolValue)
        {
            if (SensorLinearizationValidtyChanged != null)
            {
                SensorLinearizationValidtyChanged(BoolValue);
            }
        }

        private void chkUseExcitation_CheckedChanged(object sender, EventArgs e)
        {
            ExcitationChecked = chkUseExcitation.Checked;
            UpdateGraph();
        }
        protected bool LoadSensorSettings { get; set; }
        internal virtual void ReloadSensorSettings()
        {
            LoadSensorSettings = true;
            // The handler is detached while the checkbox is synced, so the shared flag is not
            // written back and no redraw happens.
            chkUseExcitation.CheckedChanged -= new EventHandler(chkUseExcitation_CheckedChanged);
            chkUseExcitation.Checked = ExcitationChecked;
            chkUseExcitation.CheckedChanged += new EventHandler(chkUseExcitation_CheckedChanged);
        }

        internal static bool ExcitationChecked
        {
            get
            {
                return s_bExcitationChecked;
            }
            set
            {
                s_bExcitationChecked = value;
            }
        }

        internal virtual bool RelativeDeviation
        {
            get
            {
                return false;
            }
        }

        internal virtual bool UseExcitation
        {
            get
            {
                // A hidden checkbox means no excitation, whatever the shared flag says;
                // Polynomial1to1Linearization hides it.
                return chkUseExcitation.Visible && ExcitationChecked;
            }
        }

        internal double Excitation
        {
            get
            {
                if (m_Owner != null)
                {
                    return m_Owner.Excitation;
                }
                // NaN when no owner is set.
                return double.NaN;
            }
        }


        internal virtual void SetCurrentSensor(Sensor objSensor)
        {
            m_objSensor = objSensor;
            pnlGraph.SetCurrentSensor(m_objSensor);
            // Only the first call after construction or ReloadSensorSettings reloads units, range
            // and linearization; later calls just rebind the sensor and redraw.
            if (LoadSensorSettings)
            {
                string strTechnicalUnits = string.Empty;
                string strElectricalUnits = string.Empty;
                SensorLinearizationType linearizationType = SensorLinearizationType.eLIN_TYPE_INVALID;
                System.Array linearizationData = null;
                SensorLinConversionType linConversionType = SensorLinConversionType.eLIN_CONVERSION_INVALID;
                
                if ((m_objSensor != null))
                {
                    object objResult;
                    // CAN bus sensors keep their technical unit and range under separate setting
                    // keys, while the electrical unit uses the same key for every sensor type.
                    if (objSensor?.SensorType == SensorType.CAN_BUS)
                    {
                        objSensor.GetSetting(SensorSettingType.CAN_BUS_TECHNICAL_UNIT, out objResult);
                    }
                    else
                    {
                        m_objSensor.GetSetting(SensorSettingType.TECHNICAL_UNIT, out objResult);
                    }

                    // A result that is not a string, or not a double below, leaves the default:
                    // empty units and NaN range ends.
                    if (objResult is string)
                    {
                        strTechnicalUnits = objResult as string;
                    }

                    m_objSensor.GetSetting(SensorSettingType.ELECTRICAL_UNIT, out objResult);
                    if (objResult is string)
                    {
                        strElectricalUnits = (string)objResult;
                    }

                    m_objSensor.GetLinearizationSettings(out linearizationType, out linearizationData, out linConversionType);
                    double dValue = Double.NaN;
                    double dValue2 = Double.NaN;
                    if (objSensor?.SensorType == SensorType.CAN_BUS)
                    {
                        objSensor.GetSetting(SensorSettingType.CAN_BUS_TECHNICAL_RANGE_BEGIN, out objResult);
                    }
                    else
                    {
                        objSensor.GetSetting(SensorSettingType.TECHNICAL_RANGE_BEGIN, out objResult);
                    }

                    if (objResult is double)
                    {
                        dValue = (double)objResult;
                    }
                    if (objSensor?.SensorType == SensorType.CAN_BUS)
                    {
                        objSensor.GetSetting(SensorSettingType.CAN_BUS_TECHNICAL_RANGE_END, out objResult);
                    }
                    else
                    {
                        objSensor.GetSetting(SensorSettingType.TECHNICAL_RANGE_END, out objResult);
                    }

                    if (objResult is double)
                    {
                        dValue2 = (double)objResult;
                    }

                    // Range and RMS flag are replaced only when a sensor is present; with null,
                    // the previous values remain.
                    m_dTechnicalRangeFrom = dValue;
                    m_dTechnicalRangeTo = dValue2;
                    m_bRMSRange = m_objSensor.RMSRange;
                }
                SetUnits(strTechnicalUnits, strElectricalUnits);
                // With no sensor, the invalid type and null data are passed on. The cast needs the
                // data to be null or a double[]; any other array type throws InvalidCastException.
                // A false result, which the base always returns, resets the editor through
                // InitControl(true).
                if (!SetLinearizationSettings(linearizationType, (double[])linearizationData, linConversionType))
                {
                    InitControl(true);
                }
			}
			// Editing is disabled while no sensor is bound.
			this.Enabled = (m_objSensor != null);
            UpdateGraph();
            LoadSensorSettings = false;
        }

        internal virtual bool Apply()
        {
            if (m_objSensor == null)
            {
                return false;
            }
            SensorLinearizationType nLinType;
            System.Array nLinData;
            SensorLinConversionType nLinConversionType;
            // The base GetLinearizationSettings always returns false, so only subclasses that
            // override it write anything.
            if (GetLinearizationSettings(out nLinType, out nLinData, out nLinConversionType))
            {
                m_objSensor.SetLinearizationSettings(nLinType, nLinData, nLinConversionType);
                return true;
            }
            return false;
        }

	    internal double ConvertElectrical(double dElectricalValue)
	    {
		    // Example: with m_bRMSRange true, 1.0 becomes about 0.7071; otherwise the value is
		    // returned unchanged.
		    if (m_bRMSRange) 
		    {
			    dElectricalValue /= SQRT2;
		    }
		    return dElectricalValue;
	    }

        internal virtual void SetTechnicalUnits(string strTechnical)
        {
            // Null is stored as empty, so the graph never receives null.
            if (strTechnical == null)
                strTechnical = string.Empty;
            m_strTechnicalunits = strTechnical;
            pnlGraph.SetUnits(m_strTechnicalunits);
    }
        internal virtual void SetTechnicalRanges(double dRangeFrom, double dRangeTo, bool? bRMSRange = null)
        {
            m_dTechnicalRangeFrom = dRangeFrom;
            m_dTechnicalRangeTo = dRangeTo;
            // Null keeps the existing RMS flag; any other value replaces it.
            if (bRMSRange != null)
            {
                m_bRMSRange = (bool)bRMSRange;
            }
            UpdateGraph();
        }

        protected virtual bool GetLinearizationSettings(out SensorLinearizationType linearizationType, out Array linearizationData, out SensorLinConversionType linConversionType)
        {
            linearizationType = SensorLinearizationType.eLIN_TYPE_INVALID;
            linearizationData = null;
            linConversionType = SensorLinConversionType.eLIN_CONVERSION_INVALID;
            return false;
        }

        protected virtual bool SetLinearizationSettings(SensorLinearizationType linearizationType, System.Array linearizationData, SensorLinConversionType linConversionType)
        {
            return false;
        }
        /// <summary>
        /// The base syncs the checkbox with the shared flag, which fires its handler if the state
        /// changes, then redraws.
        /// </summary>
        protected virtual void InitControl(bool bForce)
        {
            chkUseExcitation.Checked = ExcitationChecked;
            UpdateGraph();
        }
        protected virtual void SetNewMeasurementChannel()
        {
        }

        internal virtual void UpdateGraph()
        {
        }

        /// <summary>
        /// A null electrical unit is stored as empty. The technical unit goes through the virtual
        /// SetTechnicalUnits, so overrides there also apply here.
        /// </summary>
        protected virtual void SetUnits(string strTechnicalUnits, string strElectricalUnits)
        {
            if (strElectricalUnits == null)
            {
                strElectricalUnits = string.Empty;
            }
            m_strElectricalUnits = strElectricalUnits;
            SetTechnicalUnits(strTechnicalUnits);
        }
        protected virtual double ElectricalFactor
        {
            get
            {
                return 1.0;
            }
        }
        /// <summary>
        /// Returns the owner's live channel reading converted from base units into the named
        /// electrical unit. The result is NaN without an owner, or when the channel is neither a
        /// CtrlChannel nor a CtrlTimerCounterChannel.
        /// </summary>
        internal static double MeasureChannelValue(TransducerCharacteristicsUserControl Owner, string electricalUnits)
        {
            object objChannel = null;
            if (Owner != null)
            {
                objChannel = Owner.MeasurementChannel;
            }
            double dValue = double.NaN;
            CtrlChannel channel = objChannel as CtrlChannel;
            if (channel != null)
            {
                dValue = channel.GetElectricalValue();
            }
            CtrlTimerCounterChannel counterChannel = objChannel as CtrlTimerCounterChannel;
            if (counterChannel != null)
            {
                dValue = counterChannel.GetElectricalValue();
            }
            if (!(double.IsNaN(dValue)))
            {
                // When the lookup returns null, the value stays in base units.
                UnitString electricalUnit = UnitStrings.Instance[electricalUnits];
                if (electricalUnit != null)
                {
                    dValue = electricalUnit.BaseToDerived(dValue);
                }
            }
            return dValue;
        }
        /// <summary>
        /// lstPoints holds interleaved x,y pairs; for example, [0,1,2,5] gives the points (0,1) and
        /// (2,5). An odd trailing value is ignored.
        /// </summary>
        internal static List<double> FitCurveOnPoints(int nCurveOrder, List<double> lstPoints)
        {
            int nCount = lstPoints.Count / 2;
            double[,] arrPoints = new double[2, nCount];
            for (int i = 0; i < nCount; i++)
            {
                arrPoints[0, i] = lstPoints[i * 2];
                arrPoints[1, i] = lstPoints[(i * 2) + 1];
            }
            double[] arrAbscissas;
            // A null result from the fitter makes this method return null.
            NthOrderCurveFitting.Execute(nCurveOrder, arrPoints, out arrAbscissas);
            if (arrAbscissas == null)
            {
                return null;
            }
            List<double> lstPolynomial = new List<double>();
            int nLength = arrAbscissas.Length;
            // Reversed copy: [a,b,c] from the fitter becomes [c,b,a] in the returned list.
            for (int i = nLength - 1; i >= 0; i--)
            {
                lstPolynomial.Add(arrAbscissas[i]);
            }
            return lstPolynomial;
        }

        /// <summary>
        /// Validity is decided by the graph panel.
        /// </summary>
        internal bool SensorLinearizationValid
        {
            get
            {
                return pnlGraph.SensorLinearizationValid;
            }
        }

        /// <summary>
        /// Lets subclasses signal edits to the owner; without an owner, nothing happens.
        /// </summary>
        internal void TriggerInformationChanged()
        {
            if (m_Owner != null)
            {
                m_Owner.TriggerInformationChangedEvent();
            }
        }
    }
}
