/*
 * Picks concrete scanned-module and mainframe driver classes from a module type string, falling
 * back to generic classes for anything it does not recognise. Create matches the scanned device's
 * ModuleType exactly, while the static CreateMainframe reads a type from the arguments XML,
 * matches it by substring and passes the scanned mainframe on as a QX-scanned one. IsSupportedType
 * rejects CX-prefixed types. The two monitor-data classes supply fixed vertical normalisation and
 * take the display range from their parent.
 */
using PerceptionDriver;
using Perception.Driver.Base;
using Perception.CommonApi.APIWrapper.Interfaces;

namespace Perception.Driver.CommonAPI
{

  public class DrvCommonMFFactory : IDrvCommonMFFactory
  {
    const string MODULE_TYPE_MX1601 = "MX1601";
    const string MODULE_TYPE_MX1609 = "MX1609";
    const string MODULE_TYPE_MX471 = "MX471";
    const string MODULE_TYPE_MX809 = "MX809";
    const string MODULE_TYPE_CX = "CX";
    
    bool m_bSimulator;

    public DrvCommonMFFactory()
    {
    }

    /// <summary>
    /// The match is exact and case-sensitive, so "MX1609" gives the MX1609 class, while "mx1609" or
    /// "MX1609-2" falls through to the generic class.
    /// </summary>
    public DrvQXScannedMF Create(IQXDevice scanResult)
    {
      DrvQXScannedMF newItem;
      if (scanResult.ModuleType == MODULE_TYPE_MX1609)
      {
        newItem = new DrvQuantumScannedMF_MX1609(scanResult);
      }
      else if (scanResult.ModuleType == MODULE_TYPE_MX471)
      {
        newItem = new DrvQuantumScannedMF_MX471(scanResult);
      }
      else if (scanResult.ModuleType == MODULE_TYPE_MX809)
      {
        newItem = new DrvQuantumScannedMF_MX809(scanResult);
      }
      else
      {
        newItem = new DrvQuantumScannedMF_Generic(scanResult);
      }
      return newItem;
    }

    public static PerceptionDriver.IDrvCtrlMainFrame CreateMainframe(string ArgumentsXML, ConfigurationMonitorBase cfgMonitor, DrvScannedMF scannedMF)
    {
      PerceptionDriver.IDrvCtrlMainFrame newItem;
      // The substring tests run in this order, so a type string containing both "MX471" and
      // "MX809" gets the MX471 mainframe; the XML is parsed again for each test.
      if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX471))
      {
        newItem = new DrvQuantumMainframe_MX471(cfgMonitor, scannedMF as DrvQXScannedMF);
      }
      else if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX809))
      {
        newItem = new DrvQuantumMainframe_MX809(cfgMonitor, scannedMF as DrvQXScannedMF);
      }
      else if (XMLHelper.GetMainframeTypeFromXML(ArgumentsXML).Contains(MODULE_TYPE_MX1609))
      {
        newItem = new DrvQuantumMainframe_MX1609(cfgMonitor, scannedMF as DrvQXScannedMF);
      }
      else
      {
        newItem = new DrvQuantumMainframe_Generic(cfgMonitor, scannedMF as DrvQXScannedMF);
      }
      return newItem;
    }

    /// <summary>
    /// Only a "CX" prefix is rejected, and the test is case-sensitive: "CX22" gives false, while
    /// "MX1609" or "cx22" gives true. A null argument throws from StartsWith.
    /// </summary>
    public bool IsSupportedType(string moduleType)
    {
      if (moduleType.StartsWith(MODULE_TYPE_CX))
      {
        return false;
      }
      return true;
    }

    public bool SimulatorMode
    {
      get
      {
        return m_bSimulator;
      }
      set
      {
        m_bSimulator = value;
      }
    }

    private static string[] s_UnSupportedTypes = new string[]
    {
      "CX"
    };
  }

  class MonitorData : MonitorDataBase
  {
    public MonitorData(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor) :
      base(channel, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor)
    {
    }

    /// <summary>
    /// Reports a neutral scaling, with zero offsets and unit steps for the raw, amplifier and user
    /// levels, and always marks it valid; only the display range varies, read from the parent
    /// through GetDisplayFromTo.
    /// </summary>
    public override void GetVNormInformation(out double dTime, out double dY0, out double dYStep,
      out double dY0Amp, out double dYStepAmp, out double dY0User, out double dYStepUser,
      out double dDisplayFrom, out double dDisplayTo, out bool bValid)
    {
      dTime = 0.0;
      dY0 = 0.0;
      dYStep = 1.0;
      dY0Amp = 0.0;
      dYStepAmp = 1.0;
      dY0User = 0.0;
      dYStepUser = 1.0;
      m_pParent.GetDisplayFromTo(out dDisplayFrom, out dDisplayTo);
      bValid = true;
    }
  }
  class MonitorData_QuantumX : MonitorDataBase
  {
    public MonitorData_QuantumX(ChannelBase channel, int MMPairsPerBuffer, double TimePerBuffer, PlazaMoniTgMode TgMode, double TimeShift, PlazaMoniDataMode MonitorMode, int ReductionFactor) :
      base(channel, MMPairsPerBuffer, TimePerBuffer, TgMode, TimeShift, MonitorMode, ReductionFactor)
    {
    }

    /// <summary>
    /// Returns the same fixed values as MonitorData.GetVNormInformation.
    /// </summary>
    public override void GetVNormInformation(out double dTime, out double dY0, out double dYStep,
      out double dY0Amp, out double dYStepAmp, out double dY0User, out double dYStepUser,
      out double dDisplayFrom, out double dDisplayTo, out bool bValid)
    {
      dTime = 0.0;
      dY0 = 0.0;
      dYStep = 1.0;
      dY0Amp = 0.0;
      dYStepAmp = 1.0;
      dY0User = 0.0;
      dYStepUser = 1.0;
      m_pParent.GetDisplayFromTo(out dDisplayFrom, out dDisplayTo);
      bValid = true;
    }
  }
}
