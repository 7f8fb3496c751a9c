/*
 * Translates between a SenPara row and the live sensor objects used elsewhere in the program.
 * ToISensor is the read path: it rejects unsupported GenericType values, derives the runtime
 * sensor type from GenericType and SensorType, and creates the sensor through SensorManager. It
 * then copies the identity, calibration, range and unit columns, adds wiring, linearization and
 * status flags, and registers the sensor. SetSensorAndGenericType is the write path, choosing
 * GenericType and SensorType codes from an ISensor's type and settings. Linearization results pass
 * from ParseSensorLinearizationInformation to ToISensor through three instance fields, so the
 * parse must run just before they are read.
 */
namespace Perception.SensorManagement.DatabaseSupport.HBMDB
{
  using System;
  using System.Data.Entity.Core.Objects.DataClasses;
  using System.Globalization;
  using System.Linq;
  using Perception.ILO.Engine;
  using Perception.Win32;
  using PerceptionCommon;
  

  public partial class SenPara
  {
    #region Primitive Properties

    /// <summary>
    /// Gate for ToISensor; a null GenericType or any code not listed here makes ToISensor return
    /// null without creating a sensor. TIME_SENS passes this gate but has no case in
    /// GetPercSensorType, so for it CreateSensor receives the -1 placeholder type.
    /// </summary>
    private bool IsGenericTypeSupported
    {
      get
      {
        if (!GenericType.HasValue)
        {
          return false;
        }

        switch (GenericType.Value)
        {
          case GenericTypes.STRAINGAGE_SENS:
          case GenericTypes.BRIDGE_SENS:
          case GenericTypes.LVDT_SENS:
          case GenericTypes.V_SENS:
          case GenericTypes.CUR_SENS:
          case GenericTypes.FREQ_SENS:
          case GenericTypes.RTD_SENS:
          case GenericTypes.TC_SENS:
          case GenericTypes.PIEZO_SENS:
          case GenericTypes.RESISTOR_SENS:
          case GenericTypes.INDBRIDGE_SENS:
          case GenericTypes.INCREMENTAL_SENS:
          case GenericTypes.CHARGE_SENS:
          case GenericTypes.POTI_SENS:
          case GenericTypes.PWM_SENS:
          case GenericTypes.TIME_SENS:
          case GenericTypes.SSI_SENS:
          case GenericTypes.IEPE_SENS:
          case GenericTypes.PRESSURE_SENS:
          case GenericTypes.CAN_SENS:
            return true;
          default:
            return false;
        }
      }
    }
    #endregion Primitive Properties

    #region Database Build Interface

