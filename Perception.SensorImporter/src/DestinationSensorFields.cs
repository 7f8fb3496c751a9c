/*
 * Keeps one shared, sorted catalogue of the destination sensor fields that imported data can be
 * mapped to. InitList builds each entry with a localized display name from the resources, a
 * literal identifier, a setting type, a value type and, for four of them, a value converter. The
 * catalogue is reached only through Instance, which creates it lazily through the Nested holder
 * and, after Dispose, rebuilds the same object by calling Init again. Callers find entries by Name
 * or DatabaseFieldName with linear searches. SaveToXml and LoadFromXml write and read each field's
 * own settings under a "DestinationSensorFields" element, keyed by DatabaseFieldName.
 */
using System;
using System.Collections.Generic;

using Perception.Win32;
using Perception.XmlTools;
using Perception.Common;
using Perception.Core;
using Perception.SensorImporter.Properties;
using PerceptionCommon;

using System.Xml;
using System.Windows.Forms;

namespace Perception.SensorImporter
{
  public class DestinationSensorFields : IDisposable
  {
    /// <summary>
    /// The list owns its field objects. Each Init replaces it with a new list, and
    /// ClearDestinationSensorFieldsList disposes every entry and empties it.
    /// </summary>
    private List<DestinationSensorField> m_DestinationSensorFields;
    /// <summary>
    /// Static, so it belongs to the type and not to one object: Dispose sets it, Instance tests it
    /// to decide whether to rebuild, and Init clears it.
    /// </summary>
    private static bool m_bAlreadyDisposed = false;
    /// <summary>
    /// Returns the live list, not a copy, so callers such as SensorGridComboBox hold the same field
    /// objects that SaveToXml and LoadFromXml work on.
    /// </summary>
    public List<DestinationSensorField> SensorFields
    {
      get { return m_DestinationSensorFields; }
    }
    
