// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the acquisition
// system, its configuration and mainframes. No hardware is reached; the system holds the mainframes
// that its start setting or a test asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Perception.ILO.Engine.Interfaces;
using Perception.Interfaces;

namespace Perception.ILO.Engine
{
    public enum CtrlIntegratedSystemType
    {
        None = 0,
        ctrlIntegratedSystemTypeNone = 0,
        Gen3i = 1,
        ctrlIntegratedSystemTypeGEN3i = 1,
        Gen7i = 2,
        ctrlIntegratedSystemTypeGEN7i = 2,
        Emb500 = 3,
        CtrlIntegratedSystemNode = 4,
    }

    /// <summary>
    /// The acquisition system; it heads the engine's problem tree, where program parts add their own
    /// problem providers.
    /// </summary>
    public interface CtrlAcquisitionSystem : IDisposable, IProblemProvider, IProblemProviderOwner
    {
        CtrlIntegratedSystemType IntegratedSystemType { get; }
        CfgConfiguration Configuration { get; }
        IAcquisitionSystem AcquisitionSystem { get; }
        IAcquisitionSetup AcquisitionSetup { get; }
        CtrlGroups Groups { get; }
        CtrlMainFrames MainFrames { get; }
        CtrlAcquisitionSystemUserMode UserMode { get; set; }
        double PCDiskSpeed { get; set; }
        void ManualTriggerArm();
    }

    public interface CtrlMainFrame
    {
        string Name { get; }
        string PhysicalName { get; }
        CtrlRecorders Recorders { get; }
        void Disconnect();

        /// <summary>Restarts the mainframe through its driver.</summary>
        void Reboot();

        /// <summary>The mainframe's real-time formula database.</summary>
        IRTFormulaDBWrapper RTFormulaDB { get; }
        RTFSources RTFSources { get; }
        /// <summary>Name of the recorder under which the formula results are published.</summary>
        string FormulaRecorderName { get; }
        CtrlNonAcqModule EtherCATCard { get; }
        CtrlNonAcqModule CANOutAdapter { get; }
        CtrlFieldBusConfigurationMode FieldBusConfigurationMode { get; }
        event CtrlFieldBusSettingsChangedEventHandler FieldBusSettingsChanged;
        void GetFieldBusSettings(CtrlFieldBusSettingItem item, out CtrlFieldBusConfigurationMode configMode, out double minimumLatency, out bool overrideLatency, out double userDefinedLatency, out bool overrideNaN, out double userDefinedNaN);
        void SetFieldBusSettings(CtrlFieldBusSettingItem item, CtrlFieldBusConfigurationMode configMode, double minimumLatency, bool overrideLatency, double userDefinedLatency, bool overrideNaN, double userDefinedNaN);
        bool GetFeatureEnabled(CtrlMainFrameFeature feature);

        /// <summary>The acquisition system the mainframe belongs to.</summary>
        IAcquisitionSystem AcquisitionSystem { get; }

        /// <summary>Raised when the recorder name of the formula results changes.</summary>
        event FormulaRecorderNameChangedHandler FormulaRecorderNameChanged;
    }

    public delegate void FormulaRecorderNameChangedHandler(object sender, string newName);

    public interface CfgMainFrame
    {
        string Name { get; }
        /// <summary>The mainframe's kind as configured (e.g. "GEN7i").</summary>
        string Type { get; }
        bool Connected { get; }
        /// <summary>The connected mainframe, or null while not connected.</summary>
        CtrlMainFrame MainFrame { get; }
        void Connect(object owner, object connectionInfo, object progress, out CtrlMainFrame mainFrame);
    }

    /// <summary>The configured mainframes of the system, by name.</summary>
    public class CfgConfiguration
    {
        private readonly Dictionary<string, CfgMainFrame> _mainFrames = new Dictionary<string, CfgMainFrame>(StringComparer.OrdinalIgnoreCase);

        public CfgMainFrame this[string name]
        {
            get
            {
                CfgMainFrame mainFrame;
                if (!_mainFrames.TryGetValue(name, out mainFrame))
                    throw new KeyNotFoundException("Mainframe not in the configuration: " + name);
                return mainFrame;
            }
        }

