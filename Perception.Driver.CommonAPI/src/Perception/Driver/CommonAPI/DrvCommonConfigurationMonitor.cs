/*
 * Finds QuantumX-family mainframes on the network through the shared WCommonApiFactory
 * environment, keeps the scan results in a cache guarded by m_Lock, and answers the base class's
 * driver queries from that cache: firmware and hardware versions, connection status, type, port
 * and identification. PollForMainframes scans on a separate task and replaces the whole cache at
 * once. The reboot and network-reconfiguration paths instead remove or replace single entries,
 * then poll the network until the device reappears or a timeout passes. Firmware compatibility
 * compares the version cached for the device with the version read from the bundled firmware
 * archive, with extra rules for MX471 types and B hardware. Recording-state changes start and stop
 * acquisition on the shared environment, and PrepareData pulls measurement values from it.
 */
using Perception.Common;
using Perception.Win32;
using Perception.CommonApi.APIWrapper;
using Perception.CommonApi.APIWrapper.Interfaces;
using Perception.Driver.Base;
using Perception.Driver.CommonAPI.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Perception.Driver.CommonAPI
{
    /// <summary>
    /// Exposed to COM with no generated class interface, so clients reach it through the
    /// implemented interfaces and receive events through _IDrvConfigurationMonitorEvents. Every
    /// member that reads or changes m_lstScannedMainframesCache does so under m_Lock. Lookups
    /// filter copies taken by GetCopyOfListOfScannedMainframes, so the lock is held only while
    /// copying.
    /// </summary>
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(PerceptionDriver._IDrvConfigurationMonitorEvents))]
    [ClassInterface(ClassInterfaceType.None)]
    public class DrvCommonConfigurationMonitor : 
        ConfigurationMonitorBase,
        PerceptionDriver.IDrvTestCommand,
        PerceptionDriver.IDrvFirmwareHelper
    {
        #region Constructors
        /// <summary>
        /// Starts the stopwatch that gates ReadyForFirstScanForQXDevices, so the 12000 ms wait
        /// counts from construction. The whole command line is upper-cased before the search, so
        /// COMMONAPILOGSCANNING turns on scan logging in any letter case. The 6000 ms scan reply
        /// wait is set on the shared environment. Any exception is reported through the assertion
        /// helper instead of leaving the COM constructor.
        /// </summary>
        public DrvCommonConfigurationMonitor()
            : base (s_sUTDriverID, new DriverThreadFactory("QuantumX"))
        {
            try
            {
                m_PollAfterConstructWatch = Stopwatch.StartNew();

                WCommonApiFactory.Instance.CommonApiEnvironment.UseTraceLog = CommandLineArgumentParser.QxUseTraceLog;

                m_bLogScannedMainframes = Environment.CommandLine.ToUpper().Contains("COMMONAPILOGSCANNING");

                WCommonApiFactory.Instance.CommonApiEnvironment.ScanReplyWaitTime = QX_SCAN_REPLY_WAIT_TIME_IN_MS;
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        /// <summary>
        /// Takes the thread factory from the caller. Unlike the public constructor, it leaves the
        /// scan-logging flag false and does not set the scan reply wait time on the shared
        /// environment.
        /// </summary>
        internal DrvCommonConfigurationMonitor(IDriverThreadFactory factory)
            : base (s_sUTDriverID, factory)
        {
            try
            {
                m_PollAfterConstructWatch = Stopwatch.StartNew();

                WCommonApiFactory.Instance.CommonApiEnvironment.UseTraceLog = CommandLineArgumentParser.QxUseTraceLog;
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }
        #endregion
        #region Member
        /// <summary>
        /// Background thread running WaitForRebootMainframe; Reboot replaces it, and both Reboot
        /// and Dispose abort and join it.
        /// </summary>
        private Thread m_WaitForRebootThread = null;
        /// <summary>
        /// Serializes Reboot calls, so the pending list is changed and the wait thread is restarted
        /// by one caller at a time.
        /// </summary>
        private object m_WaitForRebootThreadLock = new object();
        /// <summary>
        /// UUIDs that were rebooted but not yet seen again; WaitForRebootMainframe drops each one
        /// once a scan finds it connectable.
        /// </summary>
        private List<string> m_MainframesToReboot = new List<string>();
        /// <summary>
        /// Latest scan result; entries for connected mainframes are carried over between scans so
        /// that the same objects stay in use.
        /// </summary>
        private List<DrvScannedMF> m_lstScannedMainframesCache = new List<DrvScannedMF>();
        /// <summary>
        /// Creates wrappers for active scans and holds the simulator-mode flag; it can be replaced
        /// through CommonMFFactory.
        /// </summary>
        private IDrvCommonMFFactory m_DrvCommonMFFactory = new DrvCommonMFFactory();
        private object m_Lock = new object();
        private object m_scanLock = new object();
        private bool m_bOfflineMode = false;
        /// <summary>
        /// While set, PrepareData skips FillMeasurementValues; the arm or run transition from
        /// eMeasureInvalid resets it to false.
        /// </summary>
        private bool m_DAQProblemReported = false;
        /// <summary>
        /// Applied to the shared environment by the public constructor as its scan reply wait.
        /// </summary>
        private const Int32 QX_SCAN_REPLY_WAIT_TIME_IN_MS = 6000;
        /// <summary>
        /// Minimum age of this object, in ms, before ReadyForFirstScanForQXDevices turns true.
        /// </summary>
        private const Int32 QX_WAIT_TIME_BEFORE_FIRST_SCAN_IN_MS = 12000;
        /// <summary>
        /// Upper bound in ms, 30 s, for WaitForNetworkSettingsChangedMainframe to see the
        /// reconfigured device.
        /// </summary>
        private const Int32 NETWORKSETTINGSCHANGE_TIMEOUT_IN_MS = 30000;
        /// <summary>
        /// Upper bound in ms, five minutes, for the reboot waits in WaitForRebootMainframe and
        /// WaitForMainframeToComeOnlineAgain.
        /// </summary>
        private const Int32 REBOOT_TIMEOUT_IN_MS = 300000;
        /// <summary>
        /// Type text that turns on the downgrade floor and the extension-based upgrade rule in
        /// CompatibleVersions.
        /// </summary>
        private const string MODULE_TYPE_MX471 = "MX471";
        private Int32 m_nIntervalBetweenScanForMainframesInMs = INTERVAL_BETWEEN_SCAN_FOR_MAINFRAMES;//should be 900, but then logs are filled, so 9s
        /// <summary>
        /// Started by each constructor and read only by ReadyForFirstScanForQXDevices.
        /// </summary>
        private Stopwatch m_PollAfterConstructWatch;
        private const Int32 INTERVAL_BETWEEN_SCAN_FOR_MAINFRAMES = 9000;//should be 900, but then logs are filled, so 9s
        /// <summary>
        /// Gates the StatusUpdates log lines written whenever the cache is cleared, filled, added
        /// to, replaced or reduced.
        /// </summary>
        private bool m_bLogScannedMainframes;

        /// <summary>
        /// Reported in the assertion message when starting acquisition fails.
        /// </summary>
        internal static int s_nSignalsAddedToMeasurement = 0;
        /// <summary>
        /// Driver identifier passed to the base class by both constructors.
        /// </summary>
        internal static string s_sUTDriverID = "{624AFED8-A133-4f68-9B28-F256FC8F31C2}"; 

        #endregion
        #region Properties
        /// <summary>
        /// Can be set from outside to swap the factory, while reads stay inside this class, where
        /// Create and SimulatorMode use it.
        /// </summary>
        public IDrvCommonMFFactory CommonMFFactory
        {
            private get { return m_DrvCommonMFFactory; }
            set { m_DrvCommonMFFactory = value; }
        }
        #endregion
        #region PublicMethods
        /// <summary>
        /// Base cleanup runs first. Then, only for explicit disposal, any reboot-wait thread is
        /// aborted and joined, so it has ended before the shared WCommonApiFactory instance is
        /// destroyed. Join blocks until that thread is gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                if (m_WaitForRebootThread != null)
                {
                    m_WaitForRebootThread.Abort();
                    m_WaitForRebootThread.Join();
                }

                WCommonApiFactory.DestroyInstance();
            }
        }

        /// <summary>
        /// Only the address is handed back; the UUID parsed from the same XML is dropped.
        /// </summary>
        public override void GetMainframeInformation(string XML, out string Address)
        {
            string sUUID;
            XMLHelper.GetAddressFromXML(XML, out Address, out sUUID);
        }

        /// <summary>
        /// Only MX471 types can allow an upgrade, and only when the device's Extension text
        /// contains a 'c' in any letter case. A disconnected device is connected just for the read
        /// and disconnected again, so its connection state is left as found. Any exception,
        /// including a failed lookup or connect, yields false.
        /// </summary>
        private bool AllowHigherFirmware(string nameOrAddress)
        {
            bool allow = false;

            if (XMLHelper.GetMainframeTypeFromXML(nameOrAddress).Contains(MODULE_TYPE_MX471))
            {
                try
                {
                    DrvScannedMF mf = GetMainframeFromNameOrIPAddress(nameOrAddress);

                    // A lookup miss, or a device that is not an IQXDevice, leaves device null and
                    // allow false.
                    IQXDevice device = mf?.Device as IQXDevice;

                    if (device != null)
                    {
                        bool wasConnected = device.IsConnected;
                        if (!wasConnected)
                        {
                            device.Connect();
                        }
                        allow = (device.Extension.ToLower()).Contains("c");
                        if (!wasConnected)
                        {
                            device.Disconnect();
                        }
                        device = null;
                    }
                }
                catch { }
            }

            return allow;
        }
        
        /// <summary>
        /// Returns true when the device and the bundled firmware count as compatible. The checks
        /// run in order: the AllowIncompatibleFirmware switch, parsable XML, an already connected
        /// cached mainframe, a readable device version, the MX471 downgrade floor, the B-hardware
        /// limit, and then the version comparison. Example: an MX471 with a 'c' extension and
        /// device firmware 4.2.3100110, against a file with version 4.3.x, fails on the minor
        /// number.
        /// </summary>
        public override bool CompatibleVersions(string NameOrAddress)
        {
            bool bResult = true;

            if (AllowIncompatibleFirmware)
                return bResult;

            string sUUID;
            string sAddress;

            if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sAddress, out sUUID))
            {
                return false;
            }

            // A mainframe already connected through this driver is not checked again and counts as
            // compatible.
            if (IsConnected(sUUID))
            {
                return bResult;
            }

            int nMajorInFirmware = 0, nMinorInFirmware = 0, nBuidNumberInFirmware = 0;

            // Get the device's firmware version number

            bool bRetrieved = RequestFirmwareVersionDevice(NameOrAddress, out nMajorInFirmware, out nMinorInFirmware, out nBuidNumberInFirmware);

            if (!bRetrieved)
            {
                // just log an error and report the versions as compatible
                percLib32.PERC_LOG(@"QX Firmware Compatible Version: unable to retrieve QX firmware version, allow compatible is now returning TRUE", percLib32.PercLogCategory.Error);
                return true;
            }

            // The file values start as the device values. GetVersionFromFirmwareFile then
            // overwrites them from the archive's version string. Any failure there (no path, no
            // file, no Images.ini entry, or fewer than four parts) raises the COMException below.
            int nMajorInString = nMajorInFirmware;
            int nMinorInString = nMinorInFirmware;
            int nBuildInString = nBuidNumberInFirmware;

            if (!GetVersionFromFirmwareFile(NameOrAddress, ref nMajorInString, ref nMinorInString, ref nBuildInString))
            {
                // Thrown with an empty message and a fixed HRESULT, so a COM caller sees a failed
                // call rather than a false result.
                throw new System.Runtime.InteropServices.COMException("", unchecked((int)0x81004041));
            }

            if (XMLHelper.GetMainframeTypeFromXML(NameOrAddress).Contains(MODULE_TYPE_MX471))
            {
                // Example: a file version of 4.1.x or 3.9.x is below the 4.2 floor, while 4.2.x
                // and 5.0.x pass. A blocked downgrade is logged and then reported as compatible
                // (true).
                if ((nMajorInString < 4) || ((nMajorInString == 4) && (nMinorInString < 2)))
                {
                    percLib32.PERC_LOG(@"QX Firmware Compatible Version", string.Format("MX471: Downgrade to a version before 4.2.x.x. is forbidden! FW file major version {0}, FW file minor version {1}", nMajorInString, nMinorInString), percLib32.PercLogCategory.Error);
                    return true;
                }
            }

            // On B hardware, a hardware version of 3.03 or higher also ends the check with true.
            // For example, '3.03' parses to 3 and 3 and is blocked, while '3.02' is not.
            if (IsBHardware(NameOrAddress))
            {
                GetHardwareVersionString(NameOrAddress, out int hwMajor, out int hwMinor);
                if(hwMajor > 3 || (hwMajor == 3 && hwMinor >= 3))
                {
                    percLib32.PERC_LOG(@"QX Firmware Compatible Version", string.Format("Upgrading a B system with hardware version 3.03 or higher is forbidden! HW major version {0}, HW minor version {1}", hwMajor, hwMinor), percLib32.PercLogCategory.Error);
                    return true;
                }
            }

            // With the upgrade rule, only a file newer than the device fails, comparing major,
            // then minor, then build; an older file passes. Without the rule, a difference in any
            // one of the three fields fails.
            bool bUpgradeAllowed = AllowHigherFirmware(NameOrAddress);

            if (bUpgradeAllowed)
            {
                if (nMajorInString > nMajorInFirmware)
                {
                    bResult = false;
                    percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC major version {0} doesn't match firmware major version {1}", nMajorInString, nMajorInFirmware), percLib32.PercLogCategory.Error);
                }
                else if (nMajorInString == nMajorInFirmware && nMinorInString > nMinorInFirmware)
                {
                    bResult = false;
                    percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC minor version {0} firmware minor version {1}", nMinorInString, nMinorInFirmware), percLib32.PercLogCategory.Error);
                }
                else if (nMajorInString == nMajorInFirmware && nMinorInString == nMinorInFirmware && nBuildInString > nBuidNumberInFirmware)
                {
                    bResult = false;
                    percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC build number {0} firmware build number {1}", nBuildInString, nBuidNumberInFirmware), percLib32.PercLogCategory.Error);
                }
            }
            else if (nMajorInString != nMajorInFirmware)
            {
                bResult = false;
                percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC major version {0} doesn't match firmware major version {1}", nMajorInString, nMajorInFirmware), percLib32.PercLogCategory.Error);
            }
            else if (nMinorInString != nMinorInFirmware)
            {
                bResult = false;
                percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC minor version {0} firmware minor version {1}", nMinorInString, nMinorInFirmware), percLib32.PercLogCategory.Error);
            }
            else if (nBuildInString != nBuidNumberInFirmware)
            {
                bResult = false;
                percLib32.PERC_LOG(@"QX Firmware Compatible Versions", string.Format("PC build number {0} firmware build number {1}", nBuildInString, nBuidNumberInFirmware), percLib32.PercLogCategory.Error);
            }

            // Versions are traced as major.minor.build, where build already holds
            // build*100000+revision, for example 4.2.3100110.
            if (bResult == false)
            {
                string sInFile = nMajorInString.ToString() + "." + nMinorInString.ToString() + "." + nBuildInString.ToString();
                string sInFirmware = nMajorInFirmware.ToString() + "." + nMinorInFirmware.ToString() + "." + nBuidNumberInFirmware.ToString();
                Trace.TraceInformation(string.Format("Compatible versions: Perception exects {0}, found {1} in QuantumX", sInFile, sInFirmware));
            }

            return bResult;
        }

        /// <summary>
        /// returns if a the  device is a B version
        /// </summary>
        /// <returns></returns>
        private bool IsBHardware(string nameOrAddress)
        {
            bool bResult = false;
            try
            {
                DrvScannedMF mf = GetMainframeFromNameOrIPAddress(nameOrAddress);

                IQXDevice device = mf?.Device as IQXDevice;

                if (device != null)
                {
                    bool wasConnected = device.IsConnected;
                    if (!wasConnected)
                    {
                        device.Connect();
                    }
                    bResult = device.Extension.ToLower().Contains("b");
                    if (!wasConnected)
                    {
                        device.Disconnect();
                    }
                    device = null;
                }
            }
            catch { }

            return bResult;
        }

        /// <summary>
        /// Uses an exact UUID match, unlike the suffix match of GetMainframeFromCacheByUUID; an
        /// unknown UUID counts as not connected.
        /// </summary>
        private bool IsConnected(string uuid)
        {
            bool connected = false;
            lock (m_Lock)
            {
                IEnumerable<DrvScannedMF> mfresult =
                        from item in m_lstScannedMainframesCache
                        where item.UUID == uuid
                        select item;

                DrvScannedMF mf = mfresult.FirstOrDefault<DrvScannedMF>();
                if (mf != null && mf.IsConnected == true)
                {
                    connected = true;
                }
            }

            return connected;
        }

        /// <summary>
        /// True when NumberInString is at least NumberToCheckAgainst and not negative. For example,
        /// (3, 5) gives true, (3, 2) gives false, and -1 against -2 gives false.
        /// </summary>
        private static bool IsAllowedFirmwareNumber(int NumberToCheckAgainst, int NumberInString)
        {
            return (NumberInString >= NumberToCheckAgainst) && (NumberInString >= 0);
        }

        /// <summary>
        /// int.TryParse always writes its out argument and stores 0 when the text is not a number,
        /// so the incoming nValue never survives: '31' gives 31 and 'x' gives 0.
        /// </summary>
        private static int ParsePart(string part, int nValue)
        {
            try
            {
                int.TryParse(part, out nValue);
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                nValue = -1;
            }
            return nValue;
        }

        /// <summary>
        /// Makes every later PollForMainframes call on this instance return without scanning.
        /// </summary>
        public override void EnabledOfflineMode()
        {
            m_bOfflineMode = true;
        }

        /// <summary>
        /// Returns at once, because the scan and the events run on a task. The cache is copied
        /// under m_Lock, the network is scanned without the lock, and the cache is then replaced as
        /// a whole, so mainframes missing from this scan drop out. NewMainframe is fired outside
        /// the lock for every mainframe left after name de-duplication, including ones already
        /// known from earlier polls.
        /// </summary>
        public override void PollForMainframes()
        {
            if (m_bOfflineMode)
            {
                return;
            }

            // execute scan of mainframes on seperate thread
            Task.Factory.StartNew(
                () =>
                {
                    // copy list of known mainframes
                    List<DrvScannedMF> lstOldMainframes = new List<DrvScannedMF>();
                    // The copy keeps the lock short; ScanForMainframes reuses the connected
                    // entries from it.
                    lock (m_Lock)
                    {
                        lstOldMainframes.AddRange(m_lstScannedMainframesCache);
                    }

                    // scan mainframes
                    List<DrvScannedMF> lstNewMainframes = ScanForMainframes(lstOldMainframes);

                    // fire events for new mainframes and update cache
                    List<DrvScannedMF> lstFilteredNewMainframes;
                    lock (m_Lock)
                    {
                        // If the scan threw, ScanForMainframes returns what it had gathered so
                        // far, and that partial list still replaces the cache.
                        m_lstScannedMainframesCache.Clear();
                        m_lstScannedMainframesCache.AddRange(lstNewMainframes);
                        if (m_bLogScannedMainframes)
                        {
                            percLib32.PERC_LOG(string.Format("ScannedMainframesCache Clear"), percLib32.PercLogCategory.StatusUpdates);
                            foreach (DrvScannedMF mfs in lstNewMainframes)
                            {
                                percLib32.PERC_LOG(string.Format("ScannedMainframesCache Adding {0}", mfs.Name), percLib32.PercLogCategory.StatusUpdates);
                            }
                        }

                        // The cache keeps every scanned entry; only the event list is reduced to
                        // the first mainframe of each name.
                        lstFilteredNewMainframes = RemoveDuplicateMainframesWithSameName(lstNewMainframes);
                    }
                    
                    foreach (var item in lstFilteredNewMainframes)
                    {
                        FireNewMainframe(item.GetConnectionXML(DriverID), item.Name);
                    }
                }
            );
        }

        /// <summary>
        /// Keeps the first mainframe of each name in input order, comparing names case-sensitively.
        /// For example, A(uuid1), B, A(uuid2) gives A(uuid1), B.
        /// </summary>
        private static List<DrvScannedMF> RemoveDuplicateMainframesWithSameName(List<DrvScannedMF> lstMainframes)
        {
            List<DrvScannedMF> lstResultList = new List<DrvScannedMF>();

            foreach (var mf in lstMainframes)
            {
                if (lstResultList.Exists(scannedMf => scannedMf.Name == mf.Name) == false)
                {
                    lstResultList.Add(mf);
                }
            }

            return lstResultList;
        }

        /// <summary>
        /// Reboots one cached mainframe and then restarts the background wait for every mainframe
        /// still pending. On success, the mainframe leaves the cache with a MainframeDisconnected
        /// event and its UUID is queued. A failed reboot, or a UUID not in the cache, still
        /// restarts the wait when other UUIDs are pending.
        /// </summary>
        public override void Reboot(string NameOrAddress, string Password)
        {
            string sUUID;
            string sAddress;

            // Unparsable XML returns before the lock, leaving any running wait thread alone.
            if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sAddress, out sUUID))
            {
                return;
            }

            lock (m_WaitForRebootThreadLock)
            {
                if (m_WaitForRebootThread != null)
                {
                    // The running wait is stopped but its pending list is kept, including UUIDs
                    // left after a timeout, so this reboot adds to it.
                    m_WaitForRebootThread.Abort();
                    m_WaitForRebootThread.Join();
                }
                else
                {
                    m_MainframesToReboot = new List<string>();
                }

                bool rebootSuccessfull = false;

                DrvScannedMF mf = GetMainframeFromCacheByUUID(sUUID);
                if (mf != null)
                {
                    rebootSuccessfull = mf.Reboot(true);
                }
                
                if (rebootSuccessfull)
                {
                    RemoveMainframeFromScanResultsAndFireEvents(sUUID);

                    // The Exists check keeps a UUID from being queued twice when the same
                    // mainframe is rebooted again before it comes back.
                    if (m_MainframesToReboot.Exists(muuid => muuid == sUUID) == false)
                    {
                        m_MainframesToReboot.Add(sUUID);
                    }
                }

                if (m_MainframesToReboot.Count > 0)
                {
                    // A new thread is created each time; an aborted one is not reused.
                    m_WaitForRebootThread = new Thread(new ThreadStart(WaitForRebootMainframe));
                    m_WaitForRebootThread.Start();
                }
            }
        }

        /// <summary>
        /// Removes the first cache entry with exactly this UUID. A missing UUID raises a
        /// stop-severity assertion rather than an exception.
        /// </summary>
        internal void RemoveMainframeFromScanResults(string uuid)
        {
            lock (m_Lock)
            {
                bool bFound = false;
                for (int i = 0; i < m_lstScannedMainframesCache.Count; ++i)
                {
                    if (m_lstScannedMainframesCache[i].UUID == uuid)
                    {
                        if (m_bLogScannedMainframes)
                        {
                            percLib32.PERC_LOG(string.Format("ScannedMainframesCache Removed {0}", m_lstScannedMainframesCache[i].Name), percLib32.PercLogCategory.StatusUpdates);
                        }
                        m_lstScannedMainframesCache.Remove(m_lstScannedMainframesCache[i]);
                        bFound = true;
                        break;
                    }
                }
                percLib32.PERC_ASSERT(bFound, string.Format("Mainframe: {0} to remove not found!", uuid), percLib32.PercSeverity.stop);
            }
        }

        /// <summary>
        /// Spacing in ms between the active scans of the reboot waits; it defaults to
        /// INTERVAL_BETWEEN_SCAN_FOR_MAINFRAMES.
        /// </summary>
        internal int IntervalBetweenScanForMainframesInMs
        {
            get { return m_nIntervalBetweenScanForMainframesInMs; }
            set { m_nIntervalBetweenScanForMainframesInMs = value; }
        }

        /// <summary>
        /// Blocks the caller. It first drops the UUID from the cache, asserting that the UUID was
        /// there. It then checks once a second and scans actively each time another interval has
        /// passed, until the device shows up with a valid port or REBOOT_TIMEOUT_IN_MS passes. A
        /// found mainframe is added back to the cache without events, and null means a timeout.
        /// Unlike WaitForRebootMainframe, it does not check IsConnectable or the thread's abort
        /// state.
        /// </summary>
        public DrvQXScannedMF WaitForMainframeToComeOnlineAgain(string uuid)
        {
            RemoveMainframeFromScanResults(uuid);

            DrvQXScannedMF mf = null;
            Int32 cycle = 1;
            Stopwatch timeoutWatch = Stopwatch.StartNew();
            while (mf == null)
            {
                if (timeoutWatch.ElapsedMilliseconds > REBOOT_TIMEOUT_IN_MS)
                {
                    break;
                }

                // Example with a 9000 ms interval: cycle 1 scans once 9000 ms have passed and
                // cycle 2 after 18000 ms; the 1 s sleeps set the granularity.
                if (timeoutWatch.ElapsedMilliseconds >= (IntervalBetweenScanForMainframesInMs * cycle))
                {
                    mf = ActivelyScanForMainframes(uuid);
                    cycle++;
                }

                if (mf == null)
                {
                    Thread.Sleep(1000);
                }
            }

            if(mf != null)
            {
                AddMainframeToScanResults(mf);
            }

            return mf;
        }

        /// <summary>
        /// Shows the WaitForReboot form, owned by the active window, while scanning once per second
        /// for the UUID with the requested DHCP mode, address and mask. It stops after 30 s or when
        /// the thread is aborting. A match replaces the cache entry and raises
        /// NetworkInformationChanged with a fixed sample rate of 100 and time sync on. Errors are
        /// asserted and give null, and the form is closed in every case.
        /// </summary>
        private DrvQXScannedMF WaitForNetworkSettingsChangedMainframe(string uuid, bool bUseDHCP, string ipAddress, string subnetMask)
        {
            DrvQXScannedMF rebootedMainframe = null;
            WaitForReboot waitForRebootForm = new WaitForReboot(true);
            waitForRebootForm.SetMainframeInformation(this, "QuantumX", 60);
            try
            {
                waitForRebootForm.Show(Control.FromHandle(User32.GetActiveWindow()));
                waitForRebootForm.Refresh();

                Stopwatch timeoutWatch = Stopwatch.StartNew();
                while (rebootedMainframe == null)
                {
                    // ThreadAborted lets a calling thread that is being stopped leave the loop
                    // before the timeout.
                    if (timeoutWatch.ElapsedMilliseconds > NETWORKSETTINGSCHANGE_TIMEOUT_IN_MS || ThreadAborted())
                    {
                        break;
                    }

                    rebootedMainframe = ScanForMainframes(uuid, bUseDHCP, ipAddress, subnetMask);

                    if (rebootedMainframe == null)
                    {
                        Thread.Sleep(1000);
                    }
                }

                if (rebootedMainframe != null)
                {
                    // ReplaceMainframeInScanResults asserts if the UUID is no longer cached or if
                    // the old entry is connected.
                    ReplaceMainframeInScanResults(rebootedMainframe);

                    int nSampleRate = 100;
                    bool bTimeSync = true;
                    FireNetworkInformationChanged(rebootedMainframe.Name, rebootedMainframe.GetConnectionXML(DriverID), rebootedMainframe.SubNetMask,
                        rebootedMainframe.MACaddress, nSampleRate, bTimeSync);
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            finally
            {
                if (waitForRebootForm != null)
                {
                    waitForRebootForm.Close();
                }
            }

            return rebootedMainframe;
        }

        /// <summary>
        /// Thread body started by Reboot. Every second it checks the timeout and the abort state.
        /// Each time another interval has passed, it scans for every pending UUID; each device
        /// found connectable is added to the cache, announced with NewMainframe, and dropped from
        /// the pending list. It ends when the list is empty, after REBOOT_TIMEOUT_IN_MS, or when
        /// the thread is being stopped. UUIDs still pending at a timeout stay in
        /// m_MainframesToReboot.
        /// </summary>
        private void WaitForRebootMainframe()
        {
            if (m_MainframesToReboot == null || m_MainframesToReboot.Count == 0)
            {
                return;
            }

            Int32 cycle = 1;
            Stopwatch timeoutWatch = Stopwatch.StartNew();
            while(true)
            {
                if (timeoutWatch.ElapsedMilliseconds > REBOOT_TIMEOUT_IN_MS || ThreadAborted())
                {
                    break;
                }

                // Strictly greater, unlike the >= in WaitForMainframeToComeOnlineAgain; with 9000
                // ms, the first scan happens on the first check after 9 s.
                if (timeoutWatch.ElapsedMilliseconds > (IntervalBetweenScanForMainframesInMs * cycle))
                {
                    // Removals are collected first because the list cannot change while foreach
                    // walks it.
                    List<string> UUIDsToRemove = new List<string>();
                    foreach (string uuid in m_MainframesToReboot)
                    {
                        DrvQXScannedMF mf = ActivelyScanForMainframes(uuid);

                        // IsConnectable must be true, so a device that is found but not yet
                        // connectable is retried in the next cycle.
                        if (mf != null && mf.IsConnectable == true)
                        {
                            AddMainframeToScanResultsAndFireEvents(mf);
                            UUIDsToRemove.Add(uuid);
                        }
                    }
                    
                    foreach(string uuid in UUIDsToRemove)
                    {
                        m_MainframesToReboot.Remove(uuid);
                    }

                    if (m_MainframesToReboot.Count == 0)
                    {
                        break;
                    }

                    cycle++;
                }

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Compares the current thread's state for equality, so it is true only when the state is
        /// exactly one of these four values, not a combination with other flags such as
        /// WaitSleepJoin.
        /// </summary>
        private static bool ThreadAborted()
        {
            return Thread.CurrentThread.ThreadState == System.Threading.ThreadState.StopRequested ||
                Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Stopped ||
                Thread.CurrentThread.ThreadState == System.Threading.ThreadState.AbortRequested ||
                Thread.CurrentThread.ThreadState == System.Threading.ThreadState.Aborted;
        }

        /// <summary>
        /// Only a mainframe the base class reports as connected gives data. The user and
        /// workstation come from that mainframe's connection info, while the protocol and path are
        /// read and dropped. Unparsable XML, or no connected mainframe, leaves the empty defaults.
        /// </summary>
        public override void RequestConnectionStatus(string NameOrAddress, out string UserName, out string WorkstationName, out bool IsConnected)
        {
            UserName = string.Empty;
            WorkstationName = string.Empty;
            IsConnected = false;

            string sUUID;
            string sAddress;

            if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sAddress, out sUUID))
            {
                return;
            }

            DrvQXMainframe mainframe = GetConnectedMainframe(sUUID) as DrvQXMainframe;
            if (mainframe == null)
            {
                return;
            }

            PerceptionDriver.PlazaConnectionType eProtocol;
            string CommPath;
            mainframe.GetConnectionInfo(out eProtocol, out CommPath, out UserName, out WorkstationName);
        }

        /// <summary>
        /// The driver version is fixed at 4.12, with the build encoded as build*100000+revision:
        /// 32*100000+0 = 3200000. GetFirmwareVersionInfoFromString uses the same encoding.
        /// </summary>
        public override void RequestCurrentVersion(out int nMajorVersion, out int nMinorVersion, out int nBuidNumber)
        {
            nMajorVersion = 4;
            nMinorVersion = 12;
            nBuidNumber = 32;

            nBuidNumber = nBuidNumber * 100000;

            nBuidNumber = nBuidNumber + 0;
        }

        /// <summary>
        /// The success flag is dropped. Early failures leave all three outputs at 0, while a
        /// version string with fewer than four parts can leave major and minor set.
        /// </summary>
        public override void RequestFirmwareVersion(string NameOrAddress, out int nMajorVersion, out int nMinorVersion, out int nBuidNumber)
        {
            RequestFirmwareVersionDevice(NameOrAddress, out nMajorVersion, out nMinorVersion, out nBuidNumber);
        }

        /// <summary>
        /// Reads the version string cached with the scanned mainframe rather than asking the
        /// device, and looks it up by UUID suffix. Unparsable XML asserts and returns false. A
        /// mainframe that is not cached asserts as an error and, like an empty version string, is
        /// logged and returns false.
        /// </summary>
        internal bool RequestFirmwareVersionDevice(string NameOrAddress, out int nMajorVersion,
            out int nMinorVersion, out int nBuidNumber)
        {
            nMajorVersion = 0;
            nMinorVersion = 0;
            nBuidNumber = 0;

            string sAddress;
            string sUUID;

            if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sAddress, out sUUID))
            {
                percLib32.PERC_ASSERT_FAILURE_MSG("RequestFirmwareVersionDevice: unable to parse incoming NameOrAddress: " + NameOrAddress);
                return false;
            }

            string sFirmware = string.Empty;

            DrvScannedMF mf = GetMainframeFromCacheByUUID(sUUID);
            percLib32.PERC_ASSERT_ERROR(mf != null, "RequestFirmwareVersionDevice: unable to find scanned mainframe with uuid: " + sUUID);            
            if (mf != null)
            {
                sFirmware = mf.FirmwareVersion;
            }

            if (string.IsNullOrEmpty(sFirmware))
            {
                percLib32.PERC_LOG(string.Format(@"RequestFirmwareVersionDevice: Device {0} failed", NameOrAddress), percLib32.PercLogCategory.Error);
                return false;
            }

            return GetFirmwareVersionInfoFromString(ref nMajorVersion, ref nMinorVersion, ref nBuidNumber, sFirmware);
        }

        private static bool GetFirmwareVersionInfoFromString(ref int nMajorVersion, ref int nMinorVersion, ref int nBuidNumber, string strFirmware)
        {
            // something like 4.2.31.110
            string[] Parts = strFirmware.Split(new Char[] { '.' });
            if (Parts.Length >= 1)
            {
                nMajorVersion = ParsePart(Parts[0], nMajorVersion);
            }
            if (Parts.Length >= 2)
            {
                nMinorVersion = ParsePart(Parts[1], nMinorVersion);
            }
            if (Parts.Length >= 4)
            {
                nBuidNumber = ParsePart(Parts[2], nBuidNumber);

                // Build parts up to 21474 fit, since 21475*100000 exceeds Int32.MaxValue.
                nBuidNumber = nBuidNumber * 100000;

                nBuidNumber = nBuidNumber + ParsePart(Parts[3], 0);
            }
            return Parts.Length >= 4;
        }

        /// <summary>
        /// Asserts on empty input. It then returns the XML of the cached mainframe found by UUID
        /// suffix, or an empty string when the XML cannot be parsed or nothing is cached.
        /// </summary>
        public override string RequestMainFrameInfo(string NameOrAddress, int NestingDepth)
        {
            percLib32.PERC_ASSERT(!String.IsNullOrEmpty(NameOrAddress), "CreateMainframeInfo. NameOrAddress is NULL or empty", percLib32.PercSeverity.stop);

            string sAddress;
            string sUUID;
            if (!XMLHelper.GetAddressFromXML(NameOrAddress, out sAddress, out sUUID))
            {
                return string.Empty;
            }

            DrvScannedMF mf = GetMainframeFromCacheByUUID(sUUID);
            if (mf != null)
            {
                return mf.GetMainframeXML();
            }

            return string.Empty;
        }

        /// <summary>
        /// Accepts either a plain IP address or connection XML, as resolved by
        /// GetMainframeFromNameOrIPAddress; Type stays empty when nothing is found.
        /// </summary>
        public override void RequestMainframeType(string NameOrAddress, out string Type)
        {
            Type = string.Empty;

            DrvScannedMF mf = GetMainframeFromNameOrIPAddress(NameOrAddress);
            if (mf == null)
            {
                return;
            }
            
            Type = mf.ModuleType;
        }

        /// <summary>
        /// Port stays -1 when no mainframe is found.
        /// </summary>
        public override void GetCommunicationPort(string Name, out int Port)
        {
            Port = -1;

            DrvScannedMF mf = GetMainframeFromNameOrIPAddress(Name);
            if (mf != null)
            {
                Port = mf.IPPort;
            }
        }

        /// <summary>
        /// Builds the control object with CreateMainframe, passing the original XML, this monitor
        /// and the scanned mainframe. When the lookup fails, an error assertion fires and mainframe
        /// stays null.
        /// </summary>
        public override void GetMainframe(string argumentsXML, out PerceptionDriver.IDrvCtrlMainFrame mainframe)
        {
            mainframe = null;
            DrvScannedMF mf = GetMainframeFromNameOrIPAddress(argumentsXML);

            percLib32.PERC_ASSERT_ERROR((mf != null), string.Format("GetMainframe::Unable to find mainframe with arguments {0}", argumentsXML));

            if (mf != null)
            {
                mainframe = DrvCommonMFFactory.CreateMainframe(argumentsXML, this, mf);
            }
        }

        /// <summary>
        /// Always reports UDP, and assignments are ignored.
        /// </summary>
        public override PerceptionDriver.ConnectionProtocolType ConnectionProtocol
        {
            get { return PerceptionDriver.ConnectionProtocolType.ePROTOCOL_UDP; }
            set { }
        }

        /// <summary>
        /// Returns the first cached mainframe whose UUID ends with the given text, so a shorter
        /// identifier matches as a suffix. The search runs on a copy of the cache.
        /// </summary>
        internal DrvScannedMF GetMainframeFromCacheByUUID(string uuid)
        {
            List<DrvScannedMF> lstCurrentCache = GetCopyOfListOfScannedMainframes();
            var results = from item in lstCurrentCache
                          where item.UUID.EndsWith(uuid)
                          select item;

            return results.FirstOrDefault<DrvScannedMF>();
        }

        /// <summary>
        /// Exact string match on the cached IP address text; the first match wins.
        /// </summary>
        private DrvScannedMF GetMainframeFromCacheByIPAddress(string IPAddress)
        {
            List<DrvScannedMF> lstCurrentCache = GetCopyOfListOfScannedMainframes();
            var results = from item in lstCurrentCache
                          where item.IPAddress == IPAddress
                          select item;

            return results.FirstOrDefault<DrvScannedMF>();
        }

        /// <summary>
        /// Shallow copy taken under m_Lock, so the mainframe objects are shared with the cache.
        /// </summary>
        private List<DrvScannedMF> GetCopyOfListOfScannedMainframes()
        {
            List<DrvScannedMF> lstCurrentCache = new List<DrvScannedMF>();
            lock (m_Lock)
            {
                lstCurrentCache.AddRange(m_lstScannedMainframesCache);
            }
            return lstCurrentCache;
        }

        /// <summary>
        /// Text that parses as an IP address is looked up only in the cache. Any other text is read
        /// as connection XML and looked up by UUID; when it is not cached, a blocking network scan
        /// searches for it. A result from that scan is not added to the cache, and any exception
        /// gives null.
        /// </summary>
        private DrvScannedMF GetMainframeFromNameOrIPAddress(string NameOrIPAddress)
        {
            DrvScannedMF mf = null;

            try
            {
                IPAddress ipTest = null;
                if (IPAddress.TryParse(NameOrIPAddress, out ipTest))
                {
                    mf = GetMainframeFromCacheByIPAddress(NameOrIPAddress);
                }
                else
                {
                    string sAddress;
                    string sUUID;
                    if (XMLHelper.GetAddressFromXML(NameOrIPAddress, out sAddress, out sUUID))
                    {
                        mf = GetMainframeFromCacheByUUID(sUUID);
                        if (mf == null)
                        {
                            mf = ActivelyScanForMainframes(sUUID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return mf;
        }

        /// <summary>
        /// Keeps the existing object for each device that was cached and connected, so open
        /// connections survive a rescan. Every other supported device gets a new wrapper from
        /// WCommonApiFactory.Create, and unsupported module types are dropped. A null device list
        /// yields an empty list, and an exception asserts and returns the entries gathered before
        /// it.
        /// </summary>
        private List<DrvScannedMF> ScanForMainframes(List<DrvScannedMF> oldLstMainframes)
        {
            List<DrvScannedMF> lstMainframes = new List<DrvScannedMF>();

            try
            {
                List<IDevice> lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();

                if (lstDevices != null)
                {
                    foreach (IDevice dev in lstDevices)
                    {
                        if (WCommonApiFactory.IsSupportedType(dev.ModuleType))
                        {
                            IEnumerable<DrvScannedMF> found =
                                from item in oldLstMainframes
                                where item.UUID == dev.UUID
                                select item;

                            DrvScannedMF mf = found.FirstOrDefault<DrvScannedMF>();
                            // A cached entry that is not connected is replaced by a new wrapper
                            // built from the current scan.
                            if (mf != null && mf.IsConnected)
                            {
                                lstMainframes.Add(mf);
                            }
                            else
                            {
                                lstMainframes.Add(WCommonApiFactory.Create(dev));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return lstMainframes;
        }

        /// <summary>
        /// Returns a new wrapper from CommonMFFactory for the first scanned device with this exact
        /// UUID and a port other than -1, asserting that the UUID is not connected. The foreach
        /// casts every device to IQXDevice, so a device of another type, or a null list, ends in
        /// the catch with an assertion and a null result.
        /// </summary>
        private DrvQXScannedMF ActivelyScanForMainframes(string UUID)
        {
            DrvQXScannedMF foundMainframe = null;

            try
            {
                List<IDevice> lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();

                foreach (IQXDevice mf in lstDevices)
                {
                    // A device reporting port -1 is skipped even when its UUID matches.
                    if (mf.UUID == UUID && mf.Port != -1)
                    {
                        percLib32.PERC_ASSERT(!IsConnected(UUID), string.Format("QX mainframe with UUID: {0} is not expected to be connected!", UUID), percLib32.PercSeverity.stop);

                        foundMainframe = CommonMFFactory.Create(mf);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return foundMainframe;
        }

        /// <summary>
        /// Unlike ActivelyScanForMainframes, devices that are not IQXDevice are skipped. The first
        /// device with the UUID and a valid port decides the result: a DHCP mode other than the
        /// requested one gives null, a DHCP device is accepted as is, and a static device only when
        /// both its address and mask equal the requested values. Later devices with the same UUID
        /// are not examined.
        /// </summary>
        private DrvQXScannedMF ScanForMainframes(string uuid, bool bUseDHCP, string ipAddress, string subnetMask)
        {
            DrvQXScannedMF foundMainframe = null;

            try
            {
                List<IDevice> lstDevices = WCommonApiFactory.Instance.CommonApiEnvironment.Scan();

                foreach (IDevice dev in lstDevices)
                {
                    IQXDevice mf = dev as IQXDevice;
                    if (mf != null)
                    {
                        if (mf.UUID == uuid && mf.Port != -1)
                        {
                            percLib32.PERC_ASSERT(!IsConnected(uuid), string.Format("QX mainframe with UUID: {0} is not expected to be connected!", uuid), percLib32.PercSeverity.stop);

                            // Returning null here keeps WaitForNetworkSettingsChangedMainframe
                            // polling.
                            if (mf.UsesDHCP != bUseDHCP)
                            {
                                break;
                            }

                            if (mf.UsesDHCP)
                            {
                                foundMainframe = CommonMFFactory.Create(mf);
                                break;
                            }
                            else
                            {
                                if ((dev.IpAddress == ipAddress) && (dev.SubNetMask == subnetMask))
                                {
                                    foundMainframe = CommonMFFactory.Create(mf);
                                    break;
                                }
                            }

                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return foundMainframe;
        }

        /// <summary>
        /// False for the first 12000 ms after construction; being virtual, a derived class can
        /// change the gate.
        /// </summary>
        protected virtual bool ReadyForFirstScanForQXDevices
        {
            get 
            {
                return m_PollAfterConstructWatch.ElapsedMilliseconds > QX_WAIT_TIME_BEFORE_FIRST_SCAN_IN_MS;
            }
        }

        /// <summary>
        /// Needs the UUID in the cache (suffix match) and otherwise returns ePNC_Error. Manual and
        /// unknown methods mean a static address, while ByUUID, BySerialNumber and AutoIP all mean
        /// DHCP. The result is ePNC_NoError only when the environment accepts the change and the
        /// device is seen again with the new settings within 30 s. Exceptions are asserted and give
        /// ePNC_Error.
        /// </summary>
        protected override PerceptionDriver.PlazaNetworkConfigResult ConfigureNetworkInternal(string UniqueIdentifier, PerceptionDriver.PlazaNetworkIDMethod AddressingMethode, string Address, string SubnetMask)
        {
            PerceptionDriver.PlazaNetworkConfigResult result = PerceptionDriver.PlazaNetworkConfigResult.ePNC_Error;

            DrvScannedMF mf = GetMainframeFromCacheByUUID(UniqueIdentifier);
            if (mf == null)
            {
                return result;
            }

            try
            {
                bool bUseDHCP = false;
                switch (AddressingMethode)
                {
                        case PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_Manual:
                        bUseDHCP = false;
                        break;
                    case PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_ByUUID:
                    case PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_BySerialNumber:
                    case PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_AutoIP:
                        bUseDHCP = true;
                        break;
                    default:
                        bUseDHCP = false;
                        break;
                }

                bool configured = WCommonApiFactory.Instance.CommonApiEnvironment.changeIpAdress(mf.Device, bUseDHCP, Address, SubnetMask);
                
                if (configured)
                {
                    // Blocks for up to 30 s while the wait form is shown.
                    DrvQXScannedMF rebootedMainframe = WaitForNetworkSettingsChangedMainframe(UniqueIdentifier, bUseDHCP, Address, SubnetMask);
                    if (rebootedMainframe != null)
                    {
                        result = PerceptionDriver.PlazaNetworkConfigResult.ePNC_NoError;
                    }

                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return result;
        }

        /// <summary>
        /// Returns the name of the removed mainframe, or an empty string when the UUID is not
        /// cached. The entry is removed before MainframeDisconnected is fired with its connection
        /// XML.
        /// </summary>
        internal string RemoveMainframeFromScanResultsAndFireEvents(string uuid)
        {
            string mfName;

            DrvScannedMF mf = GetMainframeFromCacheByUUID(uuid);
            if (mf == null)
            {
                return string.Empty;
            }
            else
            {
                RemoveMainframeFromScanResults(uuid);
                mfName = mf.Name;
                FireMainframeDisconnected(mf.GetConnectionXML(DriverID), mf.Name);
            }
            

            return mfName;
        }

        /// <summary>
        /// Null is ignored. The cache is updated before NewMainframe fires, so a lookup made while
        /// handling the event finds the mainframe.
        /// </summary>
        internal void AddMainframeToScanResultsAndFireEvents(DrvQXScannedMF mainframe)
        {
            if (mainframe != null)
            {
                AddMainframeToScanResults(mainframe);

                FireNewMainframe(mainframe.GetConnectionXML(DriverID), mainframe.Name);
            }
        }

        /// <summary>
        /// Adds the mainframe only when no entry has the same UUID. bFound is true when the add
        /// happened, so the second assertion fires for a duplicate. Adding a mainframe that is
        /// already connected also asserts.
        /// </summary>
        internal void AddMainframeToScanResults(DrvQXScannedMF mainframe)
        {
            if (mainframe != null)
            {
                lock (m_Lock)
                {
                    percLib32.PERC_ASSERT(!mainframe.IsConnected, string.Format("Unexpected add of already connected MF: {0}!", mainframe.UUID), percLib32.PercSeverity.stop);

                    bool bFound = false;
                    if (!m_lstScannedMainframesCache.Exists(mf => mf.UUID == mainframe.UUID))
                    {
                        if (m_bLogScannedMainframes)
                        {
                            percLib32.PERC_LOG(string.Format("ScannedMainframesCache Add {0}", mainframe.Name), percLib32.PercLogCategory.StatusUpdates);
                        }
                        m_lstScannedMainframesCache.Add(mainframe);
                        bFound = true;
                    }
                    percLib32.PERC_ASSERT(bFound, string.Format("Mainframe: {0} to add already found!", mainframe.UUID), percLib32.PercSeverity.stop);
                }
            }
        }

        /// <summary>
        /// Swaps the first entry with the same UUID for the new object. It asserts if that old
        /// entry is connected or if no entry matches.
        /// </summary>
        internal void ReplaceMainframeInScanResults(DrvQXScannedMF mainframe)
        {
            lock (m_Lock)
            {
                bool bFound = false;
                for (int i = 0; i < m_lstScannedMainframesCache.Count; ++i)
                {
                    if (m_lstScannedMainframesCache[i].UUID == mainframe.UUID)
                    {
                        percLib32.PERC_ASSERT(!m_lstScannedMainframesCache[i].IsConnected, string.Format("Unexpected replace of connected MF: {0}!", mainframe.UUID), percLib32.PercSeverity.stop);

                        if (m_bLogScannedMainframes)
                        {
                            percLib32.PERC_LOG(string.Format("ScannedMainframesCache Replace {0}", mainframe.Name), percLib32.PercLogCategory.StatusUpdates);
                        }
                        m_lstScannedMainframesCache[i] = mainframe;
                        bFound = true;
                        break;
                    }
                }
                percLib32.PERC_ASSERT(bFound, string.Format("Mainframe: {0} to replace not found!", mainframe.UUID), percLib32.PercSeverity.stop);
            }
        }

        public override bool ConnectionInfoSupported
        {
            get { return true; }
        }

        public override void GetConnectionInfo(IWin32Window Parent, ref string ArgumentsXML, out bool Canceled)
        {
            Canceled = false;
        }

        /// <summary>
        /// Only manual and AutoIP addressing are offered, although ConfigureNetworkInternal also
        /// maps ByUUID and BySerialNumber to DHCP.
        /// </summary>
        protected override PerceptionDriver.PlazaNetworkIDMethod[] GetSupportedNetworkAddressResolveMethods(string UniqueIdentifier)
        {
            PerceptionDriver.PlazaNetworkIDMethod[] sms = { PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_Manual, PerceptionDriver.PlazaNetworkIDMethod.ePNIDM_AutoIP };
            return sms;
        }

        /// <summary>
        /// Only ePTC_SimulatorMode takes effect, and only when Arg1 is a boxed bool; every command
        /// returns null.
        /// </summary>
        public object DoTestCommand(PerceptionDriver.PlazaTestCommand eCommand, object Arg1, object Arg2)
        {
            switch (eCommand)
            {
                case PerceptionDriver.PlazaTestCommand.ePTC_SimulatorMode:
                    if (Arg1 is bool)
                    {
                        SetSimulatorMode((bool) Arg1);
                    }
                    break;

                case PerceptionDriver.PlazaTestCommand.ePTC_ConnectTrace:
                    break;

                case PerceptionDriver.PlazaTestCommand.ePTC_ConnectTraceUserGuid:
                    break;

                case PerceptionDriver.PlazaTestCommand.ePTC_ConnectTraceIPAddress:
                    break;
            }

            return null;
        }

        public object DoTestCommandEx(PerceptionDriver.PlazaTestCommand eCommand, object Arg1, object Arg2, object Arg3)
        {
            return null;
        }

        /// <summary>
        /// Stores the flag on the factory held in CommonMFFactory.
        /// </summary>
        private void SetSimulatorMode(bool simulatorMode)
        {
          CommonMFFactory.SimulatorMode = simulatorMode;
        }

        /// <summary>
        /// Pulls measurement values from the shared environment unless m_DAQProblemReported is set.
        /// </summary>
        public override void PrepareData()
        {
            if (!m_DAQProblemReported)
            {
                WCommonApiFactory.Instance.CommonApiEnvironment.FillMeasurementValues();
            }
        }

        /// <summary>
        /// Runs before the mainframes see the new state. eMeasureInvalid stops acquisition. Arming
        /// or running from eMeasureInvalid clears the problem flag, logs the sync state, prepares
        /// and starts acquisition, and stamps the mainframes with the environment's start time.
        /// Arming or running from any other state, and pausing, change nothing here. Exceptions
        /// outside the inner catch are asserted and make the method return false.
        /// </summary>
        protected override bool UpdateRecordingStateInternalPreMainframes(Recording_State newState)
        {
            try
            {
                switch (newState)
                {
                    case Recording_State.eMeasureInvalid:
                        WCommonApiFactory.Instance.CommonApiEnvironment.StopDaq();
                        break;

                    case Recording_State.eMeasureArmed:
                    case Recording_State.eMeasureRunning:
                        if (CurrentRecordingState == Recording_State.eMeasureInvalid)
                        {
                            // Reset before starting, so PrepareData fills values for the new run.
                            m_DAQProblemReported = false;
                            LogIfSyncStateNotSynchronized();

                            try
                            {
                                WCommonApiFactory.Instance.CommonApiEnvironment.PrepareDaq();

                                WCommonApiFactory.Instance.CommonApiEnvironment.StartDaq();

                                // The environment gives the start as seconds since 2000, which
                                // CommonHelper converts to a DateTime.
                                DateTime recStartTime = CommonHelper.ConvertTimeInSecondsSince2000ToDateTime(WCommonApiFactory.Instance.CommonApiEnvironment.MeasurementStartUTCTime());
                                SetMainframesRecordingTime(recStartTime);
                            }
                            catch
                            {
                                // A failed start still gives the mainframes a recording time,
                                // taken from the local clock, and shows the user a suppressable
                                // warning. The method then still returns true.
                                SetMainframesRecordingTime(DateTime.Now);

                                NotificationManager.NotifyUser(
                                    NotificationType.eSuppressable
                                    , NotifyType.eWarning
                                    , Resource.IDS_START_ACQUISITION_ERROR_CAPTION
                                    , Resource.IDS_START_ACQUISITION_ERROR_MSG
                                    , Resource.IDS_START_ACQUISITION_ERROR_MSG);

                                percLib32.PERC_ASSERT_FAILURE_MSG(@"Number of signals subscribed is: " + s_nSignalsAddedToMeasurement.ToString());
                            }
                        }
                        break;

                    case Recording_State.eMeasurePaused:
                        if (CurrentRecordingState == Recording_State.eMeasureRunning)
                        {
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
                percLib32.PERC_ASSERT_FAILURE_MSG(e.Message);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for every state unless an exception is asserted.
        /// </summary>
        protected override bool UpdateRecordingStateInternalPostMainframes(Recording_State newState)
        {
            try
            {
                switch (newState)
                {
                    case Recording_State.eMeasureArmed:
                    case Recording_State.eMeasureRunning:
                        if (CurrentRecordingState == Recording_State.eMeasureInvalid)
                        {
                        }
                        else
                        {
                        }
                        break;

                    case Recording_State.eMeasurePaused:
                        if (CurrentRecordingState == Recording_State.eMeasureRunning)
                        {
                        }
                        else
                        {
                        }
                        break;

                    case Recording_State.eMeasureInvalid:
                        break;
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);

                return false;
            }

            return true;
        }

        protected override void EndMainframeIndentificationInternal(string UniqueIdentifier)
        {
            EndIdentification(UniqueIdentifier);
        }

        /// <summary>
        /// Ends identification on the cached mainframe found by UUID suffix; an unknown UUID is
        /// ignored.
        /// </summary>
        private void EndIdentification(string uuid)
        {
            DrvScannedMF mf = GetMainframeFromCacheByUUID(uuid);
            if (mf != null)
            {
                mf.EndIdentification();
            }
        }

        /// <summary>
        /// Starts identification on the cached mainframe found by UUID suffix; an unknown UUID is
        /// ignored.
        /// </summary>
        protected override void StartMainframeIndentificationInternal(string UniqueIdentifier)
        {
            DrvScannedMF mf = GetMainframeFromCacheByUUID(UniqueIdentifier);
            if (mf != null)
            {
                mf.StartIdentification();
            }
        }

        protected override PerceptionDriver.PlazaIdentificationMethod CanIdentifyHardwareInternal()
        {
            return PerceptionDriver.PlazaIdentificationMethod.ePIM_Flash;
        }

        /// <summary>
        /// Identifier may be connection XML, or a MAC address that XMLHelper converts to a UUID.
        /// Status starts at ePCS_NexusNotInit, which is also the result when neither parse works or
        /// the UUID is not cached. Problem flags are then OR-ed in, and an address outside a valid
        /// range for its mask returns before the supported check.
        /// </summary>
        protected override void GetConnectionStatusInternal(string Identifier, out PerceptionDriver.PlazaCommunicationStatus Status)
        {
            Status = PerceptionDriver.PlazaCommunicationStatus.ePCS_NexusNotInit;

            string sAddress;
            string sUUID;

            if (!XMLHelper.GetAddressFromXML(Identifier, out sAddress, out sUUID) &&
                !XMLHelper.ConvertMACtoUUID(Identifier, out sUUID))
            {
                return;
            }

            DrvScannedMF mf = GetMainframeFromCacheByUUID(sUUID);
            if (mf == null)
            {
                return;
            }

            try
            {
                if (DifferentMainframeWithSameNameExists(mf) == true)
                {
                    Status |= PerceptionDriver.PlazaCommunicationStatus.ePCS_DevicesMultipleMainframesWithName;
                }

                if (!Perception.Common.IPAddressHelper.CheckValidIPRange(mf.IPAddress, mf.SubNetMask))
                {
                    Status |= PerceptionDriver.PlazaCommunicationStatus.ePCS_DevicesWrongIpAddressConfig;
                    return;
                }

                bool bSupported = mf.Supported;
                if (!bSupported)
                {
                    Status |= PerceptionDriver.PlazaCommunicationStatus.ePCS_DevicesCommunicationUnsupported;
                }

            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);

                // An exception adds ePCS_CommonErrors to whatever flags were already set.
                Status |= PerceptionDriver.PlazaCommunicationStatus.ePCS_CommonErrors;
            }
        }

        /// <summary>
        /// The count includes mf itself when it is cached, so more than one entry with the name
        /// means another mainframe shares it. Names are compared case-sensitively.
        /// </summary>
        private bool DifferentMainframeWithSameNameExists(DrvScannedMF mf)
        {
            List<DrvScannedMF> lstCurrentCache = GetCopyOfListOfScannedMainframes();

            var results = from item in lstCurrentCache
                          where item.Name == mf.Name
                          select item;

            return results.Count<DrvScannedMF>() > 1;
        }

        #region Unused Interface implementation
        public object DoTestDataCommand(PerceptionDriver.PlazaTestDataCommand eCommand, object Arg1)
        {
            throw new NotSupportedException();
        }
        #endregion
        #endregion
        #region IDrvTestCommand
        public object DoDriverTestCommand(PerceptionDriver.PlazaDriverTestCommand eCommand, object Arg1)
        {
            throw new NotSupportedException();
        }
        #endregion
        #region IDrvFirmwareHelper member
        /// <summary>
        /// All four firmware-file queries return the same bundled archive path, whatever version is
        /// asked for.
        /// </summary>
        public string GetCurrentFirmwareFile(string NameOrAddress)
        {
            return GetFirmwarePath(NameOrAddress);
        }

        public string GetFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, int nBuidNumber)
        {
            return GetFirmwarePath(NameOrAddress);
        }

        public string GetLatestCurrentFirmwareFile(string NameOrAddress)
        {
            return GetFirmwarePath(NameOrAddress);
        }

        public string GetLatestFirmwareFile(string NameOrAddress, int nMajorVersion, int nMinorVersion, ref int nBuidNumber)
        {
            return GetFirmwarePath(NameOrAddress);
        }

        /// <summary>
        /// Tells callers that no reboot is needed after a firmware update.
        /// </summary>
        public bool RebootAfterFirmwareUpdateRequired
        {
            get
            {
				return false;
            }
        }

        /// <summary>
        /// Points to a Firmware folder beside the folder of the executing assembly. NameOrAddress
        /// does not change the result here, but overrides receive it. Path.Combine does not
        /// normalize, so the path keeps its '..' segment.
        /// </summary>
        protected virtual string GetFirmwarePath(string NameOrAddress)
        {
            string sModulePath = Assembly.GetExecutingAssembly().Location;
            sModulePath = Path.GetDirectoryName(sModulePath);
            return Path.Combine(sModulePath, @"..\Firmware\QuantumX.pEsw");
        }

        /// <summary>
        /// Connects temporarily when needed to read HardwareVersion and restores the earlier
        /// connection state. It then splits the text on dots: '3.03' gives major 3 and minor 3,
        /// because '03' parses as 3, and a non-numeric part gives 0. On any exception, the versions
        /// keep whatever was set so far, starting from 0.
        /// </summary>
        protected virtual string GetHardwareVersionString(string nameOrAddress, out int majorVersion, out int minorVersion)
        {
            string hardwareVersion = string.Empty;

            majorVersion = 0;
            minorVersion = 0;

            try
            {
                DrvScannedMF mf = GetMainframeFromNameOrIPAddress(nameOrAddress);

                IQXDevice device = mf?.Device as IQXDevice;

                if (device != null)
                {
                    bool wasConnected = device.IsConnected;
                    if (!wasConnected)
                    {
                        device.Connect();
                    }
                    hardwareVersion = device.HardwareVersion;
                    if (!wasConnected)
                    {
                        device.Disconnect();
                    }
                    device = null;
                }

                string[] hwCompatibleParts = hardwareVersion.Split(new char[] { '.' });
                if (hwCompatibleParts.Length >= 1)
                {
                    majorVersion = ParsePart(hwCompatibleParts[0], majorVersion);
                }
                if (hwCompatibleParts.Length >= 2)
                {
                    minorVersion = ParsePart(hwCompatibleParts[1], minorVersion);
                }
            }
            catch { }

            return hardwareVersion;
        }

        /// <summary>
        /// Opens the bundled archive, extracts Images.ini to a new temp file, and reads the Version
        /// value of section QuantumX.CPU, parsed the same way as the device version. The temp file
        /// is deleted after parsing. Returns false when the path is empty, the file is missing,
        /// extraction fails, or the version has fewer than four parts.
        /// </summary>
        private bool GetVersionFromFirmwareFile(string NameOrAddress, ref int nMajorVersion, ref int nMinorVersion, ref int nBuildNumber)
        {
            string sFirmwarePath = GetFirmwarePath(NameOrAddress);
            if (string.IsNullOrEmpty(sFirmwarePath))
            {
                percLib32.PERC_LOG(@"QX Firmware upgrade", @"Can't find firmware path", percLib32.PercLogCategory.Error);
                return false;
            }

            if (File.Exists(sFirmwarePath) == false)
            {
                return false;
            }

            pEswFile pEswArchive = new pEswFile(sFirmwarePath);
            // GetTempFileName creates an empty file with a unique name to receive the extracted
            // entry.
            string imageFilePath = Path.GetTempFileName();
            if (!pEswArchive.ExtractToFile(@"Images.ini", imageFilePath))
            {
                return false;
            }
            IniFile imageIni = new IniFile(imageFilePath);
            string sFirmware = string.Empty;
            imageIni.GetStringValue(@"QuantumX.CPU", @"Version", ref sFirmware);

            bool bResult = GetFirmwareVersionInfoFromString(ref nMajorVersion, ref nMinorVersion, ref nBuildNumber, sFirmware);

            File.Delete(imageFilePath);

            return bResult;
        }

        #endregion
    }
}
