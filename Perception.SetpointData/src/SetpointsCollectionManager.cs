/*
 * Keeps a single process-wide list of loaded setpoint collections in step with recordings being
 * opened and closed and with changes in the acquisition state. The recording manager's open and
 * close events and the acquisition system's AcquisitionState changes are translated into opening,
 * closing and resetting collections. One writable collection under the reserved reference name
 * "Active" stands for the recording in progress and moves in and out of the list. Every collection
 * in the list is hooked so that its Closed event removes it and its setpoint changes raise a
 * "Setpoints" property change. Callers read the list and a flattened view of all setpoints through
 * the interface members.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Perception.Core;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.ILO.Engine;
using Perception.ILO.Engine.Interfaces;
using Perception.SetpointData.Interfaces;

namespace Perception.SetpointData
{
    /// <summary>
    /// Lazily created singleton that owns every loaded setpoints collection. It is reached only
    /// through Instance, because the constructor is private.
    /// </summary>
    public class SetpointsCollectionManager : PropertyChanged, ISetpointsCollectionManager
    {
        /// <summary>
        /// Read-only wrapper over _setpointsCollection, built on first use. It is a live view, so
        /// later adds and removes show through it without rebuilding.
        /// </summary>
        private ReadOnlyObservableCollection<ISetpointsCollection> _readOnlySetpointsCollection;

        /// <summary>
        /// Guards creation of s_Instance. It is static, so all threads use the same lock.
        /// </summary>
        private static object m_sLock = new object();
        private static SetpointsCollectionManager s_Instance = null;
        /// <summary>
        /// Source of RecordingOpenend and RecordingClosed events. It stays null in design mode and
        /// is released in DisposeInternal.
        /// </summary>
        private IRecordingManager _recordingManager;
        /// <summary>
        /// Its AcquisitionState decides whether an "Active" recording is shown live or loaded from
        /// file. It stays null in design mode.
        /// </summary>
        private IAcquisitionSystem _acquisitionSystem;
        /// <summary>
        /// Reserved reference name for the collection of the recording in progress. String.Equals
        /// compares ordinally, so a name differing only in case does not count as "Active".
        /// </summary>
        private const string ACTIVE = "Active";
        /// <summary>
        /// The live collection for the current recording. It may be in _setpointsCollection or
        /// temporarily out of it, and it is set back to null when it closes or during Cleanup.
        /// </summary>
        private WritableSetpointsCollection _activeRecordingSetpointsCollection;

        /// <summary>
        /// Master list of loaded collections. Changes are batched with SuspendNotifications and
        /// ResumeNotifications so that handlers see one update per operation.
        /// </summary>
        private readonly RangeObservableCollection<ISetpointsCollection> _setpointsCollection = new RangeObservableCollection<ISetpointsCollection>();

        #region singleton

        /// <summary>
        /// Starts true so that the first Done or CompleteError after start-up resets the active
        /// collection. After that a reset happens again only after the state has passed through
        /// Idle.
        /// </summary>
        private bool _acquisitionStateBecameIdle = true;

        /// <summary>
        /// Subscribes to the recording events before loading the recordings that are already open,
        /// then loads each one with replace set so that an existing collection under the same
        /// reference is closed first. Outside design mode it also subscribes to acquisition state
        /// changes. The list's own CollectionChanged is hooked in every mode, so adding or removing
        /// a collection raises "Setpoints".
        /// </summary>
        private SetpointsCollectionManager()
        {
            if (!DesignMode)
            {
                _recordingManager = RecordingManagerFactory.Create();
                _recordingManager.RecordingOpenend += RecordingManager_RecordingOpenend;
                _recordingManager.RecordingClosed += RecordingManager_RecordingClosed;
                IReadOnlyDictionary<string, string> openRecordings = _recordingManager.OpenRecordings;
                foreach (var openRecording in openRecordings)
                {
                    // Calls the private Open, which does not suspend notifications and does not
                    // remove the active collection.
                    Open(openRecording.Key, openRecording.Value, true);
                }

                var ctrlAcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
                _acquisitionSystem = ctrlAcquisitionSystem.AcquisitionSystem;
                _acquisitionSystem.PropertyChanged += AcquisitionSystem_PropertyChanged;
            }
            // The same handler also receives every hooked collection's setpoint changes, so one
            // "Setpoints" notification covers both kinds of change.
            _setpointsCollection.CollectionChanged += OnSetpointsCollectionChanged;
        }

        /// <summary>
        /// The check outside the lock avoids taking the lock on every read once the instance
        /// exists. The check inside the lock means that two threads which both saw null still
        /// create only one manager.
        /// </summary>
        public static ISetpointsCollectionManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    lock (m_sLock)
                    {
                        if (s_Instance == null)
                            s_Instance = new SetpointsCollectionManager();
                    }
                }
                return s_Instance;
            }
        }

        #endregion

        /// <summary>
        /// Fills three parallel lists, appending one entry to each list per statement, so that
        /// index i in all three belongs to the same row. Init relies on the three lists having
        /// equal lengths when it indexes them together.
        /// </summary>
        private void GetSetpoints2TestData(out List<double> lstTorque, out List<double> lstSpeed, out List<double> lstEfficiency)
        {
            lstTorque = new List<double>();
            lstSpeed = new List<double>();
            lstEfficiency = new List<double>();

            // Rows are grouped by speed. The first group has 9 rows and each later group has 10,
            // giving 159 rows in total.
            lstTorque.Add(8.709212835); lstSpeed.Add(249.9918588); lstEfficiency.Add(76.83809735);
            lstTorque.Add(17.43885569); lstSpeed.Add(249.9934912); lstEfficiency.Add(72.45739896);
            lstTorque.Add(27.05660605); lstSpeed.Add(249.9997931); lstEfficiency.Add(75.93098376);
            lstTorque.Add(43.39724047); lstSpeed.Add(249.9893591); lstEfficiency.Add(68.61545612);
            lstTorque.Add(53.68101994); lstSpeed.Add(249.9881028); lstEfficiency.Add(70.26806667);
            lstTorque.Add(62.2497085); lstSpeed.Add(249.9776311); lstEfficiency.Add(68.20683309);
            lstTorque.Add(65.4914652); lstSpeed.Add(250.0124698); lstEfficiency.Add(61.4969161);
            lstTorque.Add(79.23801458); lstSpeed.Add(249.9934119); lstEfficiency.Add(64.08107271);
            lstTorque.Add(87.00473634); lstSpeed.Add(250.0055933); lstEfficiency.Add(62.2351932);

            lstTorque.Add(8.489874773); lstSpeed.Add(499.9659489); lstEfficiency.Add(82.69943229);
            lstTorque.Add(18.33606438); lstSpeed.Add(499.9766778); lstEfficiency.Add(85.07719737);
            lstTorque.Add(26.80867775); lstSpeed.Add(499.9749632); lstEfficiency.Add(84.79804731);
            lstTorque.Add(35.67879724); lstSpeed.Add(499.9909888); lstEfficiency.Add(83.91950831);
            lstTorque.Add(45.29739258); lstSpeed.Add(499.9771192); lstEfficiency.Add(82.7120728);
            lstTorque.Add(53.32580581); lstSpeed.Add(499.9859808); lstEfficiency.Add(81.55021653);
            lstTorque.Add(61.8475734); lstSpeed.Add(500.0088139); lstEfficiency.Add(80.19125134);
            lstTorque.Add(70.05084609); lstSpeed.Add(499.9839776); lstEfficiency.Add(78.82046939);
            lstTorque.Add(78.72293903); lstSpeed.Add(499.9951904); lstEfficiency.Add(77.30461678);
            lstTorque.Add(86.44142472); lstSpeed.Add(500.0020234); lstEfficiency.Add(75.96470263);

            lstTorque.Add(8.504200727); lstSpeed.Add(749.9586794); lstEfficiency.Add(85.88911594);
            lstTorque.Add(18.17227565); lstSpeed.Add(749.9669521); lstEfficiency.Add(87.96797727);
            lstTorque.Add(26.61217339); lstSpeed.Add(749.9609425); lstEfficiency.Add(88.1185652);
            lstTorque.Add(35.46570726); lstSpeed.Add(749.9699569); lstEfficiency.Add(87.6915393);
            lstTorque.Add(45.04703979); lstSpeed.Add(749.9684545); lstEfficiency.Add(86.92542514);
            lstTorque.Add(53.047498043); lstSpeed.Add(749.9729617); lstEfficiency.Add(86.11584761);
            lstTorque.Add(61.53152503); lstSpeed.Add(749.9714593); lstEfficiency.Add(85.1700113);
            lstTorque.Add(69.68053209); lstSpeed.Add(749.9729617); lstEfficiency.Add(84.14159991);
            lstTorque.Add(78.33622114); lstSpeed.Add(749.986054); lstEfficiency.Add(83.02295208);
            lstTorque.Add(85.99521564); lstSpeed.Add(749.9957449); lstEfficiency.Add(81.98538096);

            lstTorque.Add(8.359804945); lstSpeed.Add(999.968855); lstEfficiency.Add(86.91731468);
            lstTorque.Add(17.89887582); lstSpeed.Add(999.9566774); lstEfficiency.Add(89.43119546);
            lstTorque.Add(26.27349383); lstSpeed.Add(999.9756698); lstEfficiency.Add(89.82910274);
            lstTorque.Add(35.07594946); lstSpeed.Add(999.9767999); lstEfficiency.Add(89.65531967);
            lstTorque.Add(44.60383984); lstSpeed.Add(999.9513351); lstEfficiency.Add(89.14317619);
            lstTorque.Add(52.5653537); lstSpeed.Add(999.9769369); lstEfficiency.Add(88.57200269);
            lstTorque.Add(60.99957218); lstSpeed.Add(1000.004573); lstEfficiency.Add(87.85655358);
            lstTorque.Add(69.09130158); lstSpeed.Add(999.9609786); lstEfficiency.Add(87.06048651);
            lstTorque.Add(77.63031698); lstSpeed.Add(999.9862516); lstEfficiency.Add(86.13543489);
            lstTorque.Add(85.19744186); lstSpeed.Add(1000.032414); lstEfficiency.Add(85.31424994);

            lstTorque.Add(8.234604884); lstSpeed.Add(1250.006636); lstEfficiency.Add(87.4824843);
            lstTorque.Add(17.65382391); lstSpeed.Add(1249.981702); lstEfficiency.Add(90.31888547);
            lstTorque.Add(25.92459515); lstSpeed.Add(1250.006636); lstEfficiency.Add(90.81597234);
            lstTorque.Add(34.65161544); lstSpeed.Add(1249.949289); lstEfficiency.Add(90.78539654);
            lstTorque.Add(44.13467291); lstSpeed.Add(1249.984196); lstEfficiency.Add(90.47847689);
            lstTorque.Add(52.04855972); lstSpeed.Add(1250.004142); lstEfficiency.Add(90.06339662);
            lstTorque.Add(60.39638512); lstSpeed.Add(1249.944905); lstEfficiency.Add(89.48779051);
            lstTorque.Add(68.39902923); lstSpeed.Add(1249.984196); lstEfficiency.Add(88.86509005);
            lstTorque.Add(76.834213); lstSpeed.Add(1250.007828); lstEfficiency.Add(88.09794535);
            lstTorque.Add(84.31333291); lstSpeed.Add(1249.949289); lstEfficiency.Add(87.38495769);

            lstTorque.Add(8.136676132); lstSpeed.Add(1499.975971); lstEfficiency.Add(87.77739137);
            lstTorque.Add(17.4557965); lstSpeed.Add(1499.978976); lstEfficiency.Add(90.78534766);
            lstTorque.Add(25.68855179); lstSpeed.Add(1499.978976); lstEfficiency.Add(91.4533303);
            lstTorque.Add(34.40562849); lstSpeed.Add(1499.975971); lstEfficiency.Add(91.6093721);
            lstTorque.Add(43.88342733); lstSpeed.Add(1499.981981); lstEfficiency.Add(91.41826958);
            lstTorque.Add(51.79656882); lstSpeed.Add(1499.973793); lstEfficiency.Add(91.11221232);
            lstTorque.Add(60.1467893); lstSpeed.Add(1499.978976); lstEfficiency.Add(90.66326779);
            lstTorque.Add(68.117659732); lstSpeed.Add(1499.98799); lstEfficiency.Add(90.103849359);
            lstTorque.Add(76.52687858); lstSpeed.Add(1499.984986); lstEfficiency.Add(89.45359644);
            lstTorque.Add(84.00649972); lstSpeed.Add(1499.984986); lstEfficiency.Add(88.87230144);

            lstTorque.Add(8.002401715); lstSpeed.Add(1749.994567); lstEfficiency.Add(87.91710615);
            lstTorque.Add(17.20371416); lstSpeed.Add(1749.962451); lstEfficiency.Add(91.1684193);
            lstTorque.Add(25.36808945); lstSpeed.Add(1749.995298); lstEfficiency.Add(91.93325905);
            lstTorque.Add(34.06099752); lstSpeed.Add(1749.960204); lstEfficiency.Add(92.19195851);
            lstTorque.Add(43.51053326); lstSpeed.Add(1749.993); lstEfficiency.Add(92.07745425);
            lstTorque.Add(51.3953717); lstSpeed.Add(1749.957489); lstEfficiency.Add(91.835021246);
            lstTorque.Add(59.74728228); lstSpeed.Add(1749.957384); lstEfficiency.Add(91.49390091);
            lstTorque.Add(67.70662533); lstSpeed.Add(1749.99206); lstEfficiency.Add(91.0336428);
            lstTorque.Add(75.98675743); lstSpeed.Add(1749.964591); lstEfficiency.Add(90.5166328);
            lstTorque.Add(83.2682335); lstSpeed.Add(1749.960831); lstEfficiency.Add(90.04475073);

            lstTorque.Add(7.889965583); lstSpeed.Add(2000.008164); lstEfficiency.Add(88.1078191);
            lstTorque.Add(16.97590664); lstSpeed.Add(1999.966677); lstEfficiency.Add(91.51127653);
            lstTorque.Add(25.07654344); lstSpeed.Add(2000.010858); lstEfficiency.Add(92.3328314);
            lstTorque.Add(33.70930365); lstSpeed.Add(2000.004123); lstEfficiency.Add(92.596211233);
            lstTorque.Add(43.14742107); lstSpeed.Add(1999.970448); lstEfficiency.Add(92.58761616);
            lstTorque.Add(50.98012195); lstSpeed.Add(2000.022981); lstEfficiency.Add(92.41085457);
            lstTorque.Add(58.86275088); lstSpeed.Add(2000.002506); lstEfficiency.Add(92.11781188);
            lstTorque.Add(68.45708829); lstSpeed.Add(1999.965195); lstEfficiency.Add(90.98364984);
            lstTorque.Add(73.87634064); lstSpeed.Add(2000.01894); lstEfficiency.Add(89.92265262);
            lstTorque.Add(77.99708909); lstSpeed.Add(1999.998735); lstEfficiency.Add(88.9263887);

            lstTorque.Add(7.546438123); lstSpeed.Add(2499.981508); lstEfficiency.Add(87.75751932);
            lstTorque.Add(16.30503007); lstSpeed.Add(2499.981508); lstEfficiency.Add(91.59803855);
            lstTorque.Add(22.41732681); lstSpeed.Add(2499.980871); lstEfficiency.Add(92.45196469);
            lstTorque.Add(34.3021683); lstSpeed.Add(2500.001889); lstEfficiency.Add(92.02562055);
            lstTorque.Add(40.72329693); lstSpeed.Add(2499.975352); lstEfficiency.Add(91.12815648);
            lstTorque.Add(46.28747349); lstSpeed.Add(2499.980447); lstEfficiency.Add(89.79426146);
            lstTorque.Add(50.67811295); lstSpeed.Add(2500.001889); lstEfficiency.Add(87.74542726);
            lstTorque.Add(53.38143885); lstSpeed.Add(2499.976201); lstEfficiency.Add(86.77340116);
            lstTorque.Add(53.26666534); lstSpeed.Add(2499.986603); lstEfficiency.Add(86.72623221);
            lstTorque.Add(53.38771854); lstSpeed.Add(2499.999766); lstEfficiency.Add(86.6965826);

            lstTorque.Add(7.372184984); lstSpeed.Add(2749.977839); lstEfficiency.Add(87.86540895);
            lstTorque.Add(15.16756629); lstSpeed.Add(2749.989); lstEfficiency.Add(91.60441937);
            lstTorque.Add(26.00987118); lstSpeed.Add(2749.979361); lstEfficiency.Add(92.13385931);
            lstTorque.Add(32.67135711); lstSpeed.Add(2749.977839); lstEfficiency.Add(91.15212659);
            lstTorque.Add(38.51421509); lstSpeed.Add(2749.991283); lstEfficiency.Add(89.7439963);
            lstTorque.Add(43.07046686); lstSpeed.Add(2749.976317); lstEfficiency.Add(87.57263269);
            lstTorque.Add(46.05039709); lstSpeed.Add(2749.985449); lstEfficiency.Add(85.79993769);
            lstTorque.Add(46.13087321); lstSpeed.Add(2749.994327); lstEfficiency.Add(85.76786479);
            lstTorque.Add(46.18590507); lstSpeed.Add(2749.977839); lstEfficiency.Add(85.76184599);
            lstTorque.Add(46.19635369); lstSpeed.Add(2749.985449); lstEfficiency.Add(85.72168991);

            lstTorque.Add(7.249219424); lstSpeed.Add(2999.975973); lstEfficiency.Add(87.46381428);
            lstTorque.Add(17.98565929); lstSpeed.Add(2999.976422); lstEfficiency.Add(91.68827994);
            lstTorque.Add(25.1421885); lstSpeed.Add(2999.981524); lstEfficiency.Add(91.3778931);
            lstTorque.Add(31.47958256); lstSpeed.Add(2999.976281); lstEfficiency.Add(90.2433262);
            lstTorque.Add(36.73511582); lstSpeed.Add(2999.978748); lstEfficiency.Add(88.24824738);
            lstTorque.Add(40.06546261); lstSpeed.Add(2999.981832); lstEfficiency.Add(84.96367287);
            lstTorque.Add(40.36478925); lstSpeed.Add(2999.97659); lstEfficiency.Add(84.80046931);
            lstTorque.Add(40.38029287); lstSpeed.Add(2999.973814); lstEfficiency.Add(84.75587307);
            lstTorque.Add(40.26670342); lstSpeed.Add(2999.981832); lstEfficiency.Add(84.69690306);
            lstTorque.Add(40.35356579); lstSpeed.Add(2999.978132); lstEfficiency.Add(84.68220593);

            lstTorque.Add(7.015675522); lstSpeed.Add(3249.973979); lstEfficiency.Add(87.11135028);
            lstTorque.Add(17.41603762); lstSpeed.Add(3249.967469); lstEfficiency.Add(91.23892527);
            lstTorque.Add(24.30413538); lstSpeed.Add(3249.967469); lstEfficiency.Add(90.6340255);
            lstTorque.Add(30.10069019); lstSpeed.Add(3249.98049); lstEfficiency.Add(88.82139938);
            lstTorque.Add(33.85088161); lstSpeed.Add(3249.967469); lstEfficiency.Add(85.11650184);
            lstTorque.Add(33.83874093); lstSpeed.Add(3249.973979); lstEfficiency.Add(84.86530196);
            lstTorque.Add(33.82681872); lstSpeed.Add(3249.98049); lstEfficiency.Add(84.86107249);
            lstTorque.Add(33.81289566); lstSpeed.Add(3249.98049); lstEfficiency.Add(84.80841852);
            lstTorque.Add(33.76493646); lstSpeed.Add(3249.973979); lstEfficiency.Add(84.76008764);
            lstTorque.Add(33.7525416); lstSpeed.Add(3249.973979); lstEfficiency.Add(84.74273579);

            lstTorque.Add(6.621773073); lstSpeed.Add(3499.963022); lstEfficiency.Add(86.83005092);
            lstTorque.Add(16.68080583); lstSpeed.Add(3499.976378); lstEfficiency.Add(90.70545456);
            lstTorque.Add(22.86896787); lstSpeed.Add(3499.964852); lstEfficiency.Add(89.50194126);
            lstTorque.Add(27.47034513); lstSpeed.Add(3499.971639); lstEfficiency.Add(86.64613847);
            lstTorque.Add(28.22741484); lstSpeed.Add(3499.974224); lstEfficiency.Add(84.7368795);
            lstTorque.Add(28.21510966); lstSpeed.Add(3499.963022); lstEfficiency.Add(84.72373866);
            lstTorque.Add(28.17835402); lstSpeed.Add(3499.983702); lstEfficiency.Add(84.67297637);
            lstTorque.Add(28.17078138); lstSpeed.Add(3499.983702); lstEfficiency.Add(84.62836302);
            lstTorque.Add(28.17756541); lstSpeed.Add(3499.956129); lstEfficiency.Add(84.66829061);
            lstTorque.Add(28.18740741); lstSpeed.Add(3499.983702); lstEfficiency.Add(84.65780069);

            lstTorque.Add(6.134201474); lstSpeed.Add(3749.969863); lstEfficiency.Add(86.58291918);
            lstTorque.Add(16.25694199); lstSpeed.Add(3749.970352); lstEfficiency.Add(90.195751);
            lstTorque.Add(22.09381513); lstSpeed.Add(3749.97084); lstEfficiency.Add(88.66836076);
            lstTorque.Add(25.07217923); lstSpeed.Add(3749.975234); lstEfficiency.Add(85.2501106);
            lstTorque.Add(25.06899391); lstSpeed.Add(3749.969375); lstEfficiency.Add(85.22400624);
            lstTorque.Add(24.9861529); lstSpeed.Add(3749.976387); lstEfficiency.Add(85.22198428);
            lstTorque.Add(25.00694918); lstSpeed.Add(3749.970352); lstEfficiency.Add(85.15725519);
            lstTorque.Add(24.97633425); lstSpeed.Add(3749.970352); lstEfficiency.Add(85.15939288);
            lstTorque.Add(25.00442071); lstSpeed.Add(3749.963028); lstEfficiency.Add(85.16145423);
            lstTorque.Add(24.9854163); lstSpeed.Add(3749.963028); lstEfficiency.Add(85.1490979);

            lstTorque.Add(8.966272523); lstSpeed.Add(3999.973955); lstEfficiency.Add(88.78503493);
            lstTorque.Add(15.84587936); lstSpeed.Add(4000.007437); lstEfficiency.Add(89.47812943);
            lstTorque.Add(20.92028711); lstSpeed.Add(3999.965027); lstEfficiency.Add(87.04772746);
            lstTorque.Add(21.75181413); lstSpeed.Add(3999.994045); lstEfficiency.Add(85.08968686);
            lstTorque.Add(21.86090608); lstSpeed.Add(4000.007437); lstEfficiency.Add(85.19355244);
            lstTorque.Add(21.58213305); lstSpeed.Add(3999.984); lstEfficiency.Add(84.99287758);
            lstTorque.Add(21.87916035); lstSpeed.Add(3999.97842); lstEfficiency.Add(85.13451061);
            lstTorque.Add(21.46491348); lstSpeed.Add(3999.999625); lstEfficiency.Add(84.94155346);
            lstTorque.Add(21.88928474); lstSpeed.Add(3999.984); lstEfficiency.Add(85.17567927);
            lstTorque.Add(21.49616136); lstSpeed.Add(3999.97842); lstEfficiency.Add(85.04064542);

            lstTorque.Add(8.809784816); lstSpeed.Add(4250.016911); lstEfficiency.Add(88.5080327);
            lstTorque.Add(15.43320335); lstSpeed.Add(4249.980854); lstEfficiency.Add(88.8862252);
            lstTorque.Add(19.51007521); lstSpeed.Add(4250.005321); lstEfficiency.Add(85.36412384);
            lstTorque.Add(19.63877157); lstSpeed.Add(4249.98021); lstEfficiency.Add(85.44679491);
            lstTorque.Add(19.65125286); lstSpeed.Add(4249.98021); lstEfficiency.Add(85.42010713);
            lstTorque.Add(19.59604225); lstSpeed.Add(4250.013692); lstEfficiency.Add(85.37950627);
            lstTorque.Add(19.54976932); lstSpeed.Add(4249.963469); lstEfficiency.Add(85.36394816);
            lstTorque.Add(19.52813962); lstSpeed.Add(4249.98858); lstEfficiency.Add(85.32613572);
            lstTorque.Add(19.51791621); lstSpeed.Add(4250.013692); lstEfficiency.Add(85.27546283);
            lstTorque.Add(19.50839392); lstSpeed.Add(4249.956386); lstEfficiency.Add(85.30731592);
        }


        /// <summary>
        /// True only when the manager is created inside a designer. In that case the constructor
        /// skips the recording and acquisition factories.
        /// </summary>
        private bool DesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        #region ISetpointsCollectionManager Members

        /// <summary>
        /// Returns the same wrapper on every call once it has been created, so subscribers to its
        /// change events keep receiving updates.
        /// </summary>
        ReadOnlyObservableCollection<ISetpointsCollection> ISetpointsCollectionManager.SetpointsCollections
        {
            get
            {
                if (_readOnlySetpointsCollection == null)
                {
                    _readOnlySetpointsCollection = new ReadOnlyObservableCollection<ISetpointsCollection>(_setpointsCollection);
                }

                return _readOnlySetpointsCollection;
            }
        }

        /// <summary>
        /// Flattens the setpoints of every loaded collection into a new list in list order. The
        /// returned list is a snapshot and does not track later changes.
        /// </summary>
        IReadOnlyList<ISetpoints> ISetpointsCollectionManager.Setpoints
        {
            get
            {
                var returnValue = new List<ISetpoints>();

                // Copies the list first, so a collection added or removed by an event during the
                // loop cannot break the enumeration.
                var localList = new List<ISetpointsCollection>(_setpointsCollection);
                foreach (var setpointsCollection in localList)
                {
                    var setpoints = setpointsCollection?.Setpoints;

                    // Skips collections that are null, have null Setpoints or have no entries, so
                    // the result may be empty but is never null.
                    if (setpoints?.Count > 0)
                    {
                        returnValue.AddRange(setpoints);
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Public entry for loading a file. All changes, including the possible removal of the live
        /// collection, are batched into one notification. It returns null when the file does not
        /// load.
        /// </summary>
        ISetpointsCollection ISetpointsCollectionManager.Open(string fileName, string referenceName, bool replace)
        {
            _setpointsCollection?.SuspendNotifications();

            var setpointsCollection = Open(fileName, referenceName, replace);

            // The private Open's CloseByReference never closes the live collection, so opening a
            // file under "Active" must take it out here. Otherwise two collections named "Active"
            // would be listed. Its setpoints are cleared so that it starts empty if it is shown
            // again.
            if (String.Equals(referenceName, ACTIVE) && _activeRecordingSetpointsCollection != null &&
                _setpointsCollection.Contains(_activeRecordingSetpointsCollection))
            {
                Unhook(_activeRecordingSetpointsCollection);
                _setpointsCollection.Remove(_activeRecordingSetpointsCollection);
                _activeRecordingSetpointsCollection.ClearSetpoints();
            }

            _setpointsCollection?.ResumeNotifications();
            return setpointsCollection;
        }

        void ISetpointsCollectionManager.Cleanup()
        {
            Cleanup();
        }

        /// <summary>
        /// Adds a generated demonstration collection only when the process command line contains
        /// "/AddSetpointData". Otherwise it does nothing.
        /// </summary>
        void ISetpointsCollectionManager.Init()
        {
            if (Environment.CommandLine.Contains("/AddSetpointData"))
            {
                bool error;
                // The load flag is not checked. With an empty file name the collection is used
                // only as a container for the generated setpoints.
                SetpointsCollection set = new SetpointsCollection(String.Empty, ACTIVE, out error);
                

                List<double> lstTorque, lstSpeed, lstEfficiency;
                GetSetpoints2TestData(out lstTorque, out lstSpeed, out lstEfficiency);

                var lstSetpoints1 = new List<ISetpoint>();
                var lstSetpoints2 = new List<ISetpoint>();
                Random random = new Random();

                // Builds two sets from the same rows. The first set is exact and the second set
                // has a random integer offset added to each value.
                for (int i = 0; i < lstTorque.Count; i++)
                {
                    Setpoint s1 = new Setpoint(i);
                    s1.AddValue("Torque", lstTorque[i], "Nm");
                    s1.AddValue("Speed", lstSpeed[i], "RPM");
                    s1.AddValue("Efficiency", lstEfficiency[i], "%");
                    lstSetpoints1.Add(s1);

                    Setpoint s2 = new Setpoint(i);
                    // Random.Next excludes its upper bound, so torque and speed are shifted by -1
                    // or 0 and efficiency by -3 to 2.
                    s2.AddValue("Torque", lstTorque[i] + random.Next(-1, 1), "Nm");
                    s2.AddValue("Speed", lstSpeed[i] + random.Next(-1, 1), "RPM");
                    s2.AddValue("Efficiency", lstEfficiency[i] + random.Next(-3, 3), "%");
                    lstSetpoints2.Add(s2);
                }

                Setpoints sps1 = new Setpoints(set, "Setpoints1", DateTime.Now, lstSetpoints1);
                Setpoints sps2 = new Setpoints(set, "Setpoints2", DateTime.Now, lstSetpoints2);
                set.AddSetpoints(sps1);
                set.AddSetpoints(sps2);
                // Adds and hooks the collection and raises "Setpoints" so that views pick it up
                // immediately.
                AddSetpointsCollection(set);
            }
        }

        /// <summary>
        /// Creates the live collection on first use. It first closes any file already loaded under
        /// "Active", so the name stays unique. It is hooked and added in one batched update.
        /// </summary>
        IWritableSetpointsCollection ISetpointsCollectionManager.ActiveRecordingSetpointsCollection
        {
            get
            {
                if (_activeRecordingSetpointsCollection == null)
                {
                    _setpointsCollection?.SuspendNotifications();

                    // _activeRecordingSetpointsCollection is null here, so CloseByReference's
                    // exclusion does not apply and any collection named "Active" is closed. If
                    // that collection raises Closed, it is removed from the list through
                    // SetpointsCollection_Closed.
                    CloseByReference(ACTIVE);

                    _activeRecordingSetpointsCollection = new WritableSetpointsCollection(String.Empty, ACTIVE);
                    Hook(_activeRecordingSetpointsCollection);
                    _setpointsCollection.Add(_activeRecordingSetpointsCollection);

                    _setpointsCollection?.ResumeNotifications();
                }

                return _activeRecordingSetpointsCollection;
            }
        }

        #endregion

        /// <summary>
        /// Clears and disposes all collections first, then detaches from the recording manager and
        /// the acquisition system so that later events cannot reach a disposed manager. The list's
        /// own handler is removed last.
        /// </summary>
        protected override void DisposeInternal(bool disposing)
        {
            ((ISetpointsCollectionManager)this).Cleanup();

            if (_acquisitionSystem != null)
            {
                _acquisitionSystem.PropertyChanged -= AcquisitionSystem_PropertyChanged;
                _acquisitionSystem = null;
            }

            if (_recordingManager != null)
            {
                _recordingManager.RecordingOpenend -= RecordingManager_RecordingOpenend;
                _recordingManager.RecordingClosed -= RecordingManager_RecordingClosed;
                _recordingManager = null;
            }

            _setpointsCollection.CollectionChanged -= OnSetpointsCollectionChanged;

            base.DisposeInternal(disposing);
        }

        /// <summary>
        /// Empties the list before unhooking and disposing, so no handler can see a collection that
        /// is being disposed. It then raises "Setpoints" once so that flattened views become empty.
        /// </summary>
        private void Cleanup()
        {
            // A snapshot is needed because the list is cleared before the loop.
            var localList = new List<ISetpointsCollection>(_setpointsCollection);

            _setpointsCollection.Clear();

            foreach (var setpointscollection in localList)
            {
                Unhook(setpointscollection);

                setpointscollection.Dispose();
            }

            // The live collection may be out of the list at this point, so it is disposed
            // separately. Setting the field to null makes the next
            // ActiveRecordingSetpointsCollection read create a new one.
            _activeRecordingSetpointsCollection?.Dispose();
            _activeRecordingSetpointsCollection = null;

            NotifyPropertyChanged("Setpoints");
        }

        /// <summary>
        /// With replace set, a loaded collection that uses the same reference is closed first,
        /// except the live one. Without replace, the reference name gets a numeric suffix until it
        /// is free. It returns null and adds nothing when the file does not load.
        /// </summary>
        private ISetpointsCollection Open(string fileName, string referenceName, bool replace)
        {
            if (replace)
            {
                CloseByReference(referenceName);
            }
            else
            {
                referenceName = MakeUnique(referenceName, new List<ISetpointsCollection>(_setpointsCollection));
            }

            bool loaded;
            // The constructor reports success through loaded. A collection that fails to load is
            // never added or hooked.
            ISetpointsCollection setpointsCollection = new SetpointsCollection(fileName, referenceName, out loaded);

            if (loaded)
            {
                _setpointsCollection.Add(setpointsCollection);
                Hook(setpointsCollection);

                return setpointsCollection;
            }

            return null;
        }

        /// <summary>
        /// Appends "_1", "_2" and so on to the base name until no collection uses the result. For
        /// example, with "Run" and "Run_1" loaded, "Run" becomes "Run_2". A null list or a free
        /// name is returned unchanged.
        /// </summary>
        private static string MakeUnique(string referenceName, List<ISetpointsCollection> setpointsCollections)
        {
            if (setpointsCollections == null)
            {
                return referenceName;
            }

            var unique = !ContainsCollectionName(referenceName, setpointsCollections);

            if (unique)
            {
                return referenceName;
            }

            int cnt = 1;
            var name = referenceName;

            while (!unique)
            {
                // The suffix is always built on the original name, so the results are "Run_1" and
                // then "Run_2", never "Run_1_2".
                referenceName = String.Format("{0}_{1}", name, cnt++);
                unique = !ContainsCollectionName(referenceName, setpointsCollections);
            }

            return referenceName;
        }

        /// <summary>
        /// Compares reference names ordinally and case-sensitively. A null list counts as
        /// containing nothing.
        /// </summary>
        private static bool ContainsCollectionName(string referenceName, List<ISetpointsCollection> setpointsCollections)
        {
            if (setpointsCollections == null)
            {
                return false;
            }

            foreach (var setpointsCollection in setpointsCollections)
            {
                if (String.Equals(setpointsCollection.ReferenceName, referenceName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes at most the first collection whose file name and reference name both match,
        /// skipping the live collection. It returns whether a match was found.
        /// </summary>
        private bool Close(string fileName, string referenceName)
        {
            var localList = new List<ISetpointsCollection>(_setpointsCollection);
              foreach (var setpointsCollection in localList)
            {
                if (setpointsCollection != null && String.Equals(setpointsCollection.FileName, fileName) &&
                    String.Equals(setpointsCollection.ReferenceName, referenceName) &&
                    setpointsCollection != _activeRecordingSetpointsCollection)
                {
                    // Removal from the list happens in SetpointsCollection_Closed when the
                    // collection raises Closed, not here.
                    setpointsCollection.Close();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like Close, but matches on the reference name only. This lets a newly opened file or a
        /// new live collection take over a name regardless of which file held it.
        /// </summary>
        private bool CloseByReference(string referenceName)
        {
            var localList = new List<ISetpointsCollection>(_setpointsCollection);
            foreach (var setpointsCollection in localList)
            {
                if (setpointsCollection != null && String.Equals(setpointsCollection.ReferenceName, referenceName) &&
                    setpointsCollection != _activeRecordingSetpointsCollection)
                {
                    setpointsCollection.Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Any null along the chain makes the comparison unequal to Online, so a missing
        /// acquisition setup is treated as offline and returns false.
        /// </summary>
        private bool IsDiskLocationOnline()
        {
            var ctrlAcquisitionSystem = CtrlAcquisitionSystemFactory.Create();
            var acquisitionSetup = ctrlAcquisitionSystem?.AcquisitionSetup;
            if (acquisitionSetup?.RecordingSetup?.DiskLocation != CtrlDiskLocation.Online)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps only the file name and extension and places them in the recording manager's
        /// current folder. For example, "a/b/run7.dat" becomes "&lt;current folder&gt;/run7.dat".
        /// </summary>
        private string GetLocalRecordingName(string name)
        {
            var recordingManager = RecordingManagerFactory.Create();
            var fileName = Path.GetFileNameWithoutExtension(name);
            var extension = Path.GetExtension(name);
            var recordingsFolderPath = recordingManager.CurrentFolder.Path;
            return Path.Combine(recordingsFolderPath, fileName + extension);
        }

        /// <summary>
        /// Attaches the Closed handler and the setpoint change handler. Every collection placed in
        /// the list goes through this so that its removal and its changes are tracked; Unhook must
        /// be called before it leaves by any path other than Closed.
        /// </summary>
        private void Hook(ISetpointsCollection setpointsCollection)
        {
            if (setpointsCollection == null)
            {
                return;
            }

            setpointsCollection.Closed += SetpointsCollection_Closed;

            // Setpoints converts implicitly to INotifyCollectionChanged, so a null Setpoints
            // simply skips the change subscription.
            INotifyCollectionChanged notifyCollectionChanged = setpointsCollection.Setpoints;

            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged += OnSetpointsCollectionChanged;
            }
        }

        /// <summary>
        /// Mirrors Hook exactly, so a collection that is hooked and unhooked again keeps no
        /// handlers from this manager.
        /// </summary>
        private void Unhook(ISetpointsCollection setpointsCollection)
        {
            if (setpointsCollection == null)
            {
                return;
            }

            setpointsCollection.Closed -= SetpointsCollection_Closed;

            INotifyCollectionChanged notifyCollectionChanged = setpointsCollection.Setpoints;

            if (notifyCollectionChanged != null)
            {
                notifyCollectionChanged.CollectionChanged -= OnSetpointsCollectionChanged;
            }
        }

        /// <summary>
        /// Shared by the outer list and every hooked collection's setpoints. Any change in either
        /// re-raises the flattened "Setpoints" property.
        /// </summary>
        private void OnSetpointsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyPropertyChanged("Setpoints");
        }

        /// <summary>
        /// Reacts to a collection closing by detaching it and removing it from the list. If it was
        /// the live collection, the field is reset so that the getter builds a new one on next use.
        /// </summary>
        private void SetpointsCollection_Closed(object sender, EventArgs e)
        {
            // If the sender is not an ISetpointsCollection, the cast yields null. Unhook then
            // returns early and Remove finds nothing to remove.
            var setpointsCollection = sender as ISetpointsCollection;

            Unhook(setpointsCollection);

            if (setpointsCollection == _activeRecordingSetpointsCollection)
            {
                _activeRecordingSetpointsCollection = null;
            }

            _setpointsCollection.Remove(setpointsCollection);
        }

        /// <summary>
        /// Closes the collection that belongs to the closed recording. When the "Active" recording
        /// closes while acquisition is idle, the live collection is emptied and put back into the
        /// list so the view shows an empty live entry.
        /// </summary>
        private void RecordingManager_RecordingClosed(string fileName, string referenceName)
        {
            _setpointsCollection?.SuspendNotifications();

            // A missing reference name falls back to the file name without its extension. For
            // example, "rec/Run7.dat" gives "Run7", which matches how the same recording was named
            // on open.
            if (String.IsNullOrEmpty(referenceName))
            {
                referenceName = Path.GetFileNameWithoutExtension(fileName);
            }

            // Close skips the live collection, so the "Active" case is handled separately below.
            Close(fileName, referenceName);

            // _acquisitionSystem is dereferenced without a null check, so this path expects the
            // manager to have been built outside design mode.
            if (String.Equals(referenceName, ACTIVE) &&
                (_acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle) &&
                _activeRecordingSetpointsCollection != null)
            {
                _activeRecordingSetpointsCollection.FileName = String.Empty;
                _activeRecordingSetpointsCollection.ClearSetpoints();
                if (!_setpointsCollection.Contains(_activeRecordingSetpointsCollection))
                {
                    Hook(_activeRecordingSetpointsCollection);
                    _setpointsCollection.Add(_activeRecordingSetpointsCollection);
                }
            }

            _setpointsCollection?.ResumeNotifications();
        }

        /// <summary>
        /// Routes an opened recording either to the live collection or to an ordinary file load.
        /// While acquisition runs, "Active" is shown live from the writable collection. When it is
        /// idle, the live one is taken out and the file is loaded from disk under "Active".
        /// </summary>
        private void RecordingManager_RecordingOpenend(string fileName, string referenceName)
        {
            _setpointsCollection?.SuspendNotifications();

            if (String.IsNullOrEmpty(referenceName))
            {
                referenceName = Path.GetFileNameWithoutExtension(fileName);
            }

            if (String.Equals(referenceName, ACTIVE))
            {
                // Closes any file already loaded under "Active" so that only one collection
                // carries the name afterwards.
                CloseByReference(ACTIVE);

                if (_activeRecordingSetpointsCollection == null)
                {
                    // Goes through the interface getter on the singleton, which creates, hooks and
                    // adds the live collection if needed.
                    _activeRecordingSetpointsCollection =
                        (WritableSetpointsCollection) Instance
                            .ActiveRecordingSetpointsCollection;
                }

                if (_activeRecordingSetpointsCollection != null)
                {
                    var diskLocationOnline = IsDiskLocationOnline();

                    // When the disk location is not online, the file name is redirected into the
                    // local recordings folder, so the live collection points at a local file.
                    if (!diskLocationOnline)
                    {
                        fileName = GetLocalRecordingName(fileName);
                    }

                    _activeRecordingSetpointsCollection.FileName = fileName;

                    // A running acquisition keeps the live collection in the list so that new
                    // setpoints appear as they are written.
                    if (_acquisitionSystem.AcquisitionState != CtrlAcquisitionState.Idle)
                    {
                        if (!_setpointsCollection.Contains(_activeRecordingSetpointsCollection))
                        {
                            Hook(_activeRecordingSetpointsCollection);
                            _setpointsCollection.Add(_activeRecordingSetpointsCollection);
                        }
                    }
                    else
                    {
                        // When idle, the live collection is cleared and removed so that it does
                        // not sit beside the loaded file under the same "Active" name.
                        if (_setpointsCollection.Contains(_activeRecordingSetpointsCollection))
                        {
                            Unhook(_activeRecordingSetpointsCollection);
                            _setpointsCollection.Remove(_activeRecordingSetpointsCollection);
                            _activeRecordingSetpointsCollection.ClearSetpoints();
                        }
                        Open(fileName, referenceName, true);
                    }
                }
            }
            else
            {
                // Non-active recordings are always loaded with replace set, so reopening the same
                // reference name swaps the old collection for the new one.
                Open(fileName, referenceName, true);
            }
            _setpointsCollection?.ResumeNotifications();
        }

        /// <summary>
        /// Resets the live collection once when acquisition ends in Done or CompleteError, and
        /// allows the next reset only after the state has been Idle. For example, the sequence
        /// Idle, Running, Done resets once and clears the flag, a repeated Done is ignored, and a
        /// later Idle sets the flag again.
        /// </summary>
        private void AcquisitionSystem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "AcquisitionState":

                    if (_acquisitionSystem.AcquisitionState == CtrlAcquisitionState.CompleteError ||
                        _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Done)
                    {
                        if (_acquisitionStateBecameIdle)
                        {
                            if (_activeRecordingSetpointsCollection != null)
                            {
                                _setpointsCollection?.SuspendNotifications();

                                // The file name is blanked and the setpoints cleared before
                                // closing any loaded "Active" file, so the re-added live
                                // collection starts empty and is not tied to the finished
                                // recording.
                                _activeRecordingSetpointsCollection.FileName = String.Empty;
                                _activeRecordingSetpointsCollection.ClearSetpoints();
                                CloseByReference(ACTIVE);

                                if (!_setpointsCollection.Contains(_activeRecordingSetpointsCollection))
                                {
                                    Hook(_activeRecordingSetpointsCollection);
                                    _setpointsCollection.Add(_activeRecordingSetpointsCollection);
                                }

                                _setpointsCollection?.ResumeNotifications();
                            }
                            // Cleared even when there was no live collection, so one finish event
                            // is consumed either way.
                            _acquisitionStateBecameIdle = false;
                        }
                    }
                    // With the state at Done or CompleteError this leaves the flag false. Only an
                    // Idle state sets it back to true.
                    _acquisitionStateBecameIdle |= _acquisitionSystem.AcquisitionState == CtrlAcquisitionState.Idle;

                    break;
            }
        }

        /// <summary>
        /// Used by Init for the generated collection. Unlike Open, it adds the collection without
        /// renaming it or checking for name clashes, then hooks it and raises "Setpoints".
        /// </summary>
        internal void AddSetpointsCollection(SetpointsCollection setpointsCollection)
        {
            _setpointsCollection.Add(setpointsCollection);

            Hook(setpointsCollection);

            NotifyPropertyChanged("Setpoints");
        }

        /// <summary>
        /// Uses ordinal string equality, so file names that differ in case or separator style count
        /// as different. It is true if any loaded collection matches.
        /// </summary>
        internal bool FileNameExists(string fileName)
        {
            return _setpointsCollection.Any(s => s.FileName == fileName);
        }
    }
}