        /// <summary>The mainframe of that position (from 1) in the order they were configured.</summary>
        public CfgMainFrame this[int index]
        {
            get
            {
                if (index < 1 || index > _order.Count)
                    throw new ArgumentOutOfRangeException(nameof(index));
                return _mainFrames[_order[index - 1]];
            }
        }

        private readonly List<string> _order = new List<string>();

        public int Count { get { return _mainFrames.Count; } }

        /// <summary>Days the mainframes' wake-on-LAN addresses are kept.</summary>
        public int Retention { get; set; } = 15;

        /// <summary>The kept wake-on-LAN addresses, by mainframe name.</summary>
        public IDictionary<string, string> WakeOnLanAddresses { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Every configured mainframe.</summary>
        public IEnumerable<CfgMainFrame> All
        {
            get { return new List<CfgMainFrame>(_mainFrames.Values); }
        }

        public void ClearWOL()
        {
            WakeOnLanAddresses.Clear();
        }

        public CfgMainFrame Add(string name, string type = "")
        {
            return Add(new StandInMainFrame(name) { Type = type ?? string.Empty });
        }

        internal CfgMainFrame Add(StandInMainFrame mainFrame)
        {
            if (!_mainFrames.ContainsKey(mainFrame.Name))
                _order.Add(mainFrame.Name);
            _mainFrames[mainFrame.Name] = mainFrame;
            return mainFrame;
        }
    }

    /// <summary>
    /// Creates the acquisition system. The integrated system type comes from the start setting
    /// PERCEPTION_INTEGRATED_SYSTEM (None, GEN3i, GEN7i, Emb500, ...); an integrated mainframe is
    /// configured under that name.
    /// </summary>
    public static class CtrlAcquisitionSystemFactory
    {
        public const string IntegratedSystemSetting = "PERCEPTION_INTEGRATED_SYSTEM";
        private static StandInAcquisitionSystem _system;

        public static CtrlAcquisitionSystem Create()
        {
            if (_system == null)
                _system = new StandInAcquisitionSystem(Environment.GetEnvironmentVariable(IntegratedSystemSetting));
            return _system;
        }

        /// <summary>Drops the system, so that the next Create reads the start setting again.</summary>
        public static void Reset()
        {
            _system = null;
        }
    }

    internal class StandInAcquisitionSystem : CtrlAcquisitionSystem, IPersistStreamInit
    {
        private readonly CfgConfiguration _configuration = new CfgConfiguration();
        private readonly CtrlIntegratedSystemType _type;
        private readonly StandInDrivers _drivers;

        public StandInAcquisitionSystem(string integratedSystem)
        {
            CtrlIntegratedSystemType type;
            if (!string.IsNullOrEmpty(integratedSystem) && Enum.TryParse(integratedSystem, true, out type))
                _type = type;
            if (_type != CtrlIntegratedSystemType.None)
                _configuration.Add(integratedSystem);
            _drivers = new StandInDrivers(this);
        }

        public CtrlIntegratedSystemType IntegratedSystemType { get { return _type; } }
        public CfgConfiguration Configuration { get { return _configuration; } }
        public IAcquisitionSystem AcquisitionSystem { get { return EngineAcquisitionSystem.Instance; } }
        public IAcquisitionSetup AcquisitionSetup { get { return EngineAcquisitionSystem.Instance.AcquisitionSetup; } }
        private readonly List<IProblemProvider> _childProblemProviders = new List<IProblemProvider>();

        public CtrlGroups Groups { get; } = new CtrlGroups();
        public CtrlMainFrames MainFrames { get; } = new CtrlMainFrames();
        public CtrlAcquisitionSystemUserMode UserMode { get; set; }
        public double PCDiskSpeed { get; set; }

        /// <summary>Arms the trigger of a running acquisition.</summary>
        public void ManualTriggerArm()
        {
            Groups.GroupAll.Trigger();
        }