    /// <summary>
    /// Default ctor. Made private in order to be able to implement a Singleton pattern
    /// </summary>
    private DestinationSensorFields()
    {
      // Runs once, when Nested.instance is first created.
      Init();
    }
    /// <summary>
    /// Initialization function. Should be called after <b>all</b> translations are loaded
    /// </summary>
    internal void Init()
    {
      // Cleared first so that a rebuild triggered by Instance after Dispose leaves the object
      // usable again.
      m_bAlreadyDisposed = false;
      // A fresh list, so every setting loaded or edited on the previous entries is dropped on each
      // Init.
      m_DestinationSensorFields = new List<DestinationSensorField>();
      InitList();
      // The final order comes from DestinationSensorField.CompareTo, not from the order of the Add
      // calls in InitList.
      Sort();
    }
    /// <summary>
    /// The singleton for DestinationSensorFields. The only way to 
    /// create an object of type DestinationSensorFields is to call Instance
    /// </summary>
    public static DestinationSensorFields Instance
    {
      get
      {
        // if instance is disposed - need to re-create it
        if (m_bAlreadyDisposed)
        {
          // Rebuilds the existing object rather than making a new one, because Nested.instance is
          // readonly. References handed out earlier stay valid, but their field entries are
          // replaced.
          Nested.instance.Init();
        }

        return Nested.instance;
      }
    }
    /// <summary>
    /// Gets a reference to a specific DestinationSensorField by its name
    /// </summary>
    /// <param name="cName">The name of the DestinationSensorField</param>
    /// <returns>A reference to the DestinationSensorField object</returns>
    public DestinationSensorField GetDestinationSensorField(String cName)
    {
      // Linear search with ordinal, case-sensitive string equality. The first match wins, and a
      // name that matches nothing gives null.
      for (int i = 0; i < m_DestinationSensorFields.Count; i++)
      {
        if (m_DestinationSensorFields[i].Name == cName)
        {
          return m_DestinationSensorFields[i];
        }
      }
      return null;
    }
    /// <summary>
    /// Gets a reference to a specific DestinationSensorField by its database field name
    /// </summary>
    /// <param name="cDataBaseFieldName">The database field name of the DestinationSensorField</param>
    /// <returns>A reference to the DestinationSensorField object</returns>
    public DestinationSensorField GetDestinationSensorFieldByDataBaseFieldName(String cDataBaseFieldName)
    {
      // Same search as GetDestinationSensorField, but on DatabaseFieldName; gives null when
      // nothing matches.
      for (int i = 0; i < m_DestinationSensorFields.Count; i++)
      {
        if (m_DestinationSensorFields[i].DatabaseFieldName == cDataBaseFieldName)
        {
          return m_DestinationSensorFields[i];
        }
      }
      return null;
    }
    public void Sort()
    {
      // List.Sort is not stable, so fields that CompareTo reports as equal may end up in any
      // relative order.
      m_DestinationSensorFields.Sort(delegate(DestinationSensorField p1, DestinationSensorField p2) { return p1.CompareTo(p2); });
    }
    internal void ClearDestinationSensorFieldsList()
    {
      // Nothing to clear before the list has been created.
      if (m_DestinationSensorFields == null)
      {
        return;
      }
     
      // Walks from the end so that each RemoveAt takes the last element and no remaining entries
      // shift.
      for (int i = m_DestinationSensorFields.Count - 1; i >= 0; i--)
      {
        // Each non-null entry is disposed before it is removed from the list.
        DestinationSensorField pPublicSection = m_DestinationSensorFields[i];
        if (pPublicSection != null)
        {
          ((IDisposable)pPublicSection).Dispose();
        }
        pPublicSection = null;
        m_DestinationSensorFields.RemoveAt(i);  
      }
      m_DestinationSensorFields.Clear();
    }
    /// <summary>
    /// Builds 45 fields in three groups: 18 basic, 15 input and 12 general. The first constructor
    /// argument is read from the resources at this moment, so a later change of language is not
    /// reflected until Init runs again. The literal second argument stays the same in every
    /// language.
    /// </summary>
    private void InitList()
    {
      DestinationSensorField pField;

      //----- BASIC
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Name, "Name", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_SensorType, "SensorType", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      // First of the four fields given a value converter; SignalCoupling, ExcitationFrequency and
      // ThermoCoupleType are the others.
      pField.ValueConvertor = new SensorTypeValueConvertor();
      m_DestinationSensorFields.Add(pField);

      // ElectrUnit and EngUnit are the only basic fields that pass true as the third argument, and
      // they use Type_input and Type_output instead of Type_basic.
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ElectricalUnit, "ElectrUnit", true, SensorSettingType.Type_input, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_EngUnit, "EngUnit", true, SensorSettingType.Type_output, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_P1X, "P1X", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);
      
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_P1Y, "P1Y", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_P2X, "P2X", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_P2Y, "P2Y", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Zero, "Zero", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Sensitivity, "Sensitivity", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_DividerRatio, "DividerRatio", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);
      
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_SensitivityOverAll, "SensitivityOverAll", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Multiplier, "Multiplier", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Polynomial, "Polynomial", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Tabular, "Tabular", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Range, "Range", false, SensorSettingType.Type_basic, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);
      
      // RangeFrom and RangeTo carry their own setting types, unlike Range, which is Type_basic.
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_RangeFrom, "RangeFrom", false, SensorSettingType.Type_range_from, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_RangeTo, "RangeTo", false, SensorSettingType.Type_range_to, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      //----- INPUT

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ExcitationVoltage, "ExcitationVoltage", true, SensorSettingType.Type_excitation_voltage, SettingValueType.ValDouble);
      // Every input-group field passes true as the third argument and has a setting type of its
      // own.
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ExcitationCurrent, "ExcitationCurrent", true, SensorSettingType.Type_excitation_current, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_BridgeFactor, "BridgeFactor", true, SensorSettingType.Type_bridge_factor, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_BridgeGageFactor, "BridgeGageFactor", true, SensorSettingType.Type_bridge_gage_factor, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_PreferredChannelName, "PreferredChannelName", true, SensorSettingType.Type_preferred_channel_name, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ProbeCompRangeMin, "ProbeCompensationRangeMin", true, SensorSettingType.Type_probe_comp_range_min, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ProbeCompRangeMax, "ProbeCompensationRangeMax", true, SensorSettingType.Type_probe_comp_range_max, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ProbePhaseShift, "ProbePhaseShift", true, SensorSettingType.Type_probe_phase_shift, SettingValueType.ValDouble);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_SignalCoupling, "SignalCoupling", true, SensorSettingType.Type_signal_coupling, SettingValueType.ValDouble);
      pField.ValueConvertor = new SignalCouplingConvertor();
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ExcitationFrequency, "ExcitationFrequency", true, SensorSettingType.Type_excitation_frequency, SettingValueType.ValDouble);
      pField.ValueConvertor = new CarrierFrequencyConvertor();
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_TimerCounterPulsesPerRound, "TimerCounterPulsesPerRound", true, SensorSettingType.Type_timer_counter_pulses_per_round, SettingValueType.ValInteger);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_BridgeBridgeCompletionType, "BridgeBridgeCompletionType", true, SensorSettingType.Type_bridge_completion_type, SettingValueType.ValInteger);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_ThermoCoupleType, "ThermoCoupleType", true, SensorSettingType.Type_thermocouple_type, SettingValueType.ValInteger);
      pField.ValueConvertor = new ThermoCoupleConvertor();
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_TimerCounter_Mode, "TimerCounter_Mode", true, SensorSettingType.Type_timer_counter_mode, SettingValueType.ValInteger);
      m_DestinationSensorFields.Add(pField);

      // The only input field with a boolean value type.
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_TimerCounter_ResetMode, "TimerCounter_ResetMode", true, SensorSettingType.Type_timer_counter_reset_mode, SettingValueType.ValBool);
      m_DestinationSensorFields.Add(pField);

      //------ General
      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_CalibrationDate, "CalibrationDate", false, SensorSettingType.Type_basic, SettingValueType.ValDateTime);
      // General group: both calibration dates use ValDateTime, UniqueSensor uses ValBool, and the
      // rest are strings; all pass false.
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_CalibrationExpiration, "CalibrationExpiration", false, SensorSettingType.Type_basic, SettingValueType.ValDateTime);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_CalibratorName, "CalibratorName", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Barcode, "Barcode", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Comment, "Comment", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Description, "Description", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Group, "Group", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Manufacturer, "Manufacturer", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_Model, "Model", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_SerialNumber, "SerialNumber", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_StorageLocation, "StorageLocation", false, SensorSettingType.Type_basic, SettingValueType.ValString);
      m_DestinationSensorFields.Add(pField);

      pField = new DestinationSensorField(Perception.SensorImporter.Properties.Resources.FIELD_UniqueSensor, "UniqueSensor", false, SensorSettingType.Type_basic, SettingValueType.ValBool);
      m_DestinationSensorFields.Add(pField);
    }
    
    /// <summary>
    /// Writes one child per field under a new "DestinationSensorFields" element and lets each field
    /// fill its own child. Returns true whenever it does not throw.
    /// </summary>
    public bool SaveToXml(XmlDocument xmlDoc, XmlNode xmlRoot)
    {
      XmlNode xmlSensorFields = XmlHelper.CreateNode(xmlDoc, xmlRoot, "DestinationSensorFields");
      for (int i = 0; i < m_DestinationSensorFields.Count; i++)
      {
        // The element is named after DatabaseFieldName, so these names must be distinct, valid XML
        // names for LoadFromXml to find each field again.
        XmlNode myXmlNode = XmlHelper.CreateNode(xmlDoc, xmlSensorFields, m_DestinationSensorFields[i].DatabaseFieldName);
        m_DestinationSensorFields[i].SaveToXml(xmlDoc, myXmlNode);
      }
      return true;
    }
    /// <summary>
    /// The reverse of SaveToXml. Returns true when loading finishes, including when the container
    /// element or a field's element is missing, and false after reporting an exception.
    /// </summary>
    public bool LoadFromXml(XmlNode xmlRoot)
    {
      try
      {
        XmlNode fields = XmlHelper.GetNode(xmlRoot, "DestinationSensorFields");
        // Without the container element nothing is loaded, and every field keeps its current
        // settings.
        if (fields != null)
        {
          for (int i = 0; i < m_DestinationSensorFields.Count; i++)
          {
            XmlNode pNode = XmlHelper.GetNode(fields, m_DestinationSensorFields[i].DatabaseFieldName);
            // A field with no matching element keeps its current settings.
            if (pNode != null)
            {
              m_DestinationSensorFields[i].LoadFromXml(pNode);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Reports the exception through the library's assertion helper. Fields read before the
        // failure keep what they loaded.
        percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
        return false;
      }
      return true;
    }
    #region IDisposable Members

    /// <summary>
    /// The finalizer runs only Dispose(false), which sets the shared flag but leaves the list
    /// alone.
    /// </summary>
    ~DestinationSensorFields()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      // The finalizer is not needed once the list has been cleared here.
      GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool IsDisposing)
    {
      // Once the flag is set, further Dispose calls do nothing until Init clears it.
      if (m_bAlreadyDisposed)
      {
        return;
      }
      if (IsDisposing)
      {
        // Only an explicit Dispose disposes the field objects; during finalization, other managed
        // objects may already have been finalized.
        ClearDestinationSensorFieldsList();
      }
      m_bAlreadyDisposed = true;
    }
    #endregion

    /// <summary>
    /// A private class which implements the Singleton pattern for DestinationSensorFields
    /// </summary>
    private class Nested
    {
      /// <summary>
      /// An explicit static constructor stops the type from being marked beforefieldinit. The
      /// instance is therefore created on first access to Nested, not at an earlier point the
      /// runtime might choose.
      /// </summary>
      static Nested()
      {
      }

      /// <summary>
      /// The single object; CLR type initialization runs its creation only once, even with several
      /// threads.
      /// </summary>
      internal static readonly DestinationSensorFields instance = new DestinationSensorFields();
    }
  }
}
