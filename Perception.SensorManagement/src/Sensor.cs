/*
 * Models a measurement sensor as a COM-visible object. It holds descriptive properties, a
 * dictionary of typed settings, linearization data, group membership and naming, and writes
 * changes to a sensor database. Property and setting setters share one path: they refuse changes
 * on a read-only sensor, store the value, record it through AddToChangeList, and call
 * ReportChange, which hands the pending list to the database container and clears it.
 * Linearization data is stored exactly as given and converted on demand: IsDataStandard reduces
 * linear data to an offset and a multiplier, and NormalizeComplexLinearizationData handles the
 * rest, with unit conversion through UnitStrings. ApplySettings pushes linearization and settings
 * into a target between BeginSettings and EndSettings, and TEDS data can fill settings,
 * calibration fields and linearization.
 */
using Perception.Common;
using Perception.Core.Numerics;
using Perception.Core.TechnicalUnits;
using Perception.ILO.Engine;
using Engine = Perception.ILO.Engine;
using Perception.SensorManagement.DatabaseSupport.HBMDB;
using Perception.SensorManagement.Properties;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Perception.SensorManagement
{
	/// <summary>
	/// Abstract base for concrete sensor types. The COM attributes expose it to automation clients
	/// and publish its events through the listed source interface. Derived classes must supply
	/// DefaultNamePrefix and may override the mode, cloning, capability and TEDS hooks. Almost
	/// every public setter first asks IsReadOnly, so a read-only sensor silently keeps its old
	/// values, except while the manager is loading a database.
	/// </summary>
	[ComVisible(true)]
	[ComSourceInterfaces(typeof(PerceptionCommon._ISensorEvents))]
	/// <summary>
	/// To support automation this needs to be wrapped in an COM wrapper...
	/// </summary>
	public abstract class Sensor : PerceptionCommon.ISensor, PerceptionCommon.ISensorCapability,IDisposable
	{

		#region Member variables

		/// <summary>
		/// Name and value tags attached to the sensor; CloneEx copies each pair into the clone.
		/// </summary>
		SensorTagsCollection m_Tags = new SensorTagsCollection();

		/// <summary>
		/// Short name, kept unique only within the group, or within the database when there is no
		/// group. It is changed through SetName so that rename events and the unique name stay in
		/// step.
		/// </summary>
		string m_strName = string.Empty;
		PerceptionCommon.SensorType m_type;

		string m_strManufacturer = string.Empty;
		string m_strUserDefinedID = string.Empty;
		string m_strModel = string.Empty;
		string m_strSerialNumber = string.Empty;
		string m_strID = string.Empty;
		string m_strDescription = string.Empty;
		string m_strDescriptionFile = string.Empty;
		/// <summary>
		/// DateTime.MinValue is the starting value before any calibration date is set.
		/// </summary>
		DateTime m_dtCalibrationDate = DateTime.MinValue;
		string m_strCalibratorName = string.Empty;
		string m_strComment = string.Empty;
        /// <summary>
        /// Linearization type, conversion type and raw data, exactly as last accepted by
        /// SetLinearizationSettings. The conversion helpers work on clones or new arrays and store
        /// results back only through that method.
        /// </summary>
        internal PerceptionCommon.SensorLinearizationType m_linType;
        internal PerceptionCommon.SensorLinConversionType m_linConType;
        internal Array m_arrLinData;
		/// <summary>
		/// All settings keyed by setting type, with values already converted to double, int or
		/// string by SettingTypeDataTypeMatches. Reads and writes through GetSetting, HasSetting,
		/// GetAllSettings and SetSetting take m_lock.
		/// </summary>
		Dictionary<PerceptionCommon.SensorSettingType, object> m_dctSettings = new Dictionary<PerceptionCommon.SensorSettingType, object>(10);

		/// <summary>
		/// Scaling limits in base units (minimum, maximum and range), rebuilt by
		/// SetSensorCapabilityRestrictions whenever scaling or the physical unit is created or
		/// updated. ApplySensorRestrictions reads them to narrow a channel's choices.
		/// </summary>
		Dictionary<PerceptionCommon.SensorCapsRestrictionType, object> m_dctSensorCapabilities = new Dictionary<PerceptionCommon.SensorCapsRestrictionType, object>();

		/// <summary>
		/// Current parent group; only the Group setter, AddToGroup, RemoveFromGroup and Dispose
		/// change it.
		/// </summary>
		SensorGroup m_group;
		string m_strEngUnit;
		string m_strType;
		string m_strStore;
		string m_strBarCode;
		string m_strStorageLocation;
		#endregion Member variables

		/// <summary>
		/// Guards m_dctSettings only; the other fields are used without it.
		/// </summary>
		object m_lock = new object();

		/// <summary>
		/// When true, CanBeUsed allows the sensor only while no settings target is registered.
		/// </summary>
		bool m_bUniqueSensor;
		bool m_bRMSRange;

		/// <summary>
		/// The image and its PNG bytes are kept as a pair: each image setter refreshes the other
		/// form.
		/// </summary>
		System.Drawing.Image m_imgSensorImage;
		byte[] m_byteSensorImage;
		/// <summary>
		/// Amplifier types passed to the constructor; SupportedAmplifierTypes ORs them into one
		/// flag value.
		/// </summary>
		List<PerceptionCommon.AmplifierType> m_lstSupportedAmplifierTypes = new List<PerceptionCommon.AmplifierType>();

		long _positionIndex;
		/// <summary>
		/// Cached group-qualified name built by CreateUniqueName. It stays empty until the first
		/// read of UniqueName, or until a rename or group change rebuilds it.
		/// </summary>
		string _uniqueName;
		/// <summary>
		/// Settings targets currently using this sensor, keyed by target ID so each ID is
		/// registered once. The count drives TargetReferenceCount and CanBeUsed.
		/// </summary>
		Dictionary<int, PerceptionCommon.ISensorSettingsTarget> m_dicTargets = new Dictionary<int, PerceptionCommon.ISensorSettingsTarget>();
		DateTime m_dtCalibrationExpiration = DateTime.MinValue;

		/// <summary>
		/// Pending database changes. Keys are property name strings, setting types or linearization
		/// types, and each key keeps only its latest value. ReportChange passes the dictionary to
		/// SaveSensor and then clears it.
		/// </summary>
		Dictionary<object, object> m_lstChangedProperies;

		/// <summary>
		/// Reads transducer and calibration templates for the TEDS import methods.
		/// </summary>
		internal CTedsSupport m_TedsSupport = new CTedsSupport();

        /// <summary>
        /// The type and amplifier list are set first. The change list is created before the default
        /// settings because SetSetting records each change into it. Every new sensor starts with
        /// scaling -10 to 10 and excitation 0, each converted to its setting's data type.
        /// SetSupportedSensorModes calls a virtual method, so a derived override runs before the
        /// derived class's own constructor body has run.
        /// </summary>
        internal Sensor(PerceptionCommon.SensorType type, PerceptionCommon.AmplifierType[] supportedTypes)
        {
            //设置传感器类型
            m_type = type;
            //初始化支持的放大器类型集合
            m_lstSupportedAmplifierTypes.AddRange(supportedTypes);

            m_lstChangedProperies = new Dictionary<object, object>();

            SetSetting(PerceptionCommon.SensorSettingType.ScalingMin, -10);
            SetSetting(PerceptionCommon.SensorSettingType.ScalingMax, 10);
            SetSetting(PerceptionCommon.SensorSettingType.Excitation, 0);

            SetSupportedSensorModes();
        }

        /// <summary>
        /// Initializes the supported sensor modes.
        /// </summary>
        internal void SetSupportedSensorModes()
		{
			// Derived classes fill the mode list and both texts by reference; the base version
			// leaves them empty.
			InitSupportedSensorModes(ref m_lstSensorModes, ref m_strModesDescription, ref m_strModesToolTipText);
		}

		/// <summary>
		/// Conversion of the sensor settings in Eng Units
		/// into base physical unit of the scaling unit. 
		/// This is needed, as subsequent conversion has to be done in base units.
		/// </summary>
		public void ConvertSensorSettingsToBaseScalingUnitsSensorSettings()
		{
			// The physical unit is read before anything is converted, because the loop below
			// replaces that setting with the base unit. Afterwards ScalingMin and ScalingMax hold
			// base-unit values, and the linearization data has been rewritten in base scaling
			// units.
			UnitString usEng = null;

			// A missing or non-string unit becomes an empty string for the lookup. When the lookup
			// gives no unit, the scaling values are left unchanged.
			GetSetting(PerceptionCommon.SensorSettingType.PhysicalUnit, out object SensorEng_Units);
			var strEng = (SensorEng_Units is string) ? (string)SensorEng_Units : string.Empty;
			usEng = UnitStrings.Instance[strEng];

			// Linearization is converted first, while the physical unit setting still names the
			// derived unit.
			ConvertLinearizationDataToBaseScalingUnitsLinearizationData(usEng);


			// GetAllSettings returns copies, so the SetSetting_Update calls in the loop can change
			// the dictionary without disturbing the iteration.
			GetAllSettings(out Array SettingsArray, out Array SettingValues);

			if ((SettingsArray == null) || (SettingValues == null))
			{
				return;
			}

			int iter;
			// The bounds are read from the array instead of assuming that it starts at index zero.
			for (iter = SettingsArray.GetLowerBound(0); iter <= SettingsArray.GetUpperBound(0); iter++)
			{
				PerceptionCommon.SensorSettingType SensorSettingType = (PerceptionCommon.SensorSettingType)SettingsArray.GetValue(iter);

				switch (SensorSettingType)
				{
					case PerceptionCommon.SensorSettingType.ScalingMin:
					case PerceptionCommon.SensorSettingType.ScalingMax:
						{
							object V = SettingValues.GetValue(iter);
							double value = V is double ? (double)V : double.NaN;

							// Non-double values, and sensors without a resolvable unit, skip to
							// the next setting. Here continue moves on to the next loop pass, not
							// out of the switch.
							if (double.IsNaN(value) || usEng == null)
							{
								continue;
							}

							// Example: if the unit's DerivedToBase multiplies by 1000, a
							// ScalingMax of 10 becomes 10000.
							value = usEng.DerivedToBase(value);
							// SetSetting_Update is called directly. It skips the read-only check,
							// the type conversion, the change list and the save, but it still
							// raises SettingChanged and rebuilds the capability restrictions.
							SetSetting_Update(SensorSettingType, value);
							break;
						}
					case PerceptionCommon.SensorSettingType.PhysicalUnit:
						{
							if (usEng != null)
							{
								// The unit setting now names the unit's base units, so later
								// readers of PhysicalUnit see the base unit.
								SetSetting_Update(SensorSettingType, usEng.BaseUnits);
							}
							break;
						}
					default:
						{
							break;
						}
				}
			}
		}

		private void ConvertLinearizationDataToBaseScalingUnitsLinearizationData(UnitString usScaling)
		{
			// Sensors that need no linearization, or that have no data, keep their data untouched.
			if (LinearizationDataNeeded == false)
			{
				return;
			}

			if (m_arrLinData == null)
			{
				return;
			}

			Array _linData = null;
			// IsDataStandard overwrites both outputs; these starting values only satisfy definite
			// assignment.
			PerceptionCommon.SensorLinearizationType _linType = m_linType;

			// Only the scaling unit is passed, with no electrical unit, so the results are in base
			// scaling units. Data that cannot be reduced to an offset and multiplier is normalised
			// with createLinearSegment false, so multi-segment data stays as points with converted
			// y values, not as segment records.
			if (!IsDataStandard(out _linData, out _linType, null, usScaling))
			{
				NormalizeComplexLinearizationData(out _linData, null, usScaling, false);
			}

			// Set the linearization settings
			// This way, the actually used data is available
			SetLinearizationSettings(_linType, _linData, m_linConType);
		}

		/// <summary>
		/// Applies the linearization data and all settings to the target.
		/// </summary>
		/// <param name="SensorTarget"></param>
		public void ApplySettings(PerceptionCommon.ISensorSettingsTarget SensorTarget)
		{
			// A null target is ignored.
			if (SensorTarget == null)
			{
				return;
			}

			// BeginSettings and EndSettings bracket both the linearization data and the settings,
			// so the target receives them as one batch, with linearization first.
			SensorTarget.BeginSettings();
			ApplyLinearizationData(SensorTarget);

			// all other settings and temp settings
			GetAllSettings(out Array arrSettings, out Array arrValues);
			// Both arrays come from one locked copy, so they have the same length and matching
			// order.
			SensorTarget.SetAllSettings(arrSettings, arrValues);

			SensorTarget.EndSettings();
		}

        /// <summary>
        /// Applies the linearization data.
        /// </summary>
        /// <param name="SensorTarget">The sensor target.</param>
        private void ApplyLinearizationData(PerceptionCommon.ISensorSettingsTarget SensorTarget)
        {
            // Same preconditions as the base-unit conversion: no data needed, or none stored,
            // means the target gets no linearization call.
            if (LinearizationDataNeeded == false)
            {
                return;
            }

            if (m_arrLinData == null)
            {
                return;
            }

            Array _linData = null;
            PerceptionCommon.SensorLinearizationType _linType = m_linType;

            // The electrical unit comes from the BaseScalingUnit setting. No scaling unit is
            // passed here, so multipliers and x values get electrical conversion while offsets
            // stay in base scaling units.
            UnitString usElectrical = null;
            GetSetting(PerceptionCommon.SensorSettingType.BaseScalingUnit, out object SensorElec_Units);
            string strElec = (SensorElec_Units is string) ? (string)SensorElec_Units : string.Empty;
            usElectrical = UnitStrings.Instance[strElec];

            // Two-point and two-coefficient data reach the target as a Standard [offset,
            // multiplier] pair. Everything else is normalised with createLinearSegment true, so
            // multi-segment points become segment records.
            if (!IsDataStandard(out _linData, out _linType, usElectrical, null))
            {
                NormalizeComplexLinearizationData(out _linData, usElectrical, null, true);
            }

            // When normalisation produced nothing, for example for data that is not a double
            // array, the target gets no linearization call.
            if (_linData != null)
            {
                SensorTarget.SetLinearizationData(_linType, _linData);
            }
        }

        /// <summary>
        /// Picks the conversion by stored type. Multi-segment data becomes either segment records
        /// or base-unit points, depending on createLinearSegment. Polynomial coefficients get the
        /// electrical conversion. Any other type is passed through as the same array instance.
        /// </summary>
        private void NormalizeComplexLinearizationData(out Array ActualLinData, UnitString usElectrical, UnitString usScaling, bool createLinearSegment = true)
        {
            if (m_linType == PerceptionCommon.SensorLinearizationType.MultiLinearSegment)
            {
                if (createLinearSegment)
                {
                    CreateLinSegmentInfo(m_arrLinData, usElectrical, usScaling, out ActualLinData);
                }
                else
                {
                    //needs to be fixed to base linearization data
                    AdjustMultiLinearSegmentToBasePoints(m_arrLinData, usScaling, out ActualLinData);
                }
            }
            else if (m_linType == PerceptionCommon.SensorLinearizationType.Polynomial)
            {
                //needs to be fixed to base linearization data
                AdjustPolynomialToBasePoints(m_arrLinData, usElectrical, out ActualLinData);
            }
            else
            {
                ActualLinData = m_arrLinData;
            }
        }

        /// <summary>
        /// Creates the lin segment information.
        /// </summary>
        /// <param name="arrLinData">The arr lin data.</param>
        /// <param name="usElectrical">The us electrical.</param>
        /// <param name="usScaling">The us scaling.</param>
        /// <param name="ActualLinData">The actual lin data.</param>
        private void CreateLinSegmentInfo(Array arrLinData, UnitString usElectrical, UnitString usScaling, out Array ActualLinData)
        {
            // Turns n (x, y) points into n - 1 segment records of four doubles: start x, end x,
            // multiplier and offset. Example: points [0,0, 1,10, 2,30] give [0,1,10,0,
            // 1,2,20,-10]. The second segment has slope (30-10)/(2-1) = 20 and offset 10 - 1*20 =
            // -10.
            ActualLinData = null;

            // Data that is not a double array gives null output.
            if (!(arrLinData is double[] doubleArray))
            {
                return;
            }

            // The integer division ignores an unpaired last value: five values count as two points
            // and give one segment.
            long lpointCount = (doubleArray.Length / 2) - 1;
            var linSegInfo = new double[lpointCount * 4];

            for (long i = 0; i < lpointCount; i++)
            {
                double X1 = doubleArray[i * 2];
                double Y1 = doubleArray[i * 2 + 1];
                double X2 = doubleArray[i * 2 + 2];
                double Y2 = doubleArray[i * 2 + 3];

                // Multiplier and offset come from the unconverted points, before either unit is
                // applied.
                CalculateMultiplierAndOffset(X1, Y1, X2, Y2, out double fMul, out double fOfs);

                // Get the electrical conversion unit
                if (usElectrical != null)
                {
                    // Convert sensor control's base unit to electrical conversion unit
                    fMul = usElectrical.BaseToDerived(fMul);

                    // Convert linearization points
                    X1 = usElectrical.DerivedToBase(X1);
                    // The electrical unit changes the multiplier and both x limits, but not the
                    // offset.
                    X2 = usElectrical.DerivedToBase(X2);
                }

                // Get the scaling unit
                if (usScaling != null)
                {
                    // Convert sensor control's base unit to scaling unit
                    // usScaling == null means: scaling in base units, no need to convert: base to base
                    fMul = usScaling.DerivedToBase(fMul);
                    // The scaling unit converts the multiplier and the offset; the x limits keep
                    // their electrical form.
                    fOfs = usScaling.DerivedToBase(fOfs);
                }

                //Add 4 new Linearization Point
                linSegInfo[i * 4] = X1;
                linSegInfo[i * 4 + 1] = X2;
                linSegInfo[i * 4 + 2] = fMul;
                linSegInfo[i * 4 + 3] = fOfs;
            }

            // ToArray hands out a fresh copy of the record array.
            ActualLinData = linSegInfo.ToArray();
        }

        /// <summary>
        /// Adjusts the multi linear segment to base points.
        /// </summary>
        /// <param name="arrLinData">The arr lin data.</param>
        /// <param name="usScaling">The us scaling.</param>
        /// <param name="arrBaseLinData">The arr base lin data.</param>
        private void AdjustMultiLinearSegmentToBasePoints(Array arrLinData, UnitString usScaling, out Array arrBaseLinData)
        {
            // Returns a same-length copy of the (x, y) points with only the y values converted
            // from the scaling unit to base. Example: if DerivedToBase multiplies by 1000, [0,1,
            // 5,2] becomes [0,1000, 5,2000].
            arrBaseLinData = null;

            // Data that is not a double array gives null output.
            if (!(arrLinData is double[] doubleArray))
            {
                return;
            }

            // An odd count leaves an unpaired value, so the method gives null output instead of
            // reading one element past the end.
            if (doubleArray.Length % 2 != 0)
            {
                return;
            }

            var linearisationPoints = new double[doubleArray.Length];

            for (int i = 0; i < doubleArray.Length; i += 2)
            {
                double X1 = doubleArray[i];
                double Y1 = doubleArray[i + 1];

                //base unit
                if (usScaling != null)
                {
                    Y1 = usScaling.DerivedToBase(Y1);
                }

                linearisationPoints[i] = X1;
                linearisationPoints[i + 1] = Y1;
            }

            arrBaseLinData = linearisationPoints.ToArray();
        }

        /// <summary>
        /// Adjusts the polynomial to base points.
        /// </summary>
        /// <param name="arrLinData">The arr lin data.</param>
        /// <param name="usElectrical">The us electrical.</param>
        /// <param name="arrBaseLinData">The arr base lin data.</param>
        private void AdjustPolynomialToBasePoints(Array arrLinData, UnitString usElectrical, out Array arrBaseLinData)
        {
            // Copies the coefficients. The first one, the constant term, is kept as is; every
            // later coefficient goes through the electrical unit's BaseToDerived. Without an
            // electrical unit the result is a plain copy.
            arrBaseLinData = null;
            if (!(arrLinData is double[] doubleArray))
            {
                return;
            }

            // An empty coefficient list gives null output.
            if (doubleArray.Length == 0)
            {
                return;
            }

            var linearisationPoints = new double[doubleArray.Length];

            double offset = doubleArray[0];
            linearisationPoints[0] = offset;

            for (int i = 1; i < doubleArray.Length; i++)
            {
                double value = doubleArray[i];

                if (usElectrical != null)
                {
                    value = usElectrical.BaseToDerived(value);
                }

                linearisationPoints[i] = value;
            }

            arrBaseLinData = linearisationPoints.ToArray();
        }

        /// <summary>
        /// Determines whether [is data standard] [the specified lin data].
        /// </summary>
        /// <param name="LinData">The lin data.</param>
        /// <param name="LinType">Type of the lin.</param>
        /// <param name="usElectrical">The us electrical.</param>
        /// <param name="usScaling">The us scaling.</param>
        /// <returns><c>true</c> if [is data standard] [the specified lin data]; otherwise, <c>false</c>.</returns>
        private bool IsDataStandard(out Array LinData, out PerceptionCommon.SensorLinearizationType LinType, UnitString usElectrical, UnitString usScaling)
        {
            // Tries to express the stored data as a Standard [offset, multiplier] pair. A true
            // result means LinData holds that pair and LinType is Standard. It works on a clone,
            // so m_arrLinData is never changed here. With no stored data it returns false and a
            // null LinData.
            LinType = m_linType;
            LinData = null;

            bool bStdSensorLinData = false;
            if (m_arrLinData == null)
            {
                return bStdSensorLinData;
            }

            double[] LinearizationData = m_arrLinData.Clone() as double[];

            switch (m_linType)
            {
                case PerceptionCommon.SensorLinearizationType.MultiLinearSegment:
                    // Two points on a multi-segment curve form one straight line. Example: [0,1,
                    // 2,5] gives multiplier 2 and offset 1, returned as [1, 2].
                    if (LinearizationData.Length == 4) // 2 different modes / 1 mode/channel
                    {
                        CalculateMultiplierAndOffset(LinearizationData[0], LinearizationData[1], LinearizationData[2], LinearizationData[3], out double fMul, out double fOfs);

                        // The electrical unit applies only to the multiplier; the scaling unit
                        // below applies to both the multiplier and the offset.
                        if (usElectrical != null)
                        {
                            fMul = usElectrical.BaseToDerived(fMul);
                        }

                        if (usScaling != null)
                        {
                            fMul = usScaling.DerivedToBase(fMul);
                            fOfs = usScaling.DerivedToBase(fOfs);
                        }

                        LinData = new double[] { fOfs, fMul };
                        LinType = PerceptionCommon.SensorLinearizationType.Standard;
                        bStdSensorLinData = true;
                    }
                    break;

                case PerceptionCommon.SensorLinearizationType.Polynomial:
                    // A polynomial with exactly two coefficients is linear. Index 0 is taken as
                    // the offset and index 1 as the multiplier, matching the [offset, multiplier]
                    // order of the other branches.
                    if (LinearizationData.Length == 2)
                    {
                        if (usElectrical != null)
                        {
                            // Elements of a double array are always double, so these type tests
                            // always pass.
                            if (LinearizationData[1] is double)
                            {
                                double y = LinearizationData[1];
                                y = usElectrical.BaseToDerived(y);
                                LinearizationData[1] = y;
                            }
                        }

                        if (usScaling != null)
                        {
                            if (LinearizationData[1] is double)
                            {
                                double y = LinearizationData[1];
                                y = usScaling.DerivedToBase(y);
                                LinearizationData[1] = y;
                            }

                            if (LinearizationData[0] is double)
                            {
                                double y = LinearizationData[0];
                                y = usScaling.DerivedToBase(y);
                                LinearizationData[0] = y;
                            }
                        }

                        LinData = new double[] { LinearizationData[0], LinearizationData[1] };
                        LinType = PerceptionCommon.SensorLinearizationType.Standard;
                        bStdSensorLinData = true;
                    }
                    break;

                case PerceptionCommon.SensorLinearizationType.Standard:
                    // Standard data comes either as four values forming two points, or as two
                    // values already in [offset, multiplier] form. Both shapes end up as an
                    // [offset, multiplier] pair.
                    if (LinearizationData.Length == 4)
                    {
                        CalculateMultiplierAndOffset(LinearizationData[0], LinearizationData[1], LinearizationData[2], LinearizationData[3], out double fMul, out double fOfs);

                        if (usElectrical != null)
                        {
                            fMul = usElectrical.BaseToDerived(fMul);
                        }

                        if (usScaling != null)
                        {
                            fMul = usScaling.DerivedToBase(fMul);
                            fOfs = usScaling.DerivedToBase(fOfs);
                        }

                        LinData = new double[] { fOfs, fMul };
                        LinType = PerceptionCommon.SensorLinearizationType.Standard;
                        bStdSensorLinData = true;
                    }
                    else if (LinearizationData.Length == 2)
                    {
                        if (usElectrical != null)
                        {
                            // fMul
                            if (LinearizationData[1] is double)
                            {
                                double y = LinearizationData[1];
                                y = usElectrical.BaseToDerived(y);
                                LinearizationData[1] = y;
                            }
                        }

                        if (usScaling != null)
                        {
                            // fMul
                            if (LinearizationData[1] is double)
                            {
                                double y = LinearizationData[1];
                                y = usScaling.DerivedToBase(y);
                                LinearizationData[1] = y;
                            }

                            // fOfs
                            if (LinearizationData[0] is double)
                            {
                                double y = LinearizationData[0];
                                y = usScaling.DerivedToBase(y);
                                LinearizationData[0] = y;
                            }
                        }

                        // LinType already equals Standard here, because it was set from m_linType
                        // at the start.
                        LinData = new double[] { LinearizationData[0], LinearizationData[1] };
                        bStdSensorLinData = true;
                    }
                    break;
            }

            // Other types and other lengths return false and leave normalisation to the caller.
            return bStdSensorLinData;
        }

        /// <summary>
        /// Gives the slope and y-intercept of the line through (X1, Y1) and (X2, Y2). Example: (0,
        /// 1) and (2, 5) give multiplier (5-1)/(2-0) = 2 and offset 1 - 0*2 = 1.
        /// </summary>
        private void CalculateMultiplierAndOffset(double X1, double Y1, double X2, double Y2, out double Multiplier, out double Offset)
		{
			Multiplier = 1.0;
			Offset = 0.0;

			// When both x values are equal, the identity values (multiplier 1, offset 0) are
			// returned instead of dividing by zero.
			double denominator = X2 - X1;
			if (denominator == 0.0)
			{
				//error
				return;
			}

			Multiplier = (Y2 - Y1) / denominator;
			Offset = Y1 - X1 * Multiplier;
		}
        #region GroupSupport
        /// <summary>
        /// The setter runs in this order: make the short name unique for the new group, detach the
        /// old group's rename handler, change membership, save the group index (or 0 for no group),
        /// raise GroupChanged with the old and new group, set the Parent flag, and attach the
        /// handler to the new group.
        /// </summary>
        public PerceptionCommon.ISensorGroup Group
		{
			get
			{
				return m_group;
			}

			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}
				//
				// this method changes the parent of this sensor
				// parents are groups
				//
				if ((m_group == value) && (value != null))
				{
					return;
				}


				try
				{
					// Renaming before joining means that adding the sensor cannot create a
					// duplicate short name inside the new group.
					MakeUniqueShortName(value);

					UnhookGroup(m_group);

					SensorGroup oldGroup = m_group;

					if (value != null)
					{
						AddToGroup(value);

						AddToChangeList("Group", m_group.GroupIndex);
						ReportChange();
					}
					else
					{
						// remove the sensor from the group
						RemoveFromGroup();

						AddToChangeList("Group", 0);
						ReportChange();
					}

					// Fire the event
					if ((GroupChanged != null) && !SensorManager.Instance.BlockEvents)
					{
						GroupChanged(this, oldGroup, m_group);
					}

					// tag that this sensor has been changed
					//
					Modified |= SensorModifiedMask.Parent;
					// connect the group with all sensors under it
					//
					HookGroup(m_group);
				}
				catch (Exception exc)
				{
					// Exceptions from the group collections or the save are shown to the user
					// instead of propagating to the caller.
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);

				}
			}
		}

		/// <summary>
		/// Subscribes to the group's unique-name changes so the sensor rebuilds its own unique
		/// name, which embeds the group's unique name.
		/// </summary>
		void HookGroup(SensorGroup group)
		{
			if (group == null)
			{
				return;
			}

			group.UniqueNameChanged += Group_UniqueNameChanged;
		}

		/// <summary>
		/// Rebuilds with the group that raised the event; a change then raises this sensor's own
		/// UniqueNameChanged.
		/// </summary>
		void Group_UniqueNameChanged(PerceptionCommon.ISensorGroup group, string oldName, string newName)
		{
			CreateUniqueName(group);
		}

		/// <summary>
		/// A null group is ignored. This must run while m_group still refers to the old group, so
		/// the handler is removed from the same group it was added to.
		/// </summary>
		void UnhookGroup(SensorGroup group)
		{
			if (group == null)
			{
				return;
			}

			group.UniqueNameChanged -= Group_UniqueNameChanged;
		}

		void AddToGroup(PerceptionCommon.ISensorGroup group)
		{
			// Nothing happens unless the group's Sensors collection is a GroupSensors; in that
			// case m_group also stays unchanged. m_group is assigned before AddSensor runs, so the
			// collection receives a sensor that already points to its new group.
			if (group.Sensors is GroupSensors groupSensors)
			{
				SensorGroup thisGroup = m_group;

				if (thisGroup == null)
				{
					// because the group is being set one off, there is no
					// chance that the old group is being removed properly
					m_group = group as SensorGroup;

					groupSensors.AddSensor(this);
				}
				else
				{
					// When moving, RemoveSensor is given the previous group explicitly, because
					// m_group is overwritten on the next step.
					groupSensors.RemoveSensor(this, thisGroup);

					m_group = group as SensorGroup;

					groupSensors.AddSensor(this);
				}
			}
		}

		/// <summary>
		/// Removes the sensor from its group's collection when that collection is a GroupSensors,
		/// then clears m_group in every case.
		/// </summary>
		void RemoveFromGroup()
		{
			SensorGroup group = m_group;

			if (group != null)
			{
				if (group.Sensors is GroupSensors groupSensors)
				{
					groupSensors.RemoveSensor(this);
				}
			}

			m_group = null;
		}

		#endregion GroupSupport

		#region Cloning Support

		/// <summary>
		/// Creates the clone through SensorManager.CreateSensor with the same type and name,
		/// forwarding addToDatabase. The clone's own setters then copy the values, so each
		/// read-only check and data conversion applies to the clone as well.
		/// </summary>
		public PerceptionCommon.ISensor CloneEx(bool addToDatabase)
		{
			Sensor clone = SensorManager.Instance.CreateSensor(m_type, m_strName, addToDatabase) as Sensor;

			// While Save_Delay is set, the setters below only collect changes. Clearing it at the
			// end triggers one ReportChange for all of them.
			clone.Save_Delay = true;

			clone.Comment = Comment;
			clone.Description = Description;
			clone.DescriptionFile = DescriptionFile;
			clone.Manufacturer = Manufacturer;
			clone.Model = Model;
			clone.UserDefinedID = UserDefinedID;
			clone.SensorImageRaw = SensorImageRaw;
			clone.RMSRange = this.RMSRange;
			clone.UniqueSensor = this.UniqueSensor;

			// child class clones special data
			CloneSpecial(clone);

			// Tags are copied after CloneSpecial, where derived classes copy their own fields, and
			// before linearization and settings.
			foreach (PerceptionCommon.ISensorTag tag in Tags as SensorTagsCollection)
			{
				clone.Tags.Add(tag.Name, tag.Value);
			}

			GetLinearizationSettings(out PerceptionCommon.SensorLinearizationType type, out Array data, out PerceptionCommon.SensorLinConversionType conversionType);
			// Linearization is copied before the settings, and the clone receives the same array
			// instance this sensor holds.
			clone.SetLinearizationSettings(type, data, conversionType);

			// Every setting type is copied, including those this sensor lacks. GetSetting gives
			// null for a missing one, and SetSetting with null removes the clone's matching
			// setting, such as the constructor's default scaling or excitation.
			foreach (PerceptionCommon.SensorSettingType settingType in Enum.GetValues(typeof(PerceptionCommon.SensorSettingType)))
			{
				GetSetting(settingType, out object val);

				clone.SetSetting(settingType, val);
			}

			// PostClone runs after all data is copied and before saving resumes.
			clone.PostClone();

			clone.Save_Delay = false;

			return clone;
		}

		/// <summary>
		/// Same as CloneEx with the clone added to the database.
		/// </summary>
		public PerceptionCommon.ISensor Clone()
		{
			return CloneEx(true);
		}

		/// <summary>
		/// Hooks for derived classes; the base versions do nothing.
		/// </summary>
		internal virtual void CloneSpecial(Sensor sNew)
		{
		}

		internal virtual void PostClone()
		{
		}
		#endregion Cloning Support

		#region Sensor Information

		public string Description
		{
			get
			{
				return m_strDescription;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// Non-null text is trimmed, so "  probe " is stored as "probe"; null is stored
					// as null. Unlike most property setters, Description records the change but
					// sets no Modified flag.
					if (value != null)
					{
						m_strDescription = value.Trim();
					}
					else
					{
						m_strDescription = value;
					}

					AddToChangeList("Description", m_strDescription);
					ReportChange();
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public string ID
		{
			get
			{
				return m_strID;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				// The ID is trimmed, and null or empty becomes an empty string. The change is
				// neither recorded in the change list nor reported to the database.
				if (!string.IsNullOrEmpty(value))
				{
					m_strID = value.Trim();
				}
				else
				{
					m_strID = string.Empty;
				}
			}
		}

		public string Name
		{
			get
			{
				return m_strName;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				// force a new unique name
				string proposedSensorName = value;
				// A blank name falls back to DefaultNamePrefix. A name equal to the current one is
				// ignored. Otherwise a counter suffix is added when the group, or the database if
				// there is no group, already holds the name. Example: setting "Load" when the
				// group has a "Load" gives "Load_001".
				if (string.IsNullOrWhiteSpace(proposedSensorName))
				{
					proposedSensorName = DefaultNamePrefix;
				}
				else if (string.Equals(proposedSensorName, Name))
				{
					return;
				}

				// SetName does nothing when the result equals the current name.
				string proposedName = GetUniqueShortNameWithinGroup(Group, proposedSensorName);

				// will only do the work if the name changed
				SetName(proposedName);
			}
		}

		/// <summary>
		/// The method will force a new short name to prevent name ambiguities
		/// that will confuse the user.
		/// </summary>
		internal void MakeUniqueShortName()
		{
			// Uses the sensor's current group.
			MakeUniqueShortName(Group);
		}

		/// <summary>
		/// The method will force a new short name to prevent name ambiguities
		/// that will confuse the user.
		/// </summary>
		internal void MakeUniqueShortName(PerceptionCommon.ISensorGroup sensorGroup)
		{
			// The current name is checked against the given group's collection, or the database's
			// collection when the group has none.
			string proposedName = GetUniqueShortNameWithinGroup(sensorGroup, Name);
			// The combined unique name is refreshed for the given group, also after a rename
			// (SetName builds it under the sensor's current group).
			if (string.Equals(proposedName, Name) == false)
			{
				// prevent recursion.
				SetName(proposedName);
			}
			// This runs even when the short name did not change, so the unique name is rebuilt for
			// the given group. From the Group setter, that group can differ from the current one.
			CreateUniqueName(sensorGroup);
		}

		/// <summary>
		/// The name is prone to name clashes with each other ...
		/// That name clash can happen when a sensor is added to a group and a sensor with the same short name
		/// is already a member of that group.
		/// </summary>
		/// <param name="sensorGroup"
		/// ></param>
		/// <param name="proposedSensorName"></param>
		/// <returns></returns>
		string GetUniqueShortNameWithinGroup(PerceptionCommon.ISensorGroup sensorGroup, string proposedSensorName)
		{
			// The counter starts at 1 and is formatted with three digits in the invariant culture.
			// It is always appended to the original name: a clash on "Temp" tries "Temp_001", then
			// "Temp_002", never "Temp_001_001". The loop stops at the first name for which the
			// collection returns no sensor.
			string name = proposedSensorName;
			if (string.IsNullOrWhiteSpace(name))
			{
				name = DefaultNamePrefix;
			}

			// The group's Sensors decide. Only when that is null, for example with no group, does
			// the database's collection decide.
			var containerSensors = sensorGroup?.Sensors;
			if (containerSensors == null)
			{
				// take database when the group is empty
				containerSensors = SensorDatabase?.Sensors;
			}

			// With neither collection available, the name is returned unchanged.
			if (containerSensors != null)
			{
				int i = 1;
				string originalName = name;
				while (containerSensors[name] != null)
				{
					// sensor name clash found
					// add a counter...
					name = originalName + "_" + string.Format(CultureInfo.InvariantCulture, "{0:000}", i);
					i++;
				}
			}

			return name;
		}

		/// <summary>
		/// Sets the short name of the sensor, updates the unique name
		/// and informs the group and database collections about the rename.
		/// </summary>
		void SetName(string name)
		{
			// Identical or blank names are ignored, so the short name is never cleared through
			// SetName.
			if (string.Equals(name, m_strName))
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(name))
			{
				return;
			}

			string oldName = m_strName;

			m_strName = name;

			if (string.IsNullOrWhiteSpace(oldName))
			{
				// it seems like this is the 1st name assigned to the sensor, it is created during the CreateSensor method
				// the sensor was not added to group or database yet!!
				ReportChange();
				return;
			}

			// Renamed fires before the unique name is rebuilt and before the collections are told.
			// Handlers see the new short name but still the old unique name.
			if (Renamed != null)
			{
				Renamed(this, oldName, m_strName);
			}

			// create or update this internal combination name...
			CreateUniqueName(Group);

			// Both the group's collection and the database's collection get FireSensorRenamed with
			// the old and new names, when they are SensorsCollection instances.
			if (m_group != null)
			{
				if (m_group.Sensors is SensorsCollection sensors)
				{
					sensors.FireSensorRenamed(this, oldName, m_strName);
				}
			}

			if (SensorDatabase != null)
			{
				if (SensorDatabase.Sensors is SensorsCollection sensors)
				{
					sensors.FireSensorRenamed(this, oldName, m_strName);
				}
			}

			// Modified is updated last; its setter records the flags and saves them.
			Modified |= SensorModifiedMask.Name;
		}

		/// <summary>
		/// True by default, so new sensors are database sensors unless the manager clears this.
		/// </summary>
		private bool m_bAddToDataBase = true;

		/// <summary>
		/// Sets whether the created sensor should be added
		/// to the database or not. If not, the ISensor.Save()
		/// method needs to be called to save the sensor to the
		/// database.
		/// </summary>
		internal bool AddToDataBase
		{
			set
			{
				// Only a real change touches the status. Clearing the flag sets TemporaryStatus;
				// setting it again flips the bit back with XOR, which removes the bit that the
				// false branch added. SetStatus raises StatusChanged when the mask changes.
				if (m_bAddToDataBase == value)
				{
					return;
				}

				m_bAddToDataBase = value;

				// Modify the sensor status...
				if (m_bAddToDataBase)
				{
					SetStatus = Status ^ PerceptionCommon.SensorStatusMask.TemporaryStatus;
				}
				else
				{
					SetStatus = Status | PerceptionCommon.SensorStatusMask.TemporaryStatus;
				}
			}
			get
			{
				return m_bAddToDataBase;
			}
		}

		public PerceptionCommon.SensorType SensorType
		{
			get
			{
				return m_type;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				// The type changes without a change-list entry, a save or a Modified flag.
				m_type = value;
			}
		}

		public DateTime CalibrationDate
		{
			get
			{
				return m_dtCalibrationDate;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					m_dtCalibrationDate = value;

					// CalibrationDate is recorded and flagged as a property change. The TEDS
					// import sets it before CalibrationExpiration, which is computed from it.
					AddToChangeList("CalibrationDate", m_dtCalibrationDate);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public DateTime CalibrationExpiration
		{
			get
			{
				return m_dtCalibrationExpiration;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					m_dtCalibrationExpiration = value;

					// Same pattern as CalibrationDate, under the key CalibrationExpiration.
					AddToChangeList("CalibrationExpiration", m_dtCalibrationExpiration);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public string CalibratorName
		{
			get
			{
				return m_strCalibratorName;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// Unlike the other text setters, the calibrator name is stored untrimmed; both
					// branches store the value as given.
					if (value != null)
					{
						m_strCalibratorName = value;
					}
					else
					{
						m_strCalibratorName = null;
					}

					AddToChangeList("CalibratorName", m_strCalibratorName);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// db table property changes are collected in an collection and
		/// the DB stores the changes periodically
		/// </summary>
		/// <param name="propertyName">name of the property</param>
		/// <param name="value">new value</param>
		void AddToChangeList(object propertyName, object value)
		{
			// Changes are collected unless the manager is loading a database, although an import
			// still collects them. Here the raw ReadOnly bit is tested instead of IsReadOnly, so a
			// read-only sensor collects nothing even during an import.
			if (!SensorManager.Instance.LoadingDB || SensorManager.Instance.ImportingDB)
			{
				if ((Status & PerceptionCommon.SensorStatusMask.ReadOnly) != PerceptionCommon.SensorStatusMask.ReadOnly)
				{
					// A repeated key keeps only the newest value, so two edits before one save
					// produce one entry.
					if (m_lstChangedProperies.ContainsKey(propertyName))
					{
						m_lstChangedProperies[propertyName] = value;
					}
					else
					{
						m_lstChangedProperies.Add(propertyName, value);
					}
				}
			}
		}

		public string Model
		{
			get
			{
				return m_strModel;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strModel = value.Trim();
					}
					else
					{
						m_strModel = value;
					}

					// The model text is recorded under the key Type.
					AddToChangeList("Type", m_strModel);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public string StorageLocation
		{
			get
			{
				return m_strStorageLocation;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// Only non-empty text is trimmed; null and empty strings are stored as given.
					// The change goes under the key Store, while the Location property uses the
					// key Location.
					if (!string.IsNullOrEmpty(value))
					{
						m_strStorageLocation = value.Trim();
					}
					else
					{
						m_strStorageLocation = value;
					}

					AddToChangeList("Store", m_strStorageLocation);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public bool UniqueSensor
		{
			get
			{
				return m_bUniqueSensor;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// This flag also governs CanBeUsed.
					m_bUniqueSensor = value;

					AddToChangeList("UniqueSensor", m_bUniqueSensor);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public string Comment
		{
			get
			{
				return m_strComment;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// The comment is stored untrimmed and may be null.
					m_strComment = value;

					AddToChangeList("Comment", m_strComment);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the filename of the sensor html description
		/// </summary>
		public string DescriptionFile
		{
			get
			{
				return m_strDescriptionFile;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// The file name is trimmed but is not recorded in the change list, not
					// reported and not flagged as modified.
					if (value != null)
					{
						m_strDescriptionFile = value.Trim();
					}
					else
					{
						m_strDescriptionFile = value;
					}
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the manufacturer
		/// </summary>
		public string Manufacturer
		{
			get
			{
				return m_strManufacturer;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strManufacturer = value.Trim();
					}
					else
					{
						m_strManufacturer = value;
					}

					AddToChangeList("Manufacturer", m_strManufacturer);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the SerialNumber
		/// </summary>
		public string SerialNumber
		{
			get
			{
				return m_strSerialNumber;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strSerialNumber = value.Trim();
					}
					else
					{
						m_strSerialNumber = value;
					}

					AddToChangeList("SerialNumber", m_strSerialNumber);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the UserDefinedID
		/// </summary>
		public string UserDefinedID
		{
			get
			{
				return m_strUserDefinedID;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						// Like DescriptionFile, the trimmed value is only stored: no change-list
						// entry, save or Modified flag.
						m_strUserDefinedID = value.Trim();
					}
					else
					{
						m_strUserDefinedID = value;
					}
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the "Eng Unit".
		/// </summary>
		public string PhysicalUnit
		{
			get
			{
				return m_strEngUnit;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						// This property has its own field. It is separate from the PhysicalUnit
						// setting in m_dctSettings, which is the one the unit conversions read.
						m_strEngUnit = value.Trim();
					}
					else
					{
						m_strEngUnit = value;
					}

					AddToChangeList("PhysicalUnit", m_strEngUnit);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the "Type".
		/// </summary>
		public string TypeName
		{
			get
			{
				return m_strType;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strType = value.Trim();
					}
					else
					{
						m_strType = value;
					}

					// Recorded under the key TypeName.
					AddToChangeList("TypeName", m_strType);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public System.Drawing.Image SensorImage
		{
			get
			{
				return m_imgSensorImage;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					m_imgSensorImage = value;
					// The image is encoded to PNG bytes, and those bytes, not the image, go into
					// the change list under SensorImageRaw.
					m_byteSensorImage = ImageToRawData(m_imgSensorImage);

					AddToChangeList("SensorImageRaw", m_byteSensorImage);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public bool RMSRange
		{
			get
			{
				return m_bRMSRange;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					// Recorded under RMSRange and flagged as a property change.
					m_bRMSRange = value;

					AddToChangeList("RMSRange", m_bRMSRange);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

        /// <summary>
        /// Takes encoded bytes, for example from a clone, and decodes them into the image. Unlike
        /// the public setters it has no read-only check; bytes that fail to decode leave the image
        /// null.
        /// </summary>
        internal byte[] SensorImageRaw
		{
			get
			{
				return m_byteSensorImage;
			}

			set
			{
				m_byteSensorImage = value;

				if (m_byteSensorImage == null)
				{
					m_imgSensorImage = null;
				}
				else
				{
					m_imgSensorImage = RawDataToImage(m_byteSensorImage);
				}

				AddToChangeList("SensorImageRaw", m_byteSensorImage);
				ReportChange();

				Modified |= SensorModifiedMask.Properties;
			}
		}

		System.Drawing.Image RawDataToImage(byte[] byteArrayIn)
		{
			if (byteArrayIn == null)
			{
				return null;
			}

			try
			{
				// The stream is left open, because an image made by Image.FromStream needs its
				// stream for as long as the image is used.
				var ms = new MemoryStream(byteArrayIn);
				return System.Drawing.Image.FromStream(ms);
			}
			catch (Exception exc)
			{
				// Undecodable bytes are reported through the assertion helper and yield null
				// instead of throwing.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
				return null;
			}
		}

		byte[] ImageToRawData(System.Drawing.Image img)
		{
			if (img == null)
			{
				return null;
			}

			// Every image is re-encoded as PNG whatever its original format, so bytes read back
			// through SensorImageRaw are always PNG data.
			var ms = new MemoryStream();
			img.Save(ms, ImageFormat.Png);
			// the images are saved in png format
			return ms.ToArray();
		}

		/// <summary>
		/// Gets or sets the Location of the Sensor usage.
		/// </summary>
		public string Location
		{
			get
			{
				return m_strStore;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strStore = value.Trim();
					}
					else
					{
						m_strStore = value;
					}

					// Backed by m_strStore and recorded under the key Location, while
					// StorageLocation has its own field and the key Store.
					AddToChangeList("Location", m_strStore);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Barcode
		/// </summary>
		public string Barcode
		{
			get
			{
				return m_strBarCode;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				try
				{
					if (value != null)
					{
						m_strBarCode = value.Trim();
					}
					else
					{
						m_strBarCode = value;
					}

					// Trimmed like the other text setters and recorded under the key Barcode.
					AddToChangeList("Barcode", m_strBarCode);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		public long PositionIndex
		{
		    get
		    {
		        return _positionIndex;
		    }
		    set
		    {
		        //do not allow to change anything in read only sensors
		        // for example read only sensors that are used
		        if (IsReadOnly())
		        {
		            return;
		        }

		        try
		        {
		            // An unchanged index returns early, so neither a save nor a Modified change
		            // happens.
		            if (_positionIndex == value)
		            {
		                return;
		            }

		            _positionIndex = value;
		            AddToChangeList("PositionIndex", _positionIndex);
		            ReportChange();
		            Modified |= SensorModifiedMask.Properties;
		        }
		        catch (Exception exc)
		        {
		            string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
		            NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
		        }
		    }
		}

		/// <summary>
		/// Gets the localized category of the sensor type.
		/// </summary>
		public string Category
		{
			get
			{
				// Maps the sensor type to a localized category string from the resources; types
				// without a case give an empty string.
				switch (SensorType)
				{
					case PerceptionCommon.SensorType.Voltage:
						return Resources.IDS_SENSOR_CATEGORY_VOLTAGE;
					case PerceptionCommon.SensorType.Current:
						return Resources.IDS_SENSOR_CATEGORY_CURRENT;
					case PerceptionCommon.SensorType.Thermocouple:
						return Resources.IDS_SENSOR_CATEGORY_TC;
					case PerceptionCommon.SensorType.PT:
						return Resources.IDS_SENSOR_CATEGORY_PT;
					case PerceptionCommon.SensorType.Bridge:
						return Resources.IDS_SENSOR_CATEGORY_BRIDGE;
					case PerceptionCommon.SensorType.InductiveBridge:
						return Resources.IDS_SENSOR_CATEGORY_IND_BRIDGE;
					case PerceptionCommon.SensorType.Counter:
						return Resources.IDS_SENSOR_CATEGORY_COUNTER;
					case PerceptionCommon.SensorType.InductiveCounter:
						return Resources.IDS_SENSOR_CATEGORY_IND_COUNTER;
					case PerceptionCommon.SensorType.Frequency:
						return Resources.IDS_SENSOR_CATEGORY_FREQUENCY;
					case PerceptionCommon.SensorType.InductiveFrequency:
						return Resources.IDS_SENSOR_CATEGORY_IND_FREQUENCY;
					case PerceptionCommon.SensorType.PiezoIEPE:
						return Resources.IDS_SENSOR_CATEGORY_PIEZO_IEPE;
					case PerceptionCommon.SensorType.PiezoCharge:
						return Resources.IDS_SENSOR_CATEGORY_PIEZO_CHARGE;
					case PerceptionCommon.SensorType.PiezoResistive:
						return Resources.IDS_SENSOR_CATEGORY_PIEZO_RESISTIVE;
					case PerceptionCommon.SensorType.CAN:
						return Resources.IDS_SENSOR_CATEGORY_CAN;
					case PerceptionCommon.SensorType.LVDT:
						return Resources.IDS_SENSOR_CATEGORY_LVDT;
					case PerceptionCommon.SensorType.Potentiometer:
						return Resources.IDS_SENSOR_CATEGORY_POTENTIOMETER;
					case PerceptionCommon.SensorType.PWM:
						return Resources.IDS_SENSOR_CATEGORY_PWM;
					case PerceptionCommon.SensorType.Resistance:
						return Resources.IDS_SENSOR_CATEGORY_RESISTANCE;
					case PerceptionCommon.SensorType.RPM:
						return Resources.IDS_SENSOR_CATEGORY_RPM;
					case PerceptionCommon.SensorType.SSI:
						return Resources.IDS_SENSOR_CATEGORY_SSI;
					case PerceptionCommon.SensorType.StrainGage:
						return Resources.IDS_SENSOR_CATEGORY_STRAINGAGE;
					case PerceptionCommon.SensorType.CurrentLoop:
						return Resources.IDS_SENSOR_CATEGORY_CURRENTLOOP;
					default:
						return string.Empty;
				}
			}
		}
		#endregion Sensor Properties member accessor functions

		public void Dispose()
		{
			// Detaches the group's rename handler and clears the group field directly, bypassing
			// the Group setter. No event fires, nothing is saved, and the group's collection is
			// not touched.
			UnhookGroup(Group as SensorGroup);
			m_group = null;
		}
		#region TagSupport

		public PerceptionCommon.ISensorTags Tags
		{
			get
			{
				return m_Tags;
			}
		}
		#endregion TagSupport

		#region StatusSupport

		/// <summary>
		/// since we have to way to set the sensor status... for code readabilty we create
		/// different functions, one to read and one to write the status...
		/// </summary>
		public PerceptionCommon.SensorStatusMask Status
		{
			get
			{
				// Read-only to callers; code inside the assembly changes it through SetStatus.
				return m_status;
			}
		}

		bool IsReadOnly()
		{
			bool ret = false;

			// While the manager is loading a database every sensor counts as writable, so loading
			// can fill read-only sensors. Otherwise the ReadOnly status bit decides.
			if (!SensorManager.Instance.LoadingDB)
			{
				if ((Status & PerceptionCommon.SensorStatusMask.ReadOnly) == PerceptionCommon.SensorStatusMask.ReadOnly)
				{
					ret = true;
				}
			}

			return ret;
		}
		#endregion StatusSupport

		#region SensorDatabase support

		PerceptionCommon.ISensorDatabase m_SensorDatabase = null;

		public PerceptionCommon.ISensorDatabase SensorDatabase
		{
			get
			{
				return m_SensorDatabase;
			}
			set
			{
				//do not allow to change anything in read only sensors
				// for example read only sensors that are used
				if (IsReadOnly())
				{
					return;
				}

				// ReportChange saves only when a database is set; a read-only sensor keeps its
				// database.
				m_SensorDatabase = value;
			}
		}
		#endregion SensorDatabase support

		#region StatusSupportAdditional
		PerceptionCommon.SensorStatusMask m_status;

		// These members are used to internally control the
		// sensor status and are not available for external
		// use.
		internal PerceptionCommon.SensorStatusMask SetStatus
		{
			set
			{
				PerceptionCommon.SensorStatusMask status = m_status;
				m_status = value;
				// The old mask is kept for comparison, so StatusChanged fires only on an actual
				// change and only when events are not blocked.
				if ((status != m_status) && (StatusChanged != null) && (!SensorManager.Instance.BlockEvents))
				{
					StatusChanged(this);
				}
			}
		}
		#endregion StatusSupportAdditional

		#region ModifiedFlags

		// for the modification flag
		internal enum SensorModifiedMask
		{
			/// <summary>
			/// Single-bit flags that setters combine with |=, so several kinds of modification can
			/// be pending at once.
			/// </summary>
			Parent = 0x01,
			Name = 0x02,
			Properties = 0x04,
			Other = 0x08,
		}

		SensorModifiedMask m_modified;

		internal SensorModifiedMask Modified
		{
			get
			{
				return m_modified;
			}
			set
			{
				try
				{
					// Storing the flags also records them as an int under Modified and saves. A
					// setter that saves its own value and then sets Modified therefore calls
					// ReportChange twice.
					m_modified = value;

					AddToChangeList("Modified", (int)m_modified);
					ReportChange();
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}
		#endregion ModifiedFlags

		#region DataEvents

		public delegate void ISensorRenamedDelegate(PerceptionCommon.ISensor sensor, string oldName, string newName);

		public delegate void ISensorSettings_SettingAndValue(PerceptionCommon.SensorSettingType settingType, object newValue);

		public delegate void ISensorSettings_SettingTypeOnly(PerceptionCommon.SensorSettingType settingType);

		public delegate void ISensorDelegate(PerceptionCommon.ISensor sensor);

		public delegate void ISensorLinearizationDataDelegate(PerceptionCommon.SensorLinearizationType type, Array LinearizationData);

		public delegate void ISensorGroupChangedDelegate(PerceptionCommon.ISensor sensor, PerceptionCommon.ISensorGroup oldGroup, PerceptionCommon.ISensorGroup newGroup);

		/// <summary>
		/// Renamed comes from SetName. The setting events come from the create, update and remove
		/// helpers, which SetSetting calls while holding m_lock. LinearizationDataChanged carries
		/// the converted data from SetLinearizationSettings.
		/// </summary>
		public event ISensorRenamedDelegate Renamed;      
		public event ISensorSettings_SettingAndValue SettingChanged;
		public event ISensorSettings_SettingAndValue SettingAdded;
		public event ISensorSettings_SettingTypeOnly SettingRemoved;
		public event ISensorDelegate StatusChanged;
		public event ISensorLinearizationDataDelegate LinearizationDataChanged;
		/// <summary>
		/// Raised by SetRequiredChannelCapabilitiesList after a requirement is added, changed or
		/// removed.
		/// </summary>
		public event ISensorDelegate RequiredSettingChanged;
		public event ISensorGroupChangedDelegate GroupChanged;
		#endregion DataEvents

		public override string ToString()
		{
			// Returns the enum name of the sensor type, so a bridge sensor prints as Bridge.
			return SensorType.ToString();
		}

		/// <summary>
		/// Registers the channel capabilities a setting requires.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <param name="newVal">The new value.</param>
		internal virtual void CheckRequiredChannelCapabilities(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
		{
			// Maps the bridge-related setting types to the channel capability each one needs;
			// other settings leave the requirements unchanged. Derived classes can add mappings by
			// overriding.
			switch (SensorSettingType)
			{
				case PerceptionCommon.SensorSettingType.Bridge_Excitation_Current:
					SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_EXCITATION_CURRENT, newVal);
					break;
				case PerceptionCommon.SensorSettingType.Bridge_Shunt:
					SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_RSHUNT, newVal);
					break;
				case PerceptionCommon.SensorSettingType.BridgeCompletion:
					SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_BRIDGE_COMPLETION, newVal);
					break;
				case PerceptionCommon.SensorSettingType.BridgeConfiguration:
					SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_BRIDGE_CONFIG, newVal);
					break;
				case PerceptionCommon.SensorSettingType.BridgeECal:
					SetRequiredChannelCapabilities((int)Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_ECAL, newVal);
					break;
			}
		}

		internal void SetRequiredChannelCapabilities(int capabilities, object newVal)
		{
			// Reduces the value to one double: numbers are widened, and strings are parsed with
			// the current culture. Null, or anything that cannot be converted, gives no value,
			// which removes the requirement. Example: "2.5" under an English culture gives the
			// list [2.5].
			List<double> lstNewValues = null;
			double? d = null;
			if (newVal is int)
			{
				d = (int)newVal;
			}
			if (newVal is short)
			{
				d = (short)newVal;
			}
			else if (newVal is long)
			{
				d = (long)newVal;
			}
			else if (newVal is double)
			{
				d = (double)newVal;
			}
			else if (newVal is float)
			{
				d = (double)(float)newVal;
			}
			else if (newVal is string)
			{
				double convertedValue = 0;
				if (double.TryParse(newVal.ToString(), out convertedValue))
				{
					d = convertedValue;
				}
			}
			else if (newVal != null)
			{
				// Any other object is cast to int, which either succeeds or throws. A throw is
				// reported through the assertion helper and leaves no value.
				double convertedValue = 0;
				try
				{
					if (double.TryParse(((int)newVal).ToString(), out convertedValue))
					{
						d = convertedValue;
					}
				}
				catch (Exception ex)
				{
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
				}
			}

			if (d.HasValue)
			{
				lstNewValues = new List<double> { d.Value };
			}
			else
			{
				lstNewValues = null;
			}

			SetRequiredChannelCapabilitiesList(capabilities, lstNewValues);
		}

		/// <summary>
		/// Capability checkers required by the current settings, at most one entry per matching
		/// checker.
		/// </summary>
		internal List<ChannelCapabilitiesChecker> requiredChannelCapabilities = new List<ChannelCapabilitiesChecker>();

		internal virtual void SetRequiredChannelCapabilitiesList(int capabilities, List<double> lstNewValues)
		{
			// The flag ends up true when something changed: a checker was added, its values
			// replaced or an entry removed. RequiredSettingChanged fires only then.
			bool _valueisUnchanged = true;

			// The special check can turn the values into null, which turns the update into a
			// removal.
			lstNewValues = CheckSpecialRequiredChannelCapabilities(capabilities, lstNewValues);

			ChannelCapabilitiesChecker chk = GetChannelCapabilitiesChecker(capabilities, lstNewValues);

			if (lstNewValues != null)
			{
				// IndexOf relies on the checker type's Equals to find an existing entry for the
				// new checker.
				int index = requiredChannelCapabilities.IndexOf(chk);
				if (index >= 0)
				{
					List<double> valuesx = requiredChannelCapabilities[index].Values;
					// List<double> does not override Equals, so this is reference equality. Only
					// the very same list instance counts as unchanged.
					if (object.Equals(lstNewValues, valuesx))
					{
						// The value is un changed
						_valueisUnchanged = false;
					}
					else
					{
						requiredChannelCapabilities[index].Values = lstNewValues;
					}
				}
				else
				{
					requiredChannelCapabilities.Add(chk);
				}
			}
			else
			{
				// Remove reports whether an entry existed, so removing a requirement that was
				// never set raises no event.
				_valueisUnchanged = requiredChannelCapabilities.Remove(chk);
			}

			if ((_valueisUnchanged == true) && (RequiredSettingChanged != null))
			{
				RequiredSettingChanged(this);
			}
		}

		internal virtual ChannelCapabilitiesChecker GetChannelCapabilitiesChecker(int capabilities, List<double> lstNewValues)
		{
			// The base version wraps the flags and values in a CtrlChannelCapabilitiesChecker;
			// derived classes may return other checker types.
			return new CtrlChannelCapabilitiesChecker((Perception.ILO.Engine.CtrlChannelCapabilities)capabilities, lstNewValues);
		}

		internal virtual List<double> CheckSpecialRequiredChannelCapabilities(int capabilities, List<double> lstNewValues)
		{
			// A shunt value of 0 or -1 clears the requirement only on Bridge sensors, while
			// excitation and excitation-current values of 0 or -1 clear it on any sensor. Example:
			// Bridge_Shunt set to 0 on a bridge sensor removes the shunt requirement instead of
			// requiring 0.
			var flags = (Perception.ILO.Engine.CtrlChannelCapabilities)capabilities;

			// shunt 0 or -1 on a bridge sensor means shunt off, nothing is required
			if (flags == Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_RSHUNT)
			{
				if (this.SensorType == PerceptionCommon.SensorType.Bridge && (lstNewValues != null))
				{
					if ((lstNewValues.Contains(0.0)) || (lstNewValues.Contains(-1.0)))
					{
						lstNewValues = null;
					}
				}
			}

			// 0 or -1 means nothing is required
			if ((flags == Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_EXCITATION) || (flags == Perception.ILO.Engine.CtrlChannelCapabilities.CA_SENSOR_EXCITATION_CURRENT))
			{
				if (lstNewValues != null)
				{
					if ((lstNewValues.Contains(0.0)) || (lstNewValues.Contains(-1.0)))
					{
						lstNewValues = null;
					}
				}
			}

			return lstNewValues;
		}


		/// <summary>
		/// Gets all settings.
		/// </summary>
		/// <param name="sensorSettingArray">A safe array of settings type.</param>
		/// <param name="pValues">A safe array of the  values of these settings.</param>
		public void GetAllSettings(out Array sensorSettingArray, out Array pValues)
		{
			lock (m_lock)
			{
				// Keys and values of an unchanged Dictionary enumerate in the same order, so index
				// i of both arrays belongs together. The lock stops SetSetting from changing the
				// dictionary between the two copies.
				sensorSettingArray = m_dctSettings.Keys.ToArray();
				pValues = m_dctSettings.Values.ToArray();
			}
		}

		/// <summary>
		/// Gets the setting.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <param name="pVal">The value of the setting.</param>
		public void GetSetting(PerceptionCommon.SensorSettingType SensorSettingType, out object pVal)
		{
			// A missing setting yields null; callers here test the type of the result before using
			// it.
			pVal = null;

			lock (m_lock)
			{
				if (m_dctSettings.ContainsKey(SensorSettingType))
				{
					pVal = m_dctSettings[SensorSettingType];
				}
			}
		}

		/// <summary>
		/// Determines whether the specified setting is available.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <returns><c>true</c> if the specified sensorSettingType has setting; otherwise, <c>false</c>.</returns>
		public bool HasSetting(PerceptionCommon.SensorSettingType SensorSettingType)
		{
			bool result = false;

			lock (m_lock)
			{
				if (m_dctSettings.ContainsKey(SensorSettingType))
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Sets the setting.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <param name="newVal">The new value.</param>
		public void SetSetting(PerceptionCommon.SensorSettingType SensorSettingType, object newVal)
		{
			//do not allow to change anything in read only sensors
			// for example read only sensors that are used
			if (IsReadOnly())
			{
				return;
			}

			try
			{
				// Requirements are updated before the value is validated, so a value that later
				// fails conversion has still changed the required capabilities.
				CheckRequiredChannelCapabilities(SensorSettingType, newVal);

				object objConvertedValue = null;

				// A value that cannot be converted to the setting's type is dropped without a
				// change.
				if (!SettingTypeDataTypeMatches(SensorSettingType, newVal, out objConvertedValue))
				{
					return;
				}

				bool toUpdate = false;

				lock (m_lock)
				{
					// There are three outcomes. An existing setting is updated, or removed when
					// newVal is null. A missing setting is created when a converted value exists.
					// Null for a missing setting does nothing.
					if (m_dctSettings.ContainsKey(SensorSettingType))
					{
						// This tests the raw newVal. A non-null value for a setting type without
						// type bits converts to null and is stored as null instead of removing the
						// setting.
						if (newVal != null)
						{
							//update
							toUpdate = SetSetting_Update(SensorSettingType, objConvertedValue);
						}
						else
						{
							//remove
							SetSetting_Remove(SensorSettingType);
							toUpdate = true;
						}
					}
					else // add
					{
						if (objConvertedValue != null)
						{
							//create
							SetSetting_Create(SensorSettingType, objConvertedValue);
							toUpdate = true;
						}
					}
				}

				// The change list, save and Modified flag run outside the lock; for a removal the
				// recorded value is null.
				if (toUpdate)
				{
					AddToChangeList(SensorSettingType, objConvertedValue);
					ReportChange();

					Modified |= SensorModifiedMask.Properties;
				}
			}
			catch (Exception exc)
			{
				string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
				NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
			}
		}

		/// <summary>
		/// Sets the setting_ create.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <param name="objConvertedValue">The new value.</param>
		void SetSetting_Create(PerceptionCommon.SensorSettingType SensorSettingType, object objConvertedValue)
		{
			// Runs with m_lock held. Add would throw on an existing key, but SetSetting only calls
			// this after checking the key is absent.
			m_dctSettings.Add(SensorSettingType, objConvertedValue);

			SetSensorCapabilityRestrictions(SensorSettingType, objConvertedValue);

			if (SettingAdded != null)
			{
				SettingAdded(SensorSettingType, objConvertedValue);
			}
		}

		/// <summary>
		/// Setting specific sensor caps.
		/// The user has to be informed about min/max which is not included in some sensor versions/types.
		/// </summary>
		/// <param name="SensorSettingType"></param>
		/// <param name="objConvertedValue"></param>
		void SetSensorCapabilityRestrictions(PerceptionCommon.SensorSettingType SensorSettingType, object objConvertedValue)
		{
			// Any change to scaling min, max or physical unit rebuilds all three scaling
			// restrictions in base units; missing or non-double scaling values count as 0. Example
			// without a unit: min -10 and max 10 give minimum -10, maximum 10 and range 20.
			if ((SensorSettingType == PerceptionCommon.SensorSettingType.ScalingMax) || (SensorSettingType == PerceptionCommon.SensorSettingType.ScalingMin) || (SensorSettingType == PerceptionCommon.SensorSettingType.PhysicalUnit))
			{
				GetSetting(PerceptionCommon.SensorSettingType.PhysicalUnit, out object SensorEng_Units);

				string strEngUnits = (SensorEng_Units is string) ? (string)SensorEng_Units : string.Empty;
				UnitString usEngUnits = UnitStrings.Instance[strEngUnits];

				GetSetting(PerceptionCommon.SensorSettingType.ScalingMin, out object range_min);
				double dRange_Min = range_min is double ? (double)range_min : 0.0;

				GetSetting(PerceptionCommon.SensorSettingType.ScalingMax, out object range_max);
				double dRange_Max = range_max is double ? (double)range_max : 0.0;

				if (usEngUnits != null)
				{
					dRange_Min = usEngUnits.DerivedToBase(dRange_Min);
					dRange_Max = usEngUnits.DerivedToBase(dRange_Max);
				}

				double dRange = dRange_Max - dRange_Min;

				// Existing entries are removed first because Dictionary.Add throws on a duplicate
				// key.
				if (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum))
				{
					m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum);
				}

				if (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum))
				{
					m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum);
				}

				if (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange))
				{
					m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange);
				}

				m_dctSensorCapabilities.Add(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum, dRange_Min);
				m_dctSensorCapabilities.Add(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum, dRange_Max);
				m_dctSensorCapabilities.Add(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange, dRange);
			}
		}

		/// <summary>
		/// Sets the setting_ update.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		/// <param name="objConvertedValue">The new value.</param>
		bool SetSetting_Update(PerceptionCommon.SensorSettingType SensorSettingType, object objConvertedValue)
		{
			//no change
			if (m_dctSettings[SensorSettingType] == objConvertedValue)
			{
				return false;
			}

			// The == test above compares object references. A freshly boxed number never equals
			// the stored one, so numeric updates from SetSetting always count as changes. The
			// base-unit conversion also calls this method, without the lock and with a key it
			// knows exists.
			m_dctSettings[SensorSettingType] = objConvertedValue;

			SetSensorCapabilityRestrictions(SensorSettingType, objConvertedValue);

			if (SettingChanged != null)
			{
				SettingChanged(SensorSettingType, objConvertedValue);
			}

			return true;
		}

		/// <summary>
		/// Sets the setting_ remove.
		/// </summary>
		/// <param name="SensorSettingType">Type of the sensor setting.</param>
		void SetSetting_Remove(PerceptionCommon.SensorSettingType SensorSettingType)
		{
			// Removing scaling min or max drops the matching base-unit bound from the restrictions
			// and leaves the others in place; SettingRemoved then fires.
			m_dctSettings.Remove(SensorSettingType);

			switch (SensorSettingType)
			{
				case PerceptionCommon.SensorSettingType.ScalingMin:
					if (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum))
					{
						m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum);
					}

					if ((m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum) == true)
					&& (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum) == false)
					&& (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange) == true))
					{
						m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange);
					}
					break;


				case PerceptionCommon.SensorSettingType.ScalingMax:

					if (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum))
					{
						m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum);
					}

					if ((m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum) == true)
					&& (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum) == false)
					&& (m_dctSensorCapabilities.ContainsKey(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange) == true))
					{
						m_dctSensorCapabilities.Remove(PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange);
					}
					break;

				default:
					break;
			}

			if (SettingRemoved != null)
			{
				SettingRemoved(SensorSettingType);
			}
		}

		internal virtual bool LinearizationDataNeeded
		{
			get
			{
				// Derived sensors return false when they use no linearization; conversion and
				// ApplySettings then skip the data.
				return true;
			}
		}

		public bool GetLinearizationDataNeeded()
		{
			return LinearizationDataNeeded;
		}

		/// <summary>
		/// Gets the sensor linearization settings.
		/// </summary>
		/// <param name="linearizationType">Type of the lin.</param>
		/// <param name="linearizationData">The lin data.</param>
		/// <param name="linConversionType">Type of the lin con.</param>
		public void GetLinearizationSettings(out PerceptionCommon.SensorLinearizationType linearizationType, out Array linearizationData, out PerceptionCommon.SensorLinConversionType linConversionType)
		{
			// Returns the stored array itself, not a copy.
			linearizationType = m_linType;
			linearizationData = m_arrLinData;
			linConversionType = m_linConType;
		}

		/// <summary>
		/// Gets the zero and sensitivity 
		/// This is a preliminary solution.
		/// </summary>
		/// <param name="dZero"></param>
		/// <param name="dSensitivity"></param>
		public void GetZeroSensitivity(out double dZero, out double dSensitivity)
		{
			// Both outputs stay NaN unless scaling min, scaling max and usable linearization data
			// are all present.
			dZero = double.NaN;
			dSensitivity = double.NaN;

			GetSetting(PerceptionCommon.SensorSettingType.ScalingMin, out object obj);
			double dUCall = obj is double ? (double)obj : double.NaN;

			if (double.IsNaN(dUCall))
			{
				return;
			}

			GetSetting(PerceptionCommon.SensorSettingType.ScalingMax, out obj);
			double dECal = obj is double ? (double)obj : double.NaN;

			if (double.IsNaN(dECal))
			{
				return;
			}

			GetLinearizationSettings(out PerceptionCommon.SensorLinearizationType linearizationType, out Array linearizationData, out PerceptionCommon.SensorLinConversionType linConversionType);

			if (linearizationData == null)
			{
				return;
			}

			double dConstant = double.NaN;
			double dMul = double.NaN;

			// Case 1 reads the data as [constant, multiplier]; case 2 computes them from two
			// points. The two cases require different conversion types, so at most one applies.
			if (((linearizationType == PerceptionCommon.SensorLinearizationType.Standard) && (linConversionType == PerceptionCommon.SensorLinConversionType.Derived2DerivedFix)) || (linConversionType == PerceptionCommon.SensorLinConversionType.Derived2Derived))
			{
				if (linearizationData.Length >= 2)
				{
					//case 1:
					obj = linearizationData.GetValue(0);
					dConstant = obj is double ? (double)obj : double.NaN;

					obj = linearizationData.GetValue(1);
					dMul = obj is double ? (double)obj : double.NaN;
				}
			}


			if (((linearizationType == PerceptionCommon.SensorLinearizationType.Standard) && (linConversionType == PerceptionCommon.SensorLinConversionType.Derived2Base))
				|| ((linearizationType == PerceptionCommon.SensorLinearizationType.MultiLinearSegment) && (linConversionType == PerceptionCommon.SensorLinConversionType.Base2Base)))
			{
				if (linearizationData.Length >= 4)
				{
					//case 2:
					double dX1, dY1, dX2, dY2;

					dX1 = double.NaN;
					dY1 = double.NaN;
					dX2 = double.NaN;
					dY2 = double.NaN;

					obj = linearizationData.GetValue(0);
					dX1 = obj is double ? (double)obj : double.NaN;

					obj = linearizationData.GetValue(1);
					dY1 = obj is double ? (double)obj : double.NaN;

					obj = linearizationData.GetValue(2);
					dX2 = obj is double ? (double)obj : double.NaN;

					obj = linearizationData.GetValue(3);
					dY2 = obj is double ? (double)obj : double.NaN;

					if ((!double.IsNaN(dX1)) && (!double.IsNaN(dY1)) && (!double.IsNaN(dX2)) && (!double.IsNaN(dY2)) && (dX2 - dX1 != 0))
					{
						dMul = (dY2 - dY1) / (dX2 - dX1);
						dConstant = dY1 - (dMul * dX1);
					}
				}
			}

			if ((!double.IsNaN(dConstant)) && (!double.IsNaN(dMul)))
			{
				// Zero is the x where the line crosses zero, times 1000. Sensitivity is the larger
				// absolute scaling limit divided by the multiplier, times 1000. Example: constant
				// 1, multiplier 2 and scaling -10..10 give zero -500 and sensitivity 10/2*1000 =
				// 5000.
				dZero = -1 * (dConstant / dMul) * 1000.0;

				if ((!double.IsNaN(dECal)) && (!double.IsNaN(dUCall)))
				{
					dSensitivity = Math.Max(Math.Abs(dUCall), Math.Abs(dECal)) / dMul * 1000.0;
				}
			}
		}

		/// <summary>
		/// Sets the linearization data.
		/// </summary>
		/// <param name="linearizationType">Type of the lin.</param>
		/// <param name="linearizationData">The lin data.</param>
		/// <returns></returns>
		public void SetLinearizationSettings(PerceptionCommon.SensorLinearizationType linearizationType, Array linearizationData, PerceptionCommon.SensorLinConversionType linConversionType)
		{
			// Linearization types other than the three handled leave isValid false, so their data
			// is ignored without notice.
			bool isValid = false;

			switch (linearizationType)
			{
				case PerceptionCommon.SensorLinearizationType.MultiLinearSegment:
					{
						isValid = Validate_MultiLinearSegment_LinData(linearizationData);
						break;
					}
				case PerceptionCommon.SensorLinearizationType.Polynomial:
					{
						isValid = Validate_Polynomial_LinData(linearizationData);
						break;
					}
				case PerceptionCommon.SensorLinearizationType.Standard:
					{
						isValid = Validate_Standard_LinData(linearizationData);
						break;
					}
			}

			if (!isValid)
			{
				return;
			}

			try
			{
				// The raw data is stored as given, keeping the caller's array instance; converted
				// forms are computed from it on demand.
				m_linType = linearizationType;
				m_arrLinData = linearizationData;
				m_linConType = linConversionType; 

				Array _linData = null;
				PerceptionCommon.SensorLinearizationType _linType = m_linType;

				UnitString usElectrical = null;
				GetSetting(PerceptionCommon.SensorSettingType.BaseScalingUnit, out object SensorElec_Units);
				string strElec = (SensorElec_Units is string) ? (string)SensorElec_Units : string.Empty;
				usElectrical = UnitStrings.Instance[strElec];

				// This conversion only feeds the event. Subscribers get the Standard pair, or the
				// normalised segments with the electrical unit applied. They get the raw data only
				// when normalisation produced nothing.
				if (!IsDataStandard(out _linData, out _linType, usElectrical, null))
				{
					NormalizeComplexLinearizationData(out _linData, usElectrical, null, true);
				}

				// Infrom subscribers about about this numeric change
				if (LinearizationDataChanged != null)
				{
					if (_linData != null)
					{
						LinearizationDataChanged(_linType, _linData);
					}
					else
					{
						LinearizationDataChanged(m_linType, m_arrLinData);
					}
				}

				// The change-list key is the linearization type value itself, and its value is the
				// raw array.
				AddToChangeList(linearizationType, linearizationData);
				ReportChange();

				Modified |= SensorModifiedMask.Properties;
			}
			catch (Exception exc)
			{
				string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
				NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
			}
		}

		private bool Validate_Standard_LinData(Array data)
		{
			//x1 x2 Sensitivity Zero
			if (data == null)
			{
				return false;
			}
			// Two values form an [offset, multiplier] pair. Four values are two points [x1, y1,
			// x2, y2] whose x values must differ, so that CalculateMultiplierAndOffset has a
			// nonzero denominator. Any other length is rejected.
			if (data.Length == 2)
			{
				return true;
			}
			else if (data.Length == 4)
			{
				return (((double[])data)[0] != ((double[])data)[2]);
			}
			return false;
		}

		private bool Validate_Polynomial_LinData(Array data)
		{
			// A polynomial needs at least a constant and one coefficient.
			if (data.Length < 2)
			{
				return false;
			}
			return true;
		}

		private bool Validate_MultiLinearSegment_LinData(Array data)
		{
			// Points come in (x, y) pairs; an empty array also passes.
			if (data.Length % 2 != 0)
			{
				return false;
			}
			return true;
		}

		private static bool SettingTypeDataTypeMatches(PerceptionCommon.SensorSettingType sensorSettingType, object newVal, out object ConvertedValue)
		{
			ConvertedValue = null;
			// Null counts as valid with a null converted form, which SetSetting treats as removal.
			if (newVal == null)
			{
				return true;
			}
			try
			{
				// The target type comes from flag bits in the setting type's value, tested for
				// double first, then int, then string. A type with none of these bits gives a null
				// converted value even for non-null input.
				if (IsDoubleSetting(sensorSettingType))
				{
					// Conversion uses the current culture, so the string "1,5" becomes 1.5 under a
					// culture whose decimal separator is a comma.
					ConvertedValue = System.Convert.ToDouble(newVal, CultureInfo.CurrentCulture);
				}
				else if (IsIntSetting(sensorSettingType))
				{
					ConvertedValue = System.Convert.ToInt32(newVal, CultureInfo.CurrentCulture);
				}
				else if (IsStringSetting(sensorSettingType))
				{
					if (newVal != null)
					{
						ConvertedValue = System.Convert.ToString(newVal, CultureInfo.CurrentCulture).Trim();
					}
					else
					{
						ConvertedValue = System.Convert.ToString(newVal, CultureInfo.CurrentCulture);
					}
				}
			}
			catch (Exception e)
			{
				// A failed conversion is reported and returns false, which makes SetSetting drop
				// the value.
				percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				return false;
			}
			return true;
		}

		private static bool IsStringSetting(PerceptionCommon.SensorSettingType sensorSettingType)
		{
			// Tests the string type bit carried in the setting type's value; the int and double
			// tests below work the same way with their own bits.
			if (((uint)sensorSettingType & 0x40000000) == 0x40000000)
			{
				return true;
			}
			return false;
		}

		private static bool IsIntSetting(PerceptionCommon.SensorSettingType sensorSettingType)
		{
			if (((uint)sensorSettingType & 0x20000000) == 0x20000000)
			{
				return true;
			}
			return false;
		}

		private static bool IsDoubleSetting(PerceptionCommon.SensorSettingType sensorSettingType)
		{
			if (((uint)sensorSettingType & 0x10000000) == 0x10000000)
			{
				return true;
			}
			return false;
		}

		public void ApplySensorRestrictions(string channelUnits, PerceptionCommon.SensorCapsRestrictionType sensorCapsRestriction,
		ref PerceptionCommon.SensorSettingUsage Usage, ref object LowerBound, ref object UpperBound, ref object ValueList, ref object ValueListItemEnabled)
		{
			// Narrows the bounds and value list a channel offers for one restriction, using the
			// base-unit limits from m_dctSensorCapabilities converted into the channel's unit.
			// Nothing changes when no channel unit is given or the restriction is not stored.
			if (string.IsNullOrEmpty(channelUnits))
			{
				return;
			}

			//Check if restriction is necessary
			if (!m_dctSensorCapabilities.ContainsKey(sensorCapsRestriction))
			{
				return;
			}

			// If the lookup gives no unit, the bounds below are passed on in base units.
			UnitString usCh = UnitStrings.Instance[channelUnits];

			switch (sensorCapsRestriction)
			{
				// The minimum and maximum restrictions give the same result: both bounds are set
				// from whichever stored limits exist.
				case PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum: //Eng Disabled, Not Readonly
					{
						m_dctSensorCapabilities.TryGetValue(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum, out object valueLow);

						if (valueLow != null)
						{
							if (usCh != null)
							{
								LowerBound = usCh.BaseToDerived((double)valueLow);
							}
							else
							{
								LowerBound = valueLow;
							}
						}

						m_dctSensorCapabilities.TryGetValue(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum, out object valueHigh);

						if (valueHigh != null)
						{
							if (usCh != null)
							{
								UpperBound = usCh.BaseToDerived((double)valueHigh);
							}
							else
							{
								UpperBound = valueHigh;
							}
						}
					}
					break;

				case PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum:
					{
						m_dctSensorCapabilities.TryGetValue(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMinimum, out object valueLow);

						if (valueLow != null)
						{
							if (usCh != null)
							{
								LowerBound = usCh.BaseToDerived((double)valueLow);
							}
							else
							{
								LowerBound = valueLow;
							}
						}

						m_dctSensorCapabilities.TryGetValue(PerceptionCommon.SensorCapsRestrictionType.BaseScalingMaximum, out object valueHigh);

						if (valueHigh != null)
						{
							if (usCh != null)
							{
								UpperBound = usCh.BaseToDerived((double)valueHigh);
							}
							else
							{
								UpperBound = valueHigh;
							}
						}
					}
					break;

				case PerceptionCommon.SensorCapsRestrictionType.PreScalingRange:
					{
						Debugger.Break();
						break;
					}

				case PerceptionCommon.SensorCapsRestrictionType.BaseScalingRange:
					{
						// For the range restriction, the stored range becomes the upper bound, and
						// value-list entries above it are disabled.
						m_dctSensorCapabilities.TryGetValue(sensorCapsRestriction, out object valueHigh);

						if (valueHigh != null)
						{
							if (usCh != null)
							{
								UpperBound = usCh.BaseToDerived(((double)valueHigh));
							}
							else
							{
								UpperBound = valueHigh;
							}
						}

						Array arrValueList = null;
						if (ValueList is Array)
						{
							arrValueList = (Array)ValueList;
						}

						Array arrValueListItemEnabled = null;
						if (ValueListItemEnabled is Array)
						{
							arrValueListItemEnabled = (Array)ValueListItemEnabled;
						}

						if (valueHigh != null && arrValueList != null && arrValueListItemEnabled != null)
						{
							int iValListLBound = arrValueList.GetLowerBound(0);
							int iValListUBound = arrValueList.GetUpperBound(0);

							bool changedRestrictions = false;
							bool hasMatchingValueInList = false;

							for (int iValList = iValListLBound; iValList <= iValListUBound; iValList++)
							{
								// Entries are compared in raw form with the stored base range. A
								// positive result disables the entry, and zero marks an exact
								// match.
								var res = DoubleCompare((double)arrValueList.GetValue(iValList), (double)valueHigh);

								if (res > 0)
								{
									arrValueListItemEnabled.SetValue(Perception.ILO.Engine.CtrlEntryEnabled.Disabled, iValList);
									changedRestrictions = true;
								}
								if (res == 0)
								{
									hasMatchingValueInList = true;
								}
							}
							// When entries were disabled and none equals the range, the range
							// itself is appended with status 2, and both lists are replaced by new
							// arrays with values converted to the channel unit. Example without a
							// unit: values [5, 10, 50] and range 20 disable 50 and give [5, 10,
							// 50, 20].
							if (changedRestrictions && !hasMatchingValueInList)
							{
								List<double> selectedItems = new List<double>();
								List<int> selectedItemStatus = new List<int>();
								for (int iValList = iValListLBound; iValList <= iValListUBound; iValList++)
								{
									if (usCh != null)
									{
										selectedItems.Add(usCh.BaseToDerived((double)arrValueList.GetValue(iValList)));
									}
									else
									{
										selectedItems.Add((double)arrValueList.GetValue(iValList));
									}
									selectedItemStatus.Add((int)arrValueListItemEnabled.GetValue(iValList));
								}
								if (usCh != null)
								{
									//add at the end
									selectedItems.Add(usCh.BaseToDerived((double)valueHigh));
								}
								else
								{
									//add at the end
									selectedItems.Add((double)valueHigh);
								}
								selectedItemStatus.Add(2);
								ValueList = selectedItems.ToArray();
								ValueListItemEnabled = selectedItemStatus.ToArray();
							}

						}
						break;
					}
				default:
					{
						Debugger.Break();
						break;
					}
			}
		}

		internal static int DoubleCompare(double d1, double d2)
		{
			//tolerance = 1e-05 * system.abs(d1)
			double tolerance = 0.00001 * Math.Abs(d1);
			// The tolerance is relative to d1: d1 = 20 gives 0.0002. When d1 is 0 the product is
			// 0, so an absolute 0.00001 is used instead.
			if (tolerance == 0)
			{
				tolerance = 0.00001;
			}

			return FloatCompare.Compare(d1, d2, tolerance);
		}

		public void SetBeginSettingsOnTargets()
		{
			// Starts a batch on every registered target, skipping null entries; pair it with
			// SetEndSettingsOnTargets.
			foreach (var sensorTarget in m_dicTargets.Values)
			{
				if (sensorTarget != null)
				{
					sensorTarget.BeginSettings();
				}
			}
		}

		public void SetEndSettingsOnTargets()
		{
			foreach (var sensorTarget in m_dicTargets.Values)
			{
				if (sensorTarget != null)
				{
					sensorTarget.EndSettings();
				}
			}
		}

		/// <summary>
		/// Adds the SensorTarget reference.
		/// </summary>
		/// <param name="SensorTarget">The sensor target.</param>
		public void AddSettingsTargetReference(PerceptionCommon.ISensorSettingsTarget SensorTarget)
		{
			if (SensorTarget == null)
			{
				return;
			}

			// An ID that is already registered is ignored, even when it belongs to a different
			// object.
			if (m_dicTargets.ContainsKey(SensorTarget.ID))
			{
				return;
			}

			m_dicTargets.Add(SensorTarget.ID, SensorTarget);
		}

		/// <summary>
		/// Removes the SensorTarget reference.
		/// </summary>
		/// <param name="SensorTarget">The sensor target.</param>
		public void RemoveSettingsTargetReference(PerceptionCommon.ISensorSettingsTarget SensorTarget)
		{
			if (SensorTarget == null)
			{
				return;
			}

			// Removal goes by ID only, so any target with the same ID removes the entry.
			if (m_dicTargets.ContainsKey(SensorTarget.ID))
			{
				_ = m_dicTargets.Remove(SensorTarget.ID);
			}
		}

		/// <summary>
		/// Gets the count of associated sensor target references.
		/// </summary>
		/// <value>The count.</value>
		public int TargetReferenceCount
		{
			get
			{
				return m_dicTargets.Count;
			}
		}

		/// <summary>
		/// Gets the supported Sensor Types.
		/// </summary>
		/// <value>The count.</value>
		public PerceptionCommon.AmplifierType SupportedAmplifierTypes
		{
			get
			{
				// ORs all listed flags into AMP_NOT_APPLICABLE; with no types, the result is
				// AMP_NOT_APPLICABLE alone.
				PerceptionCommon.AmplifierType supportedTypes = PerceptionCommon.AmplifierType.AMP_NOT_APPLICABLE;
				if (m_lstSupportedAmplifierTypes.Count != 0)
				{
					foreach (PerceptionCommon.AmplifierType ampType in m_lstSupportedAmplifierTypes)
					{
						supportedTypes |= ampType;
					}
				}
				return supportedTypes;
			}
		}

		public List<PerceptionCommon.AmplifierType> SupportedAmplifierTypesList
		{
			get
			{
				// Each call returns a new list, so callers cannot change the sensor's own list
				// through it.
				List<PerceptionCommon.AmplifierType> supportedTypesList = new List<PerceptionCommon.AmplifierType>();
				if (m_lstSupportedAmplifierTypes.Count != 0)
				{
					foreach (PerceptionCommon.AmplifierType ampType in m_lstSupportedAmplifierTypes)
					{
						supportedTypesList.Add(ampType);
					}
				}
				return supportedTypesList;
			}
		}

		internal bool CanBeUsed
		{
			get
			{
				//
				// Sensors that have the UniqueSensor property set cannot
				// be used more than once within a configuration.
				//
				if (!m_bUniqueSensor)
				{
					// A sensor without the unique flag is always usable; a unique one stops being
					// usable once any target is registered.
					return true;
				}
				//
				return (m_dicTargets.Count > 0) ? false : true;
			}
		}

		bool m_bSave_Delay = false;

		/// <summary>
		/// This allows the ability to toggle set setting update to db from within import db
		/// </summary>
		public bool Save_Delay
		{
			get
			{
				return m_bSave_Delay;
			}
			set
			{
				try
				{
					// When the delay ends, the field is cleared before ReportChange, because
					// ReportChange checks Save_Delay and would otherwise skip the save. All
					// changes collected meanwhile go out in one save. Any other transition only
					// stores the flag.
					if (m_bSave_Delay && (!value))
					{
						m_bSave_Delay = false;
						ReportChange();
					}

					m_bSave_Delay = value;
				}
				catch (Exception exc)
				{
					string st = string.Format(Resources.IDS_DB_SAVE_ERROR_MESSAGE, Environment.NewLine);
					NotificationManager.NotifyUser(NotificationType.Error, NotifyType.NotOKorCancel, Resources.IDS_SENSORMANAGEMENT_CAPTION, exc.Message + Environment.NewLine + exc.StackTrace, st);
				}
			}
		}

		void ReportChange()
		{
			// Same gate as AddToChangeList. Without a database, or while Save_Delay is set,
			// nothing is saved and the pending list keeps growing until a later call.
			if (!SensorManager.Instance.LoadingDB || SensorManager.Instance.ImportingDB)
			{
				if ((SensorDatabase != null) && (Save_Delay == false))
				{
					// A sensor from a read-only database is saved into the manager's writable
					// database instead; both containers are cast to SELDAVIKSensorDatabaseSupport.
					if (SensorDatabase.ReadOnly)
					{
						((SELDAVIKSensorDatabaseSupport)SensorManager.Instance.GetWritableDatabase().DatabaseContainer).SaveSensor(this, m_lstChangedProperies);
					}
					else
					{
						((SELDAVIKSensorDatabaseSupport)SensorDatabase.DatabaseContainer).SaveSensor(this, m_lstChangedProperies);
					}

					// The list is cleared only after SaveSensor returns, so if the save throws,
					// the changes stay pending.
					m_lstChangedProperies.Clear();
				}
			}
		}

		/// <summary>
		/// Hook for derived classes; the overloads below call it first.
		/// </summary>
		internal virtual void SetSensorSpecificSettings()
		{
		}

		internal virtual void SetSensorSpecificSettings(SenPara dbRow)
		{
			SetSensorSpecificSettings();

			// The row's excitation type decides where the excitation value goes. Null or 0 stores
			// it as Excitation and removes Bridge_Excitation_Current; any other type does the
			// reverse. Only one of the two settings remains.
			if ((dbRow.ExcitationType == null) || (dbRow.ExcitationType == 0))
			{
				SetSetting(PerceptionCommon.SensorSettingType.Bridge_Excitation_Current, null);
				SetSetting(PerceptionCommon.SensorSettingType.Excitation, dbRow.Excitation);
			}
			else
			{
				SetSetting(PerceptionCommon.SensorSettingType.Excitation, null);
				SetSetting(PerceptionCommon.SensorSettingType.Bridge_Excitation_Current, dbRow.Excitation);
			}
		}

		internal virtual void SetSensorSpecificSettings(Engine.ITedsSensor tedsSensor)
		{
			// The derived hook runs first. TEDS values then override scaling and calibration
			// fields, and linearization is computed last.
			SetSensorSpecificSettings();

			if (tedsSensor == null)
			{
				return;
			}

            var tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			if (tedsTemplate != null)
			{
				var dictionary = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

				dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Max, out Engine.ITedsProperty prop_MaxEng);
				dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Min, out Engine.ITedsProperty prop_MinEng);

				// Scaling is set only when both EU limits are present, so a half-defined range
				// never replaces the existing values.
				if (!IsNull(prop_MaxEng) && !IsNull(prop_MinEng))
				{
					SetSetting(PerceptionCommon.SensorSettingType.ScalingMax, Convert.ToDouble(prop_MaxEng.Value));
					SetSetting(PerceptionCommon.SensorSettingType.ScalingMin, Convert.ToDouble(prop_MinEng.Value));
				}

				dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_Calibration_Date, out Engine.ITedsProperty prop_CalDate);
				if (!IsNull(prop_CalDate))
				{
					// The date is set before the interval is read, because the expiration adds the
					// interval in days to CalibrationDate. Example: interval 30 gives a date 30
					// days later. Without a TEDS date, the interval is added to the existing date.
					CalibrationDate = Convert.ToDateTime(prop_CalDate.Value);
				}

				dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationInterval, out Engine.ITedsProperty prop_CalInterval);
				if (!IsNull(prop_CalInterval))
				{
					CalibrationExpiration = CalibrationDate.AddDays(Convert.ToDouble(prop_CalInterval.Value));
				}

				dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_Calibrated_By, out Engine.ITedsProperty prop_CalibratedBy);
				if (!IsNull(prop_CalibratedBy))
				{
					CalibratorName = prop_CalibratedBy.Value.ToString();
				}
			}

			// Runs even when the transducer template was missing; it checks for that itself.
			CalculateLinearizationDataFromTEDS(tedsSensor);
		}


		internal virtual void SetSensorSpecificLinearization(Engine.ITedsSensor tedsSensor)
		{
			if (tedsSensor == null)
			{
				return;
			}

			//TEDS SENSOR RELATED INFORMATIONS
            var tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			if (tedsTemplate == null)
			{
				return;
			}

			var dictionary = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

			// Builds Standard data from the corners (min electrical, min EU) and (max electrical,
			// max EU), with conversion Derived2Base. Example: electrical 0..0.002 and EU 0..500
			// give [0, 0, 0.002, 500]. Missing EU limits skip this. Missing electrical limits
			// default to 0, and two zeros are rejected by Validate_Standard_LinData because the x
			// values are equal.
			bool hasErrorOccured = false;

			double tedsMinElectrical = 0;
			double tedsMaxElectrical = 0;

			double tedsMinPhysical = 0;
			double tedsMaxPhysical = 0;

			// Get TEDS electrical min and max settings
			GetSpecificTEDSTemplateValues(tedsSensor, out tedsMinElectrical, out tedsMaxElectrical);

			// Get TEDS EU min max settings
			dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Min, out Engine.ITedsProperty prop_MinEng);
			if (prop_MinEng == null)
			{
				hasErrorOccured = true;
			}
			else
			{
				tedsMinPhysical = Convert.ToDouble(prop_MinEng.Value);
			}

			dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Max, out Engine.ITedsProperty prop_MaxEng);
			if (prop_MaxEng == null)
			{
				hasErrorOccured = true;
			}
			else
			{
				tedsMaxPhysical = Convert.ToDouble(prop_MaxEng.Value);
			}

			//Set linearization settings
			if (!hasErrorOccured)
			{
				SetLinearizationSettings(PerceptionCommon.SensorLinearizationType.Standard, (new double[] { tedsMinElectrical, tedsMinPhysical, tedsMaxElectrical, tedsMaxPhysical }).ToArray(), PerceptionCommon.SensorLinConversionType.Derived2Base);
			}

		}

		internal virtual void GetSpecificTEDSTemplateValues(Engine.ITedsSensor tedsSensor, out double dMinElectrical, out double dMaxElectrical)
		{
			// Both outputs default to 0 when the template or a property is missing; derived
			// classes can read other TEDS properties.
			dMinElectrical = 0;
			dMaxElectrical = 0;

			if (tedsSensor == null)
			{
				return;
			}

            var tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			if (tedsTemplate == null)
			{
				return;
			}

			var dictionary = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

			dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_Electrical_Min, out Engine.ITedsProperty prop_MinEle);
			if (prop_MinEle != null)
			{
				dMinElectrical = Convert.ToDouble(prop_MinEle.Value);
			}

			dictionary.TryGetValue(Engine.Teds_PropertyType.Teds_Electrical_Max, out prop_MinEle);
			if (prop_MinEle != null)
			{
				dMaxElectrical = Convert.ToDouble(prop_MinEle.Value);
			}
		}

		internal void CalculateLinearizationDataFromTEDS(Engine.ITedsSensor tedsSensor)
		{
			if (tedsSensor == null)
			{
				return;
			}

			//TEDS SENSOR RELATED INFORMATIONS
            var tedsTemplate = m_TedsSupport.GetTransducerTemplate(tedsSensor);
			var tedsCalTemplate = m_TedsSupport.GetCalibrationTemplate(tedsSensor);

			// Without a transducer template nothing is done. With a transducer template but no
			// calibration template, the two-point linearization is used instead.
			if (tedsTemplate == null || tedsCalTemplate == null)
			{
				if (tedsTemplate != null)
				{
					SetSensorSpecificLinearization(tedsSensor);
				}
				return;
			}

			var dictionary_T = CTedsSupport.GetVTedsProperties(tedsTemplate.Properties);

			PerceptionCommon.SensorLinearizationType LinType = PerceptionCommon.SensorLinearizationType.Standard;
			PerceptionCommon.SensorLinConversionType LinConType = PerceptionCommon.SensorLinConversionType.Derived2Base;

			double minElec = 0;
			double maxElec = 0;
			double dRange = 0;

			var dictionary_C = CTedsSupport.GetVTedsProperties(tedsCalTemplate.Properties);
			Engine.ITedsProperty prop;

			const int c_calMaxSteps = 100;
			const double c_calMaxValue = 100;

			// The first pass finds the property naming the data format for table and polynomial
			// templates. Frequency-response templates use the scaling range from the settings
			// instead. Any other template leaves no property and ends the method below.
			switch ((TedsTemplatesEnum)tedsCalTemplate.TemplateID)
			{
				case TedsTemplatesEnum.Calibration_Table:
					{
						dictionary_C.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationTableDataFormat, out prop);
						break;
					}

				case TedsTemplatesEnum.Calibration_Curve_Polynomial:
					{
						dictionary_C.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationCurveDataFormat, out prop);
						break;
					}

				case TedsTemplatesEnum.Frequency_Response_Table:
					{
						//calc range EU
						GetSetting(PerceptionCommon.SensorSettingType.ScalingMin, out object eMIn);
						GetSetting(PerceptionCommon.SensorSettingType.ScalingMax, out object eMax);

						// If either scaling value is missing, dRange stays 0.
						if (eMIn != null && eMax != null)
						{
							//includes check for nan
							dRange = (double)eMax - (double)eMIn;
						}

						// A NaN range from NaN scaling values is replaced by 0.
						if (double.IsNaN(dRange))
						{
							//linearization of a potentiometer does not require a scaling 
							//this gives eMIn == eMax == 0
							dRange = 0;
						}

						prop = null;

						break;
					}

				default:
					{
						prop = null;
						break;
					}

			}

			// Only table and polynomial templates take their x range from the data format;
			// frequency-response templates keep the range computed above.
			if (tedsCalTemplate.TemplateID != (uint)TedsTemplatesEnum.Frequency_Response_Table)
			{
				//calc max/min EU scaling 
				if (prop == null)
				{
					return;
				}

				// Format 0 takes the x range from the electrical limits, and format 1 from the EU
				// limits of the transducer template; other formats end the method. Example:
				// electrical limits 0 and 10 give dRange 10.
				uint uiTedsCalDataFormat = (uint)prop.Value;
				if (uiTedsCalDataFormat == 0)
				{
					//Ratiometric
					//calc max/min EU scaling 
					GetSpecificTEDSTemplateValues(tedsSensor, out minElec, out maxElec);
				}
				else if (uiTedsCalDataFormat == 0x01)
				{
					//Absolute
					dictionary_T.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Max, out Engine.ITedsProperty prop1);
					dictionary_T.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Min, out Engine.ITedsProperty prop0);

					if (prop0 == null)
					{
						minElec = 0.0;
					}
					else
					{
						minElec = (double)prop0.Value;
					}

					if (prop1 == null)
					{
						maxElec = 0.0;
					}
					else
					{
						maxElec = (double)prop1.Value;
					}
				}
				else
				{
					return;
				}

				dRange = maxElec - minElec;
			}

			double[] linearizationPoints = null;

			switch ((TedsTemplatesEnum)tedsCalTemplate.TemplateID)
			{
				case TedsTemplatesEnum.Calibration_Table:
					{
						LinType = PerceptionCommon.SensorLinearizationType.MultiLinearSegment;
						LinConType = PerceptionCommon.SensorLinConversionType.Base2Base;

						//use TEDS EUmin and max as first and latest linearization points

						dictionary_C.TryGetValue(Engine.Teds_PropertyType.Teds_Array, out Engine.ITedsProperty prop_CalPoints);
						if (prop_CalPoints == null)
						{
							return;
						}

						Array arrCalPoints = (Array)prop_CalPoints.Value;

						if (arrCalPoints.Length == 0)
						{
							return;
						}

						int iStepCount = arrCalPoints.Length;

						// Two extra points frame the steps: (minElec, EU min) first and (maxElec,
						// EU max) last. So n steps give 2n + 4 values.
						linearizationPoints = new double[(iStepCount * 2) + 4];

						//get TEDS EU min and max
						double minTedsElec = 0;
						double maxTedsElec = 0;

						dictionary_T.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Min, out Engine.ITedsProperty prop_MinTT);
						if (prop_MinTT != null)
						{
							minTedsElec = Convert.ToDouble(prop_MinTT.Value);
						}

						dictionary_T.TryGetValue(Engine.Teds_PropertyType.Teds_EU_Max, out prop_MinTT);
						if (prop_MinTT != null)
						{
							maxTedsElec = Convert.ToDouble(prop_MinTT.Value);
						}

						double calRange = maxTedsElec - minTedsElec;
						// calRangeScale is the EU range per x unit, so the first term of each y
						// equals calRange times the step fraction.
						double calRangeScale = calRange / dRange;
						linearizationPoints[0] = minElec;
						linearizationPoints[1] = minTedsElec;

						// The counter starts at 1 because elements 0 and 1 hold the first fixed
						// point.
						int i = 1;
						foreach (Engine.CComTedsProperties dctPairs in arrCalPoints)
						{
							var calDataPairs = CTedsSupport.GetVTedsProperties(dctPairs);
							calDataPairs.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationStepNumber, out Engine.ITedsProperty prop_CalStepNumber);
							calDataPairs.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationDataPair, out Engine.ITedsProperty prop_CalDataPair);

							//Store Calibrated units and Physical units
							double calDataStepX = ((double)prop_CalStepNumber.Value) / c_calMaxSteps;
							// Step numbers and pair values are divided by 100. Example: minElec 0,
							// maxElec 10, EU 0..100, step 50 with pair value 2 give x = 0 + 10*0.5
							// = 5 and y = 10*(10*0.5) + 100*0.02 = 52. The result is the points
							// (0,0), (5,52) and (10,100).
							double calDataStepY = ((double)prop_CalDataPair.Value) / c_calMaxValue;

							linearizationPoints[i * 2] = minElec + (dRange * calDataStepX);
							linearizationPoints[(i * 2) + 1] = (calRangeScale * (dRange * calDataStepX)) + (calRange * calDataStepY);

							i++;
						}

						linearizationPoints[i * 2] = maxElec;
						linearizationPoints[(i * 2) + 1] = maxTedsElec;

						break;
					}

				case TedsTemplatesEnum.Calibration_Curve_Polynomial:
					{
						LinType = PerceptionCommon.SensorLinearizationType.Polynomial;
						LinConType = PerceptionCommon.SensorLinConversionType.Derived2Derived;

						dictionary_C.TryGetValue(Engine.Teds_PropertyType.Teds_Array, out Engine.ITedsProperty prop_CalRange);
						if (prop_CalRange == null)
						{
							return;
						}

						Array arrCalRange = (Array)prop_CalRange.Value;

						if (arrCalRange.Length == 0)
						{
							return;
						}

						// Coefficients come from the first calibration range with a non-empty
						// coefficient array. The break below leaves this loop over ranges once one
						// range has been read.
						foreach (Engine.CComTedsProperties dctRange in arrCalRange)
						{
							var calDataRange = CTedsSupport.GetVTedsProperties(dctRange);
							calDataRange.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationRangeUpperLimit, out Engine.ITedsProperty prop_UpperLimit);
							double topEUlimit = (double)prop_UpperLimit.Value;
							calDataRange.TryGetValue(Engine.Teds_PropertyType.Teds_Array, out Engine.ITedsProperty prop_dCoeffs);

							if (prop_dCoeffs != null)
							{
								Array arrCoeffs = (Array)prop_dCoeffs.Value;

								if (arrCoeffs.Length != 0)
								{
									// Coefficients keep the order they are read in and are stored
									// as Polynomial data with conversion Derived2Derived.
									linearizationPoints = new double[arrCoeffs.Length];

									int i = 0;
									foreach (Engine.CComTedsProperties dctCoeffs in arrCoeffs)
									{
										var calDataCoeffs = CTedsSupport.GetVTedsProperties(dctCoeffs);
										calDataCoeffs.TryGetValue(Engine.Teds_PropertyType.Teds_CalibrationPolynomialPairValue, out Engine.ITedsProperty prop_dCoeff);
										double coeff = (double)prop_dCoeff.Value;

										linearizationPoints[i] = coeff;

										i++;
									}

									break;
								}
							}
						}


						break;
					}

				case TedsTemplatesEnum.Frequency_Response_Table:
					{
						LinType = PerceptionCommon.SensorLinearizationType.MultiLinearSegment;
						LinConType = PerceptionCommon.SensorLinConversionType.Base2Base;

						dictionary_C.TryGetValue(Engine.Teds_PropertyType.Teds_Array, out Engine.ITedsProperty prop_CalPoints);
						if (prop_CalPoints == null)
						{
							return;
						}

						Array arrCalPoints = (Array)prop_CalPoints.Value;

						if (arrCalPoints.Length == 0)
						{
							return;
						}

						int iStepCount = arrCalPoints.Length;

						linearizationPoints = new double[iStepCount * 2];
						int i = 0;

						foreach (Engine.CComTedsProperties dctPairs in arrCalPoints)
						{
							var calDataPairs = CTedsSupport.GetVTedsProperties(dctPairs);
							calDataPairs.TryGetValue(Engine.Teds_PropertyType.Teds_FrequencyResponseIndividualPairStimulusFrequency, out Engine.ITedsProperty prop_CalStepNumber);
							calDataPairs.TryGetValue(Engine.Teds_PropertyType.Teds_FrequencyResponsePairValue, out Engine.ITedsProperty prop_CalDataPair);

							//Store Calibrated units and Physical units
							double calDataStepX = (double)prop_CalStepNumber.Value;
							double calDataStepY = (double)prop_CalDataPair.Value;

							linearizationPoints[i * 2] = calDataStepX;
							// Each pair keeps its stimulus frequency as x; y is the response value
							// scaled by the range over 100. Example: dRange 20 and value 5 give y
							// = 5*20/100 = 1.
							linearizationPoints[(i * 2) + 1] = (calDataStepY * dRange) / c_calMaxValue;

							i++;
						}

						break;
					}
			}

			if (linearizationPoints != null)
			{
				// The points still go through SetLinearizationSettings, whose validation can
				// reject them, for example an odd-length multi-segment array.
				SetLinearizationSettings(LinType, (linearizationPoints).ToArray(), LinConType);
			}
		}

		internal string GetPhysicalUnit(PhyscialUnits physicalUnit)
		{
			// Looks up the resource string named after the enum value; ResourceManager.GetString
			// returns null when no resource has that name. A new ResourceManager is created on
			// each call.
			ResourceManager resourceMng = new ResourceManager("Perception.SensorManagement.Properties.Resources", Assembly.GetExecutingAssembly());
			string strPhysicalUnit = string.Empty;

			strPhysicalUnit = resourceMng.GetString(physicalUnit.ToString());

			return strPhysicalUnit;
		}

		internal bool IsNull(Engine.ITedsProperty itfTedsProperty)
		{
			// Delegates the TEDS null check to CTedsSupport.
			return CTedsSupport.IsNull(itfTedsProperty);
		}

		/// <summary>
		/// Filled through InitSupportedSensorModes, which the constructor calls.
		/// </summary>
		internal List<SensorMode> m_lstSensorModes = new List<SensorMode>();
		string m_strModesDescription = string.Empty;
		string m_strModesToolTipText = string.Empty;

		internal virtual void InitSupportedSensorModes(ref List<SensorMode> lstSensorModes, ref string strModesDescription, ref string strModesToolTipText)
		{
		}

		public void GetSupportedSensorModes(out List<SensorMode> lstSensorModes, out string strModesDescription, out string strModesToolTipText)
		{
			// Returns the list itself, so changes a caller makes to it also change this sensor's
			// modes.
			lstSensorModes = m_lstSensorModes;
			strModesDescription = m_strModesDescription;
			strModesToolTipText = m_strModesToolTipText;
		}

		public virtual void SetSupportedSensorMode(SensorMode sensormode)
		{
			if (sensormode == null)
			{
				return;
			}

			// A null mode is ignored; the mode itself carries out the change.
			sensormode.Apply();
		}

		#region INSTANCE COUNT SUPPORT

		public string UniqueName
		{
			get
			{
				// Built lazily from the current group on first read.
				if (string.IsNullOrWhiteSpace(_uniqueName))
				{
					CreateUniqueName(Group);
				}
				return _uniqueName;
			}
		}

		void CreateUniqueName(PerceptionCommon.ISensorGroup sensorGroup)
		{
			// UniqueNameChanged fires only when the name actually changes, with the old and new
			// unique names.
			string oldName = _uniqueName;
			string uniqueName = GetUniqueName(sensorGroup, Name);
			if (string.Equals(oldName, uniqueName))
			{
				return;
			}

			_uniqueName = uniqueName;

			if (UniqueNameChanged != null)
			{
				UniqueNameChanged(this, oldName, _uniqueName);
			}
		}

		string GetUniqueName(PerceptionCommon.ISensorGroup sensorGroup, string name)
		{
			// Without a group, the unique name is the short name. With a group, it is the group's
			// unique name, then SENSORNAMEPARTSPLITTER, then the short name.
			string uniqueName = name;
			if (sensorGroup != null)
			{
				uniqueName = string.Format("{0}{1}{2}", sensorGroup.UniqueName, SensorManager.SENSORNAMEPARTSPLITTER, uniqueName);
			}
			return uniqueName;
		}

		/// <summary>
		/// Name and GetUniqueShortNameWithinGroup use this whenever a proposed name is blank.
		/// </summary>
		protected abstract string DefaultNamePrefix
		{
			get ;
		}

		/// <summary>
		/// Raised by CreateUniqueName; this sensor handles its group's matching event in
		/// Group_UniqueNameChanged.
		/// </summary>
		public event ISensorRenamedDelegate UniqueNameChanged;
		#endregion INSTANCE COUNT SUPPORT
	}
}