        /// <summary>
        /// Writes the system's settings as the engine's settings XML: its type, its configured mainframes, and each group
        /// (the group of all recorders first) with its recorders, their analog, timer/counter and event channels.
        /// </summary>
        public void Save(System.Runtime.InteropServices.ComTypes.IStream stream, bool clearDirty)
        {
            // clearDirty is ignored because this stub keeps no dirty state, whereas
            // IPersistStreamInit.Save clears the object's dirty flag when it is true.
            var groups = new List<CtrlGroup> { Groups.GroupAll };
            groups.AddRange(Groups.Cast<CtrlGroup>());
            var settings = new XElement("AcquisitionSystem",
                new XElement("IntegratedSystemType", _type),
                new XElement("MainFrames", _configuration.All.Select(m => new XElement("MainFrame", new XElement("Name", m.Name), new XElement("Type", m.Type)))),
                new XElement("Groups", groups.Select(g => new XElement("Group", new XElement("Name", g.Name),
                    new XElement("Recorders", g.Recorders.Cast<CtrlRecorder>().Select(RecorderSettings))))));
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(settings.ToString());
            stream.Write(bytes, bytes.Length, IntPtr.Zero);
        }

        private static XElement RecorderSettings(CtrlRecorder recorder)
        {
            return new XElement("Recorder",
                new XElement("MainframeData", new XElement("Name", recorder.MainFrame?.Name)),
                new XElement("RecorderSettings",
                    new XElement("RecorderInfoSettings", new XElement("PhysicalName", recorder.PhysicalName), new XElement("Type", recorder.RecorderType)),
                    new XElement("RecorderCommonSettings", new XElement("Name", recorder.Name))),
                new XElement("Channels", recorder.Channels.Select(c => ChannelSettings("Channel", c.PhysicalName, c.Name, new XElement("ModeSpecific", Range(c.UpperValue, c.LowerValue, c.ScalingUnits))))),
                new XElement("TimerCounterChannels", recorder.TimerCounterChannels.Cast<CtrlTimerCounterChannel>().Select(c => ChannelSettings("Channel", c.PhysicalName, c.Name, new XElement("ModeSpecific", Range(c.UpperValue, c.LowerValue, c.TUM_Units))))),
                new XElement("EventChannels", recorder.EventChannels.Cast<CtrlEventChannel>().Select(c => new XElement("Channel",
                    new XElement("Common", new XElement("Name", c.Name)),
                    new XElement("EventBits", c.EventBits.Cast<CtrlEventBit>().Select(b => ChannelSettings("EventBit", b.PhysicalName, b.Name)))))));
        }

        private static XElement ChannelSettings(string element, string physicalName, string name, params XElement[] modeSpecific)
        {
            return new XElement(element, new XElement("ChannelInfoSettings", new XElement("PhysicalName", physicalName)), new XElement("Common", new XElement("Name", name)), modeSpecific);
        }

        /// <summary>A range as span and offset (its middle).</summary>
        private static XElement Range(double upper, double lower, string units)
        {
            return new XElement("Range", new XElement("Span", upper - lower), new XElement("Offset", (upper + lower) / 2), new XElement("Units", units));
        }

        public void Dispose()
        {
            _drivers.Dispose();
        }

        // The problem tree: the system itself reports nothing; its aggregate problems are those of
        // the providers added to it, numbered from 1 as the engine's lists are.
        public event ProblemDelegate ProblemAdded;
        public event ProblemDelegate ProblemRemoved;
        public event ProblemDelegate AggregateProblemAdded;
        public event ProblemDelegate AggregateProblemRemoved;
        public event ProblemProviderNameDelegate ProviderNameChanged { add { } remove { } }

        public string Name { get { return "Acquisition System"; } }
        public ProblemProviderType ProviderType { get { return ProblemProviderType.Unknown; } }
        public IProblemProvider Parent { get { return null; } }
        public int ProblemCount { get { return 0; } }

        public int AggregateProblemCount
        {
            get
            {
                int count = 0;
                foreach (IProblemProvider child in ChildProblemProviders())
                    count += child.AggregateProblemCount;
                return count;
            }
        }

        public IProblem Problem(int Index)
        {
            return null;
        }

        public IProblem AggregateProblem(int Index)
        {
            int index = Index - 1;
            foreach (IProblemProvider child in ChildProblemProviders())
            {
                if (index >= 0 && index < child.AggregateProblemCount)
                    return child.AggregateProblem(index);
                index -= child.AggregateProblemCount;
            }
            return null;
        }

        public void FireProblemAdded(IProblemProvider provider, IProblem problem)
        {
            ProblemAdded?.Invoke(provider, problem);
        }