    /// <summary>
    /// Sets the sensor type and generic type from an ISensor.
    /// </summary>
    internal void SetSensorAndGenericType(ISensor itfSensor)
    {
      // Each branch writes both codes so that GetPercSensorType can map them back. For example,
      // Current_Shunt becomes CUR_SENS with IDS_DC4_20MA, and IDS_DC4_20MA is exactly what
      // GetPercSensorType checks to return Current_Shunt. A SensorType not listed falls to the
      // empty default and leaves both columns unchanged.
      switch (itfSensor.SensorType)
      {
        case PerceptionCommon.SensorType.Voltage:
          this.GenericType = GenericTypes.V_SENS;

          // The voltage variant is told apart by comparing the sensor's ToString() with SensorID
          // constants. An unmatched string reports an assertion failure, and SensorType keeps its
          // previous value while GenericType is already V_SENS.
          if (itfSensor.ToString() == SensorID.VOLTAGE_AC)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_ACVo;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_DC)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_DCVo;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_SE_ISO_XT)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO_XT;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_ACT_DIFF)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_ACT_DIFF;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_CURRENT)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_Current;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_TRANSFORMER)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_Voltage_Transformer;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_DIFF_SAFETY_EARTHED)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF_SAFETY_EARTHED;
          }
          else if (itfSensor.ToString() == SensorID.VOLTAGE_PROBE_PAS_FLOATING_DIFF)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_FLOATING_DIFF;
          }
          else
          {
            // Uh-oh
            percLib32.PERC_ASSERT_FAILURE(string.Format(CultureInfo.InvariantCulture, "Could not retrieve sensor ID"));
          }

          break;

        case PerceptionCommon.SensorType.Bridge:
        case PerceptionCommon.SensorType.Bridge_InputOnly:
          // One case label serves both bridge kinds, and this inner test picks the generic type.
          // The completion lookup that follows is shared.
          if (itfSensor.SensorType == PerceptionCommon.SensorType.Bridge)
          {
            this.GenericType = GenericTypes.BRIDGE_SENS;
          }
          else if (itfSensor.SensorType == PerceptionCommon.SensorType.Bridge_InputOnly)
          {
            this.GenericType = GenericTypes.INDBRIDGE_SENS;
          }

          object oCompletion = null;
          // The setting comes back boxed as object. Unboxing a null throws NullReferenceException,
          // and a different boxed type throws InvalidCastException; both are caught below, and
          // completion keeps its Full default, so the sensor is classed as a full bridge.
          itfSensor.GetSetting(SensorSettingType.CompletionType, out oCompletion);
          CtrlChannelBridgeCompletionType completion = CtrlChannelBridgeCompletionType.Full;
          try
          {
            completion = (CtrlChannelBridgeCompletionType)oCompletion;
          }
          catch (Exception ex)
          {
            // Base class
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
          }

          // Both quarter-bridge completions map to one code, half gets its own, and Full or any
          // other completion falls to the full-bridge code.
          switch (completion)
          {
            case CtrlChannelBridgeCompletionType.Quarter350:
            case CtrlChannelBridgeCompletionType.QuarterKyowa:
              this.SensorType = SELDAVIKSensorTypes.IDS_VIERTELBR;
              break;

            case CtrlChannelBridgeCompletionType.Half:
              this.SensorType = SELDAVIKSensorTypes.IDS_HaBr;
              break;

            default:
              this.SensorType = SELDAVIKSensorTypes.IDS_VoBr;
              break;
          }
          break;

        case PerceptionCommon.SensorType.Iepe:
          this.GenericType = GenericTypes.IEPE_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_Time;
          break;

        case PerceptionCommon.SensorType.ThermoCouple:
          object oThermocoupleType = null;
          itfSensor.GetSetting(SensorSettingType.ThermoCoupleType, out oThermocoupleType);
          // Type B is both the fallback when the cast fails and the explicit default for unknown
          // thermocouple types, so a failed read is stored as a type B thermocouple.
          CtrlThermoCoupleType thermocoupleType = CtrlThermoCoupleType.TemperatureTypeB;
          try
          {
            thermocoupleType = (CtrlThermoCoupleType)oThermocoupleType;
          }
          catch (Exception ex)
          {
            // Base class
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
          }

          switch (thermocoupleType)
          {
            case CtrlThermoCoupleType.TemperatureTypeE:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmE;
              break;

            case CtrlThermoCoupleType.TemperatureTypeJ:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmJ;
              break;

            case CtrlThermoCoupleType.TemperatureTypeK:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmK;
              break;

            case CtrlThermoCoupleType.TemperatureTypeN:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmN;
              break;

            case CtrlThermoCoupleType.TemperatureTypeR:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmR;
              break;

            case CtrlThermoCoupleType.TemperatureTypeS:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmS;
              break;

            case CtrlThermoCoupleType.TemperatureTypeT:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmT;
              break;

            case CtrlThermoCoupleType.TemperatureTypeC:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmC;
              break;

            case CtrlThermoCoupleType.TemperatureTypeB:
            default:
              this.GenericType = GenericTypes.TC_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_ThmB;
              break;
          }

          break;

        case PerceptionCommon.SensorType.Temperature_InputOnly:
          // Temperature_InputOnly is stored under the CHARGE_SENS generic type; GetPercSensorType
          // maps CHARGE_SENS back to Temperature_InputOnly, so the round trip holds.
          this.GenericType = GenericTypes.CHARGE_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_LADUNG;
          break;

        case PerceptionCommon.SensorType.Strain:
          this.GenericType = GenericTypes.STRAINGAGE_SENS;

          object oStrainCompletion = null;
          itfSensor.GetSetting(SensorSettingType.CompletionType, out oStrainCompletion);
          // Same completion read and fallback as for bridges, but it maps onto the strain-gauge
          // codes. The generic type stays STRAINGAGE_SENS whatever the completion.
          CtrlChannelBridgeCompletionType strainCompletion = CtrlChannelBridgeCompletionType.Full;
          try
          {
            strainCompletion = (CtrlChannelBridgeCompletionType)oStrainCompletion;
          }
          catch (Exception ex)
          {
            // Base class
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
          }

          switch (strainCompletion)
          {
            case CtrlChannelBridgeCompletionType.Quarter350:
            case CtrlChannelBridgeCompletionType.QuarterKyowa:
              this.SensorType = SELDAVIKSensorTypes.IDS_DMS_VIERTEL;
              break;

            case CtrlChannelBridgeCompletionType.Half:
              this.SensorType = SELDAVIKSensorTypes.IDS_DMS_HALB;
              break;

            default:
              this.SensorType = SELDAVIKSensorTypes.IDS_DMS_VOLL;
              break;
          }
          break;

        case PerceptionCommon.SensorType.Current:
          this.GenericType = GenericTypes.CUR_SENS;

          // Same ToString() matching as for voltage; an unmatched current sensor keeps its old
          // SensorType but gets GenericType CUR_SENS.
          if (itfSensor.ToString() == SensorID.CURRENT_AC)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_ACAm;
          }
          else if (itfSensor.ToString() == SensorID.CURRENT_DC)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_DCAm;
          }
          else if (itfSensor.ToString() == SensorID.CURRENT_PROBE)
          {
            this.SensorType = SELDAVIKSensorTypes.IDS_CurrentProbe;
          }
          else
          {
            // Uh-oh
            percLib32.PERC_ASSERT_FAILURE(string.Format(CultureInfo.InvariantCulture, "Could not retrieve sensor ID for current sensor"));
          }

          break;

        case PerceptionCommon.SensorType.StrainStack:
          // StrainStack is stored as CAN_SENS, and GetPercSensorType maps CAN_SENS back to
          // StrainStack; the IDS_VoBr code plays no part in that reverse lookup.
          this.GenericType = GenericTypes.CAN_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_VoBr;
          break;

        case PerceptionCommon.SensorType.Force:
          this.GenericType = GenericTypes.LVDT_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_LVDT;
          break;

        case PerceptionCommon.SensorType.RPM_Voltage:
        case PerceptionCommon.SensorType.RPM_NamurInputPullup:
          // Both RPM variants get the same pair of codes here. On reading, GetPercSensorType
          // separates them only by PulsesPerRound, so the distinction survives only if that column
          // is set accordingly.
          this.GenericType = GenericTypes.INCREMENTAL_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_Cnt;
          break;

        case PerceptionCommon.SensorType.RPM_6pol:
          this.GenericType = GenericTypes.INCREMENTAL_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_IND_INCREMENTAL;
          break;

        case PerceptionCommon.SensorType.CounterIndex:
          this.GenericType = GenericTypes.FREQ_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_Freq;
          break;

        case PerceptionCommon.SensorType.CounterIndex_6pol:
          this.GenericType = GenericTypes.FREQ_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_IND_FREQ;
          break;

        case PerceptionCommon.SensorType.PressureBar:
          this.GenericType = GenericTypes.POTI_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_POTI;
          break;
        case PerceptionCommon.SensorType.Probe:
          this.GenericType = GenericTypes.PWM_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_PWM;
          break;
        case PerceptionCommon.SensorType.PressureAir_10Bar:
          this.GenericType = GenericTypes.RESISTOR_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_ResistanceSensor_RTD;
          break;
        case PerceptionCommon.SensorType.Angle:
          this.GenericType = GenericTypes.SSI_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_SSI;
          break;

        case PerceptionCommon.SensorType.Temperature:
          object oRtdType = null;
          itfSensor.GetSetting(SensorSettingType.ThermoCoupleType, out oRtdType);
          // PT10 is both the fallback for a failed read and the default for unknown types. The
          // value is read through the ThermoCoupleType setting, the same key the thermocouple
          // branch uses.
          CtrlThermoCoupleType rtdType = CtrlThermoCoupleType.TemperatureTypePT10;
          try
          {
            rtdType = (CtrlThermoCoupleType)oRtdType;
          }
          catch (Exception ex)
          {
            // Base class
            percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
          }

          switch (rtdType)
          {
            case CtrlThermoCoupleType.TemperatureTypePT100:
              this.GenericType = GenericTypes.RTD_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_PT100;
              break;

            case CtrlThermoCoupleType.TemperatureTypePT1000:
              this.GenericType = GenericTypes.RTD_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_PT1000;
              break;

            case CtrlThermoCoupleType.TemperatureTypePT500:
              this.GenericType = GenericTypes.RTD_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_PT500;
              break;

            case CtrlThermoCoupleType.TemperatureTypePT2000:
              this.GenericType = GenericTypes.RTD_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_PT2000;
              break;

            case CtrlThermoCoupleType.TemperatureTypePT10:
            default:
              this.GenericType = GenericTypes.RTD_SENS;
              this.SensorType = SELDAVIKSensorTypes.IDS_PT10;
              break;
          }

          break;

        case PerceptionCommon.SensorType.Current_Shunt:
          this.GenericType = GenericTypes.CUR_SENS;
          this.SensorType = SELDAVIKSensorTypes.IDS_DC4_20MA;
          break;

        case PerceptionCommon.SensorType.Undefined:
          // Uh-oh
          percLib32.PERC_ASSERT_FAILURE(string.Format(CultureInfo.InvariantCulture, "Could not retrieve sensor type '{0}'", itfSensor.SensorType));
          // Undefined is the only branch that clears both codes, to 0; every other unmatched case
          // leaves them as they were.
          this.GenericType = 0;
          this.SensorType = 0;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Reverse lookup from a SensorType code to the thermocouple or resistance-thermometer kind;
    /// null and unlisted codes give Unknown. The parameter shadows the SensorType property, so
    /// callers decide which value is examined.
    /// </summary>
    internal TemperatureType GetTemperatureType(long? SensorType)
    {
      if (!SensorType.HasValue)
      {
        return TemperatureType.Unknown;
      }

      switch (SensorType.Value)
      {
        case SELDAVIKSensorTypes.IDS_ThmB:
          return TemperatureType.B;
        case SELDAVIKSensorTypes.IDS_ThmC:
          return TemperatureType.C;
        case SELDAVIKSensorTypes.IDS_ThmE:
          return TemperatureType.E;
        case SELDAVIKSensorTypes.IDS_ThmJ:
          return TemperatureType.J;
        case SELDAVIKSensorTypes.IDS_ThmK:
          return TemperatureType.K;
        case SELDAVIKSensorTypes.IDS_ThmN:
          return TemperatureType.N;
        case SELDAVIKSensorTypes.IDS_ThmR:
          return TemperatureType.R;
        case SELDAVIKSensorTypes.IDS_ThmS:
          return TemperatureType.S;
        case SELDAVIKSensorTypes.IDS_ThmT:
          return TemperatureType.T;
        case SELDAVIKSensorTypes.IDS_PT10:
          return TemperatureType.PT10;
        case SELDAVIKSensorTypes.IDS_PT100:
          return TemperatureType.PT100;
        case SELDAVIKSensorTypes.IDS_PT500:
          return TemperatureType.PT500;
        case SELDAVIKSensorTypes.IDS_PT1000:
          return TemperatureType.PT1000;
        case SELDAVIKSensorTypes.IDS_PT2000:
          return TemperatureType.PT2000;
        default:
          return TemperatureType.Unknown;
      }
    }

    /// <summary>
    /// Groups every quarter-, half- and full-bridge SensorType code into one of three BridgeType
    /// values. GetWiringFromBridgeType then turns these into 4, 5 or 6 wires; null or unlisted
    /// codes give Unknown.
    /// </summary>
    internal BridgeType GetBridgeType(long? SensorType)
    {
      if (!SensorType.HasValue)
      {
        return BridgeType.Unknown;
      }

      switch (SensorType.Value)
      {
        case SELDAVIKSensorTypes.IDS_VIERTELBR:
        case SELDAVIKSensorTypes.IDS_DMS_VIERTEL:
        case SELDAVIKSensorTypes.IDS_4L_VIERTEL_120:
        case SELDAVIKSensorTypes.IDS_4L_VIERTEL_350:
        case SELDAVIKSensorTypes.IDS_4L_VIERTEL_700:
        case SELDAVIKSensorTypes.IDS_3L_VIERTEL_120:
        case SELDAVIKSensorTypes.IDS_3L_VIERTEL_350:
        case SELDAVIKSensorTypes.IDS_3L_VIERTEL_700:
        case SELDAVIKSensorTypes.IDS_3L_VIERTEL_1000:
        case SELDAVIKSensorTypes.IDS_3L_VIERTEL_USER:
        case SELDAVIKSensorTypes.IDS_4L_VIERTEL_1000:
        case SELDAVIKSensorTypes.IDS_4L_VIERTEL_USER:
          return BridgeType.Quarter;

        case SELDAVIKSensorTypes.IDS_HaBr:
        case SELDAVIKSensorTypes.IDS_DMS_HALB:
        case SELDAVIKSensorTypes.IDS_IND_HALB:
        case SELDAVIKSensorTypes.IDS_LOW_HALB:
        case SELDAVIKSensorTypes.IDS_HIGH_HALB:
        case SELDAVIKSensorTypes.IDS_DMS_HALB_120:
        case SELDAVIKSensorTypes.IDS_DMS_HALB_350:
        case SELDAVIKSensorTypes.IDS_DMS_HALB_700:
          return BridgeType.Half;

        case SELDAVIKSensorTypes.IDS_VoBr:
        case SELDAVIKSensorTypes.IDS_DMS_VOLL:
        case SELDAVIKSensorTypes.IDS_IND_VOLL:
        case SELDAVIKSensorTypes.IDS_LOW_VOLL:
        case SELDAVIKSensorTypes.IDS_HIGH_VOLL:
        case SELDAVIKSensorTypes.IDS_DMS_VOLL_120:
        case SELDAVIKSensorTypes.IDS_DMS_VOLL_350:
        case SELDAVIKSensorTypes.IDS_DMS_VOLL_700:
          return BridgeType.Full;

        default:
          return BridgeType.Unknown;
      }
    }

    /// <summary>
    /// Starts from an out-of-range -1 cast so that a null GenericType or one with no case here
    /// returns a value matching no named SensorType. ToISensor passes it to CreateSensor unchanged.
    /// </summary>
    private PerceptionCommon.SensorType GetPercSensorType()
    {
      PerceptionCommon.SensorType retVal = (PerceptionCommon.SensorType)(-1);

      if (GenericType.HasValue)
      {
        switch (GenericType.Value)
        {
          case GenericTypes.SSI_SENS:
            retVal = PerceptionCommon.SensorType.Angle;
            break;
          case GenericTypes.LVDT_SENS:
            retVal = PerceptionCommon.SensorType.Force;
            break;
          case GenericTypes.RTD_SENS:
            retVal = PerceptionCommon.SensorType.Temperature;
            break;
          case GenericTypes.CHARGE_SENS:
            retVal = PerceptionCommon.SensorType.Temperature_InputOnly;
            break;
          case GenericTypes.TC_SENS:
            retVal = PerceptionCommon.SensorType.ThermoCouple;
            break;
          case GenericTypes.V_SENS:
            retVal = PerceptionCommon.SensorType.Voltage;
            break;
          case GenericTypes.CUR_SENS:
            // Under CUR_SENS the SensorType decides: only IDS_DC4_20MA yields Current_Shunt, while
            // null or any other code yields Current.
            switch (this.SensorType)
            {
              case SELDAVIKSensorTypes.IDS_DC4_20MA:
                retVal = PerceptionCommon.SensorType.Current_Shunt;
                break;
              default:
                retVal = PerceptionCommon.SensorType.Current;
                break;
            }
            break;
          case GenericTypes.STRAINGAGE_SENS:
            retVal = PerceptionCommon.SensorType.Strain;
            break;
          case GenericTypes.BRIDGE_SENS:
          // PRESSURE_SENS and BRIDGE_SENS both become Bridge. SetSensorAndGenericType writes
          // Bridge back as BRIDGE_SENS, so a PRESSURE_SENS row does not keep its generic type
          // through a round trip.
          case GenericTypes.PRESSURE_SENS:
            retVal = PerceptionCommon.SensorType.Bridge;
            break;
          case GenericTypes.CAN_SENS:
            retVal = PerceptionCommon.SensorType.StrainStack;
            break;
          case GenericTypes.INCREMENTAL_SENS:
            if (this.SensorType == SELDAVIKSensorTypes.IDS_IND_INCREMENTAL)
            {
              retVal = PerceptionCommon.SensorType.RPM_6pol;
            }
            else if (this.PulsesPerRound.HasValue && this.PulsesPerRound != 0)
            {
              retVal = PerceptionCommon.SensorType.RPM_NamurInputPullup;
            }
            else
            {
              retVal = PerceptionCommon.SensorType.RPM_Voltage;
            }
            break;
          case GenericTypes.PIEZO_SENS:
          // PIEZO_SENS and IEPE_SENS both become Iepe; writing back always uses IEPE_SENS.
          case GenericTypes.IEPE_SENS:
            retVal = PerceptionCommon.SensorType.Iepe;
            break;
          case GenericTypes.FREQ_SENS:
            switch (this.SensorType)
            {
              case SELDAVIKSensorTypes.IDS_IND_FREQ:
                retVal = PerceptionCommon.SensorType.CounterIndex_6pol;
                break;
              default:
                retVal = PerceptionCommon.SensorType.CounterIndex;
                break;
            }
            break;
          case GenericTypes.POTI_SENS:
            retVal = PerceptionCommon.SensorType.PressureBar;
            break;
          case GenericTypes.INDBRIDGE_SENS:
            retVal = PerceptionCommon.SensorType.Bridge_InputOnly;
            break;
          case GenericTypes.PWM_SENS:
            retVal = PerceptionCommon.SensorType.Probe;
            break;
          case GenericTypes.RESISTOR_SENS:
            retVal = PerceptionCommon.SensorType.PressureAir_10Bar;
            break;
          default:
            break;
        }
      }

      return retVal;
    }

    private string SensorName
    {
      get { return this.Description; }
    }

    private string EngineeringUnits
    {
      get { return this.EngUnit; }
    }

    private string ElectricalUnits
    {
      get { return this.ElectrUnit; }
    }

    /// <summary>
    /// These three fields carry the result of ParseSensorLinearizationInformation to ToISensor.
    /// Nothing resets them between calls, so a branch that fails to assign m_arLinData leaves
    /// whatever an earlier call stored, or null on a fresh entity.
    /// </summary>
    private SensorLinearizationType m_eLinearizationType;
    private Array m_arLinData;
    private SensorLinConversionType m_eLinConversionType;

    /// <summary>
    /// Determine parameters for linearization.
    /// </summary>
    private bool ParseSensorLinearizationInformation()
    {
      // CAN sensors get no linearization call at all; this false return is the only way the method
      // tells ToISensor to skip SetLinearizationSettings.
      if (this.GenericType == GenericTypes.CAN_SENS)
      {
        return false;
      }

      // First, try if the entry straight points to a linearization method
      if (this.ScaleType.HasValue)
      {
        switch (this.ScaleType.Value)
        {
          case 0:
            m_eLinearizationType = SensorLinearizationType.Linear;
            if (this.GenericType == GenericTypes.STRAINGAGE_SENS)
            {
              m_eLinConversionType = SensorLinConversionType.VoltageToPercent;
            }
            else
            {
              m_eLinConversionType = SensorLinConversionType.None;
            }
            // All four points must be present; if any is null, m_arLinData is not assigned while
            // the type and conversion still are.
            if (this.P1X != null && this.P2X != null && this.P1Y != null && this.P2Y != null)
            {
              m_arLinData = new double[] { (double)this.P1X, (double)this.P1Y, (double)this.P2X, (double)this.P2Y };
            }
            break;
          case 1:
            m_eLinearizationType = SensorLinearizationType.Linear;
            m_eLinConversionType = SensorLinConversionType.VoltageToVolt;
            // The slope is alpha = Range / (P2X - P1X), and the coefficients {-alpha*P1X, alpha}
            // form y = alpha*(x - P1X). For example, Range 10, P1X 2, P2X 4 gives alpha 5 and data
            // {-10, 5}, so 2 maps to 0 and 4 maps to 10.
            if (Range != null && P1X != null && P2X != null && ((double)P2X - (double)P1X) != 0)
            {
              // Polynomial coefficients for voltage only signals
              double dAlpha = (double)Range / ((double)P2X - (double)P1X);
              m_arLinData = new double[] { (-dAlpha) * (double)P1X, dAlpha };
            }
            break;
          case 2:
            m_eLinearizationType = SensorLinearizationType.Characteristic;
            m_eLinConversionType = SensorLinConversionType.PhysicalValue;
            int iCharNumPoints = 0;
            try
            {
              // ScaleData1 "4~0,0~0~1,5~100" becomes "4~0.0~0~1.5~100". The count 4 halves to 2
              // pairs, and the array is {0.0, 0, 1.5, 100}. An odd count drops its last value
              // through integer division, and too few tokens throw IndexOutOfRangeException.
              string custom = ScaleData1.Replace(',', '.');
              string[] customData = custom.Split('~');
              // A string with no '~' produces one token and skips parsing, leaving m_arLinData
              // unassigned. A null ScaleData1 throws on Replace and ends in the catch below.
              if (customData.Length > 1)
              {
                iCharNumPoints = int.Parse(customData[0], CultureInfo.InvariantCulture) / 2;
                double[] arLinData = new double[iCharNumPoints * 2];
                // The characteristic holds pairs of values, 
                // e. g. the raw voltage and the calculated sensor value.
                for (int i = 0; i < iCharNumPoints; ++i)
                {
                  arLinData[i * 2] = double.Parse(customData[i * 2 + 1], IFP.Point);
                  arLinData[i * 2 + 1] = double.Parse(customData[i * 2 + 2], IFP.Point);
                }
                this.m_arLinData = arLinData;
              }
            }
            catch (Exception exc)
            {
              // Any parse failure is reported and swallowed; the method still returns true, so
              // ToISensor applies the Characteristic type with whatever array the fields already
              // hold.
              percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            break;
          case 4:
            m_eLinearizationType = SensorLinearizationType.Interpolation;
            m_eLinConversionType = SensorLinConversionType.VoltageToAmpere;
            try
            {
              string userKennlinie = this.ScaleData2.Replace(',', '.');
              string[] arrUserKennlinie = userKennlinie.Split('~');
              if (arrUserKennlinie.Length > 1)
              {
                // Unlike ScaleType 2, the leading count is taken as the number of values, not
                // halved, and the values are stored flat with no X/Y pairing.
                int iNumUserValues = int.Parse(arrUserKennlinie[0], CultureInfo.InvariantCulture);
                double[] arLinData = new double[iNumUserValues];
                for (int i = 0; i < iNumUserValues; i++)
                {
                  arLinData[i] = double.Parse(arrUserKennlinie[i + 1], IFP.Point);
                }
                this.m_arLinData = arLinData;
              }
            }
            catch (Exception exc)
            {
              percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            break;
          case 64:
            m_eLinearizationType = SensorLinearizationType.Linear;
            m_eLinConversionType = SensorLinConversionType.VoltageToAmpere;
            try
            {
              // The array is only published to m_arLinData after both numbers parse and the probe
              // adjustment succeeds; an exception before that point leaves the previous array in
              // place.
              double[] arPPA = new double[2];
              string currentTransformer = this.ScaleData5;
              string[] arrCurrTransInfo = currentTransformer.Split('~');
              if (arrCurrTransInfo.Length > 1)
              {
                arPPA[0] = double.Parse(arrCurrTransInfo[0], IFP.Point);
                arPPA[1] = double.Parse(arrCurrTransInfo[1], IFP.Point);
                // Since && binds tighter than ||, this reads as (CUR_SENS and IDS_CurrentProbe) or
                // (V_SENS and one of the listed voltage probe or transformer codes).
                if (this.GenericType == GenericTypes.CUR_SENS && this.SensorType == SELDAVIKSensorTypes.IDS_CurrentProbe ||
                    this.GenericType == GenericTypes.V_SENS &&
                    (
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_SE_ISO_XT ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_DIFF_SAFETY_EARTHED ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_PAS_FLOATING_DIFF ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_ACT_DIFF ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_VoltageProbe_Current ||
                      this.SensorType == SELDAVIKSensorTypes.IDS_Voltage_Transformer
                     )
                    )
                {
                  // The cast throws InvalidOperationException when Probe_Factor is null, which is
                  // caught below. A NaN factor is replaced with 1.0, so the scale passes values
                  // through unchanged instead of spreading NaN.
                  double factor = (double)this.Probe_Factor;
                  if (double.IsNaN(factor))
                  {
                    factor = 1.0;
                  }
                  arPPA[1] = factor;
                }

                m_arLinData = arPPA;
              }
            }
            catch (Exception exc)
            {
              percLib32.PERC_ASSERT_FAILURE_EXCEPTION(exc);
            }
            break;
          default:
            // Unrecognised ScaleType values fall back to the same fixed linear data as a missing
            // ScaleType.
            this.m_eLinearizationType = SensorLinearizationType.Linear;
            this.m_eLinConversionType = SensorLinConversionType.None;
            this.m_arLinData = new double[] { 0.0, 0.0, 1.0, 20.0 };
            break;
        }
      }
      else
      {
        this.m_eLinearizationType = SensorLinearizationType.Linear;
        this.m_eLinConversionType = SensorLinConversionType.None;
        this.m_arLinData = new double[] { 0.0, 0.0, 1.0, 20.0 };
      }

      return true;
    }

    /// <summary>
    /// Returns the wire count to set on the sensor, or -1 for "do not set". A stored Wiring of -1
    /// or 0 means "derive it", and a null Wiring is treated like -1.
    /// </summary>
    private Int16 GetWiring(long? genericType)
    {
      // -1 is the "do not set" result; ToISensor skips the Wiring setting when it sees it.
      Int16 retVal = -1;

      if (genericType.HasValue)
      {
        switch (genericType.Value)
        {
          case 1:
            // The ?? -1 turns a null Wiring into -1, so null, -1 and 0 all mean "derive". The
            // sensor-type lookup runs first, and the bridge-type fallback applies only when that
            // cast result equals -1.
            if ((this.Wiring ?? -1) == -1 || this.Wiring == 0)
            {
              // The eWirings result is cast to Int16 and compared against -1. The fallback
              // therefore depends on the numeric value of eWirings.UNKNOWN.
              retVal = (Int16)GetWiringFromSensorType(this.SensorType);
              if (retVal == -1)
              {
                retVal = (Int16)GetWiringFromBridgeType(this.GetBridgeType(this.SensorType));
              }
            }
            else
            {
              retVal = (Int16)this.Wiring;
            }
            break;
          case 2:
            if ((this.Wiring ?? -1) == -1 || this.Wiring == 0)
            {
              retVal = (Int16)GetWiringFromBridgeType(this.GetBridgeType(this.SensorType));
            }
            else
            {
              retVal = (Int16)this.Wiring;
            }
            break;
          case 7:
            if ((this.Wiring ?? -1) == -1 || this.Wiring == 0)
            {
              retVal = (Int16)GetWiringFromSADPara(this.SADPara);
            }
            else
            {
              retVal = (Int16)this.Wiring;
            }
            break;
          case 10:
            if ((this.Wiring ?? -1) == -1 || this.Wiring == 0)
            {
              retVal = (Int16)GetWiringFromSADPara(this.SADPara);
            }
            else
            {
              retVal = (Int16)this.Wiring;
            }
            break;
          case 14:
            // For type 14 a stored Wiring of 0 passes neither test, so it returns -1 and no wiring
            // is set. Only -1 or a null Wiring triggers the SADPara lookup.
            if ((this.Wiring ?? -1) != -1 && this.Wiring != 0)
            {
              retVal = (Int16)this.Wiring;
            }

            if ((this.Wiring ?? -1) == -1)
            {
              // Pt resistance thermometer
              Int16 nWire = -1;
              // Switching on the nullable SADPara sends null to the default branch, so a missing
              // SADPara gives 6 wires here. In contrast, GetWiringFromSADPara returns UNKNOWN for
              // null.
              switch (this.SADPara)
              {
                case SELDAVIKSensorTypes.IDS_3Leiter:
                  nWire = 3;
                  break;
                case SELDAVIKSensorTypes.IDS_4Leiter:
                  nWire = 4;
                  break;
                case SELDAVIKSensorTypes.IDS_5Leiter:
                  nWire = 5;
                  break;
                case SELDAVIKSensorTypes.IDS_6Leiter:
                  nWire = 6;
                  break;
                default:
                  nWire = 6;
                  break;
              }
              retVal = nWire;
            }

            break;

          default:
            retVal = -1;
            break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Maps the IDS_nLeiter codes to a wire count, including 2-wire, which the inline switch in
    /// GetWiring lacks. A null or unlisted code stays UNKNOWN because the switch has no default.
    /// </summary>
    private eWirings GetWiringFromSADPara(long? SADPara)
    {
      eWirings retVal = eWirings.UNKNOWN;
      if (SADPara != null)
      {
        switch (SADPara)
        {
          case SELDAVIKSensorTypes.IDS_3Leiter:
            retVal = eWirings.WIRE_3;
            break;
          case SELDAVIKSensorTypes.IDS_4Leiter:
            retVal = eWirings.WIRE_4;
            break;
          case SELDAVIKSensorTypes.IDS_2Leiter:
            retVal = eWirings.WIRE_2;
            break;
          case SELDAVIKSensorTypes.IDS_5Leiter:
            retVal = eWirings.WIRE_5;
            break;
          case SELDAVIKSensorTypes.IDS_6Leiter:
            retVal = eWirings.WIRE_6;
            break;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Only the coded 3-wire and 4-wire quarter-bridge variants give a count; other codes return
    /// UNKNOWN, and GetWiring then falls back to the bridge type.
    /// </summary>
    private eWirings GetWiringFromSensorType(long? SensorType)
    {
      eWirings wiring = eWirings.UNKNOWN;

      if (SensorType != null)
      {
        switch (SensorType)
        {
          case SELDAVIKSensorTypes.IDS_4L_VIERTEL_120:
          case SELDAVIKSensorTypes.IDS_4L_VIERTEL_350:
          case SELDAVIKSensorTypes.IDS_4L_VIERTEL_700:
            wiring = eWirings.WIRE_4;
            break;
          case SELDAVIKSensorTypes.IDS_3L_VIERTEL_120:
          case SELDAVIKSensorTypes.IDS_3L_VIERTEL_350:
          case SELDAVIKSensorTypes.IDS_3L_VIERTEL_700:
          case SELDAVIKSensorTypes.IDS_3L_VIERTEL_1000:
          case SELDAVIKSensorTypes.IDS_3L_VIERTEL_USER:
            wiring = eWirings.WIRE_3;
            break;
          case SELDAVIKSensorTypes.IDS_4L_VIERTEL_1000:
          case SELDAVIKSensorTypes.IDS_4L_VIERTEL_USER:
            wiring = eWirings.WIRE_4;
            break;
          default:
            wiring = eWirings.UNKNOWN;
            break;
        }
      }

      return wiring;
    }

    /// <summary>
    /// For example, a half-bridge SensorType such as IDS_DMS_HALB reaches here as Half and yields 5
    /// wires.
    /// </summary>
    private eWirings GetWiringFromBridgeType(BridgeType bridgeType)
    {
      switch (bridgeType)
      {
        case BridgeType.Quarter:
          return eWirings.WIRE_4;
        case BridgeType.Half:
          return eWirings.WIRE_5;
        case BridgeType.Full:
          return eWirings.WIRE_6;
        default:
          return eWirings.UNKNOWN;
      }
    }

    public ISensor ToISensor(ISensorGroup group, ISensorDatabase itfDataBase)
    {
      if (!this.IsGenericTypeSupported)
      {
        return null;
      }

      // The runtime type comes from GetPercSensorType and the name from the Description column. A
      // null from the manager ends the build before any column is copied.
      ISensor itfSensor = SensorManager.Instance.CreateSensor(this.GetPercSensorType(), SensorName);
      if (itfSensor == null)
      {
        return null;
      }

      // The hard cast assumes SensorManager creates the concrete Sensor type; any other ISensor
      // implementation would throw InvalidCastException here. The cast is needed for status, image
      // and modified-mask members that ISensor does not expose.
      global::Perception.SensorManagement.Sensor sensorImpl = (Sensor)itfSensor;
      itfSensor.Group = group;
      itfSensor.ID = this.TID;

      if (this.PositionIndex.HasValue)
      {
        itfSensor.PositionIndex = this.PositionIndex.Value;
      }

      itfSensor.SerialNumber = this.SNR;

      itfSensor.Description = this.Descriptor;

      itfSensor.Comment = this.Comment;
      itfSensor.StorageLocation = this.Store;
      itfSensor.Barcode = this.Barcode;
      itfSensor.Manufacturer = this.Manufacturer;

      if (this.IsUnique.HasValue)
      {
        itfSensor.UniqueSensor = (bool)this.IsUnique;
      }
      if (this.NeedsAdaptation.HasValue)
      {
        if ((bool)this.NeedsAdaptation)
        {
          sensorImpl.SetStatus = sensorImpl.Status | SensorStatusMask.NeedsAdaptation;
        }
      }

      itfSensor.Model = this.Type;

      // Wiring is set before linearization and ranges; a -1 result from GetWiring leaves the
      // sensor's wiring as created.
      Int16 iWiring = this.GetWiring(this.GenericType);
      if (iWiring != -1)
      {
        itfSensor.SetSetting(SensorSettingType.Wiring, iWiring);
      }

      itfSensor.CalibrationDate = this.CalDate.HasValue ? this.CalDate.Value : DateTime.MinValue;
      itfSensor.CalibrationExpiration = this.CalExpiration.HasValue ? this.CalExpiration.Value : DateTime.MinValue;
      itfSensor.CalibratorName = this.CalInitials;

      // Set linearization
      if (this.ParseSensorLinearizationInformation())
      {
        itfSensor.SetLinearizationSettings(this.m_eLinearizationType, this.m_arLinData, this.m_eLinConversionType);
      }

      // A null Range gives 0 for both bounds unless RangeMin is set.
      double maxRange = 0.0;
      if (this.Range != null)
      {
        maxRange = (double)this.Range;
      }
      double minRange = -maxRange;
      if (this.RangeMin != null)
      {
        minRange = (double)this.RangeMin;
      }

      itfSensor.SetSetting(SensorSettingType.MaximumRange, maxRange);
      itfSensor.SetSetting(SensorSettingType.MinimumRange, minRange);
      if (this.RMSRange.HasValue)
      {
        itfSensor.RMSRange = (bool)this.RMSRange;
      }

      // Electrical unit still has to be set as setting
      itfSensor.SetSetting(SensorSettingType.ElectricalUnit, this.ElectricalUnits);

      if (!string.IsNullOrEmpty(this.ChannelName))
      {
        itfSensor.SetSetting(SensorSettingType.ChannelNameAlias, this.ChannelName);
      }

      sensorImpl.SensorImageRaw = this.SensorImage;

      if (this.perc_Modified != null)
      {
        sensorImpl.Modified = (Sensor.SensorModifiedMask)this.perc_Modified;
      }

      // Receives the whole entity, so columns not copied above can still reach the sensor.
      // Settings written after this call, such as the engineering unit, override anything the call
      // set for the same key.
      sensorImpl.SetSensorSpecificSettings(this);

      // Engineering units
      itfSensor.SetSetting(SensorSettingType.EngineeringUnit, this.EngineeringUnits);

      // A sensor is locked against edits when its group is remote, or, with no group, when the
      // database is read-only. With a null group, itfDataBase is dereferenced here, so both being
      // null throws NullReferenceException.
      if (group != null)
      {
        if ((group.Status & PerceptionCommon.GroupStatusMask.IsRemote) == PerceptionCommon.GroupStatusMask.IsRemote)
        {
          sensorImpl.SetStatus = sensorImpl.Status | SensorStatusMask.CannotBeModified;
        }
      }
      else
      {
        if (itfDataBase.ReadOnly)
        {
          sensorImpl.SetStatus = sensorImpl.Status | SensorStatusMask.CannotBeModified;
        }
      }

      itfSensor.SensorDatabase = itfDataBase;

      // Register the sensor with the sensor manager.
      SensorManager.Instance.AddSensor(itfSensor);

      return itfSensor;
    }
    #endregion Database Build Interface
  }
}