        public void FireProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            ProblemRemoved?.Invoke(provider, problem);
        }

        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            AggregateProblemAdded?.Invoke(provider, problem);
        }

        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            AggregateProblemRemoved?.Invoke(provider, problem);
        }

        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            providers.AddRange(ChildProblemProviders());
        }

        public IProblemProviderOwner GetProblemProviderParent()
        {
            return null;
        }

        public void AddChildProblemProvider(IProblemProvider provider)
        {
            lock (_childProblemProviders)
                if (provider != null && !_childProblemProviders.Contains(provider))
                    _childProblemProviders.Add(provider);
        }

        public void RemoveChildProblemProvider(IProblemProvider provider)
        {
            lock (_childProblemProviders)
                _childProblemProviders.Remove(provider);
        }

        private List<IProblemProvider> ChildProblemProviders()
        {
            lock (_childProblemProviders)
                return new List<IProblemProvider>(_childProblemProviders);
        }
    }

    internal class StandInMainFrame : CfgMainFrame, CtrlMainFrame
    {
        public StandInMainFrame(string name)
        {
            Name = name;
            Recorders = new CtrlRecorders(this);
            EtherCATCard = StandInNonAcqModule.FromSetting("EtherCAT");
            CANOutAdapter = StandInNonAcqModule.FromSetting("CANOut");
        }

        public string Name { get; private set; }
        public string Type { get; set; }
        public string PhysicalName { get { return Name; } }
        public CtrlRecorders Recorders { get; private set; }
        public bool Connected { get; private set; }
        public CtrlMainFrame MainFrame { get { return Connected ? this : null; } }

        public virtual void Connect(object owner, object connectionInfo, object progress, out CtrlMainFrame mainFrame)
        {
            Connected = true;
            mainFrame = this;
        }

        public virtual void Disconnect()
        {
            Connected = false;
        }

        /// <summary>A mainframe no driver reported has no driver to restart it.</summary>
        public virtual void Reboot()
        {
        }

        private RTFormulaDBWrapper _rtFormulaDB;
        private CtrlFieldBusConfigurationMode _fieldBusMode;

        public IRTFormulaDBWrapper RTFormulaDB
        {
            get { return _rtFormulaDB ?? (_rtFormulaDB = new RTFormulaDBWrapper(Name, Recorders)); }
        }

        public RTFSources RTFSources { get { return RTFormulaDB.RTFSources; } }
        public string FormulaRecorderName { get { return "Formulas"; } }
        public IAcquisitionSystem AcquisitionSystem { get { return EngineAcquisitionSystem.Instance; } }
        public event FormulaRecorderNameChangedHandler FormulaRecorderNameChanged { add { } remove { } }
        /// <summary>The EtherCAT card and CAN-out adapter the start setting PERCEPTION_MAINFRAME_MODULES gives, else none.</summary>
        public CtrlNonAcqModule EtherCATCard { get; private set; }
        public CtrlNonAcqModule CANOutAdapter { get; private set; }
        public CtrlFieldBusConfigurationMode FieldBusConfigurationMode { get { return _fieldBusMode; } }
        public event CtrlFieldBusSettingsChangedEventHandler FieldBusSettingsChanged;

        public void GetFieldBusSettings(CtrlFieldBusSettingItem item, out CtrlFieldBusConfigurationMode configMode, out double minimumLatency, out bool overrideLatency, out double userDefinedLatency, out bool overrideNaN, out double userDefinedNaN)
        {
            configMode = _fieldBusMode;
            minimumLatency = userDefinedLatency = userDefinedNaN = 0;
            overrideLatency = overrideNaN = false;
        }

        public void SetFieldBusSettings(CtrlFieldBusSettingItem item, CtrlFieldBusConfigurationMode configMode, double minimumLatency, bool overrideLatency, double userDefinedLatency, bool overrideNaN, double userDefinedNaN)
        {
            _fieldBusMode = configMode;
            FieldBusSettingsChanged?.Invoke(this, item, configMode, minimumLatency, overrideLatency, userDefinedLatency, overrideNaN, userDefinedNaN);
        }

        public bool GetFeatureEnabled(CtrlMainFrameFeature feature)
        {
            return false;
        }
    }
}
