/*
 * Keeps the ordered sheet of real-time formula lines for one mainframe, keeps it matched with the
 * text the mainframe stores, and coordinates deploying formula nodes. Edits are batched:
 * StartFormulaUpdate and EndFormulaUpdate nest a counter, and when the outermost End is reached
 * UpdateAndDeployNodesInMainframe applies the queued FormulaChanges, runs the checks that were
 * deferred through the m_b…DuringUpdate flags, and deploys when something asked for it. A second
 * nesting counter, SupressEvents, merges line-change ranges and per-node deployment statuses and
 * replays them when the last suppression is released. Mainframe callbacks arrive through
 * _ICtrlRTFormulaDBEvents, the fieldbus and CAN-out settings events, and the acquisition-state
 * tracker, which holds Initialize back until acquisition is idle. Outcomes reach callers as events
 * and as entries in the problem container.
 */
using Perception.Common;
using Perception.ILO.Engine;
using Perception.Interfaces;
using Perception.Interfaces.RTFormulas;
using Perception.RTFormulaDatabase.Properties;
using Perception.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using static Perception.Common.UpdatePerformanceManager;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Serialization writes only the sheet, through GetObjectData, as the non-empty formulas plus
    /// their line numbers. Every other field is NonSerialized and is rebuilt by the deserialization
    /// constructor, which runs the field initializers and Clear again.
    /// </summary>
    [Serializable]
    public class RTFormulas : ISerializable, IEnumerable,
                              IDisposable,
                              _ICtrlRTFormulaDBEvents,
                              IProblemProvider,
                              IProblemProviderOwner,
                              IFormulas
    {
        /// <summary>
        /// ValidateEndOfList pads m_Formulas with empty formulas until at least this many lines
        /// exist. A new or cleared sheet therefore has 20 lines, and Delete never leaves fewer than
        /// 20.
        /// </summary>
        private const Int32 MIN_FORMULA_COUNT = 20;

        /// <summary>
        /// ReportProblem reports at most one of these three problem types at a time. A failed
        /// deployment takes priority over a parse error, and a parse error over a parse warning.
        /// </summary>
        private const ProblemType DeploymentProblem = (ProblemType)0x02000800;
        private const ProblemType ParseErrorProblem = (ProblemType)0x02000801;
        private const ProblemType ParseWarningProblem = (ProblemType)0x01000802;

        /// <summary>
        /// Holds the built-in constants Pi and e created by InitializeSystemFormulas. They live
        /// outside m_Formulas, so they take up no sheet line, and Dispose disposes them together
        /// with the sheet formulas.
        /// </summary>
        [NonSerialized]
        internal List<RTFormula> m_SystemFormulas = new List<RTFormula>();
        /// <summary>
        /// The sheet itself: index i holds line i + 1. It is guarded by m_FormulasLock, and most
        /// readers work on a snapshot from GetRTFormulas rather than on the live list. It is null
        /// only until the first Clear call in the constructor.
        /// </summary>
        internal List<RTFormula> m_Formulas;
        [NonSerialized]
        ProblemContainer m_ProblemContainer;
        /// <summary>
        /// Guards the double-checked test in Initialize, so that two threads can't both run
        /// InitializeRTFDB for the same pending state.
        /// </summary>
        [NonSerialized]
        private Object m_Lock = new Object();

        [NonSerialized]
        private Object m_FormulasLock = new Object();

        /// <summary>
        /// GenerateFormulaID hands out this value and then increments it. The first ID is 10001,
        /// the next 10002, and so on. The field isn't serialized, so a deserialized instance starts
        /// again at 10001.
        /// </summary>
        [NonSerialized]
        private int m_NextFormulaID = 10001;

        [NonSerialized]
        private IRTFormulaDBWrapper m_Mainframe;

        /// <summary>
        /// Unitialized until the first Initialize. Busy when that Initialize ran during
        /// acquisition, where only the sheet text was read. Idle after a full initialization that
        /// also cleared the mainframe nodes.
        /// </summary>
        private enum InitState{Unitialized, Busy, Idle}

        [NonSerialized]
        private InitState _initializationState = InitState.Unitialized;

        private InitState InitializationState
        {
            get { return _initializationState; }
            // InitializationChanged is raised only when Initializated actually flips, which means
            // entering or leaving Idle. A move from Unitialized to Busy raises nothing, because
            // both states count as not initialized.
            set
            {
                if (_initializationState == value)
                    return;
                bool oldInit = Initializated;
                _initializationState = value;
                bool newInit = Initializated;
                if (oldInit != newInit)
                {
                    if(InitializationChanged != null)
                        InitializationChanged(this, newInit);
                }
            }
        }

        /// <summary>
        /// True only in the Idle state, the same test that IsInitialized makes.
        /// </summary>
        public bool Initializated { get { return _initializationState == InitState.Idle; } }

        [NonSerialized]
        private CtrlMainFrame _mainframe;

        [NonSerialized]
        private CtrlNonAcqModule _CANOutAdapter;

        [NonSerialized]
        private IRTFSourcesManaged m_Sources;

        [NonSerialized]
        private IProblemProviderOwner m_ProblemProviderParent;

        [NonSerialized]
        private Object m_NrOfFormulaUpdatesBusyLock = new Object();

        /// <summary>
        /// Holds the reason from the most recent deployment-finished callback that arrived while a
        /// deployment was pending, an update pass was running, or events were suppressed. The
        /// update loop replays it when a pass does not deploy, and DeployNodes discards it because
        /// a new deployment reports its own finish.
        /// </summary>
        [NonSerialized]
        private CtrlRTFormulaDBDeploymentReason? m_DeploymentReasonSupressed;

        /// <summary>
        /// The status paired with m_DeploymentReasonSupressed. The two are written and cleared
        /// together under m_objSupress, and a replay needs both to be non-null.
        /// </summary>
        [NonSerialized]
        private CtrlRTFormulaDBResult? m_DeploymentStatusSupressed;

        /// <summary>
        /// Incremented by each DeployNodes call and decremented by each deployment-finished
        /// callback whose reason is Formulas. The public event fires only when the counter reaches
        /// zero. For example, two deployments bring it to 2; the first finish brings it to 1 with
        /// no event, and the second brings it to 0 and fires the event.
        /// </summary>
        [NonSerialized]
        int m_DeploymentCounter;

        /// <summary>
        /// Pending per-formula changes, guarded by m_DeployLock. EndFormulaUpdate removes an equal
        /// entry before adding, so each FormulaChanges object appears once, at its latest position.
        /// </summary>
        [NonSerialized]
        List<RTFormula.FormulaChanges> m_lstFormulasToUpdate = new List<RTFormula.FormulaChanges>();
        /// <summary>
        /// Nesting depth of StartFormulaUpdate and EndFormulaUpdate pairs. While it is above zero,
        /// FormulaUpdateBusy is true and the Check and Renumber methods only raise their
        /// DuringUpdate flags.
        /// </summary>
        [NonSerialized]
        int m_NrOfFormulaUpdatesBusy;

        [NonSerialized]
        Object m_DeployLock = new Object();
        /// <summary>
        /// Set when a queued change or a caller asks for a redeploy. DeployNodes clears it only
        /// when it actually calls the mainframe, so a skipped deployment stays pending.
        /// </summary>
        [NonSerialized]
        bool m_bDeployNodes;
        /// <summary>
        /// True while UpdateAndDeployNodesInMainframe is looping. A second call that comes in
        /// during this time only raises m_bUpdateAndDeployAgain, so one thread runs the loop at a
        /// time.
        /// </summary>
        [NonSerialized]
        bool m_bUpdating;
        /// <summary>
        /// Asks the running update loop for one more pass. It is also read as a sign that
        /// deployment should wait for that later pass.
        /// </summary>
        [NonSerialized]
        bool m_bUpdateAndDeployAgain;
        [NonSerialized]
        CtrlRTFormulaDBResult m_DeploymentStatus;

        /// <summary>
        /// Cached results of the matching Publish…AllowedInternal checks. Each one is refreshed
        /// only by its Check method, and the internal properties expose it without recomputing.
        /// </summary>
        [NonSerialized]
        bool m_PublishToEtherCATAllowed = true;

        [NonSerialized]
        bool m_PublishToCANAllowed = true;

        [NonSerialized]
        bool m_PublishToGENDAQAPIAllowed = true;

        [NonSerialized]
        bool m_PublishToXCPonEthernetAllowed = true;

        /// <summary>
        /// Computed lazily on first use once a mainframe is known. After that the cached value is
        /// reused, and nothing in this class sets it back to null.
        /// </summary>
        [NonSerialized]
        Nullable<bool> m_EtherCATCardAvailable;
        [NonSerialized]
        Nullable<bool> m_CANOutAdapterAvailable;

        /// <summary>
        /// The last EtherCAT configuration mode that CheckMaxAllowedEtherCATOutputs accepted. While
        /// it is null, PublishToEtherCATAllowedInternal returns the cached flag instead of
        /// counting.
        /// </summary>
        [NonSerialized]
        Nullable<CtrlFieldBusConfigurationMode> m_EtherCATConfigMode;

        /// <summary>
        /// Each DuringUpdate flag records that its Check or Renumber method was called while an
        /// update was busy. The update loop clears the flag and then runs the real work once.
        /// </summary>
        [NonSerialized]
        bool m_bCheckPublishToEtherCATAllowedDuringUpdate;

        [NonSerialized]
        bool m_bCheckPublishToCANAllowedDuringUpdate;

        [NonSerialized]
        bool m_bCheckPublishToGENDAQAPIAllowedDuringUpdate;

        [NonSerialized]
        bool m_bCheckPublishToXCPonEthernetAllowedDuringUpdate;

        /// <summary>
        /// True when the mainframe is believed not to match the sheet. The DeploymentStatus getter
        /// turns an Ok status into NotDeployed while this is set.
        /// </summary>
        [NonSerialized]
        bool m_bOutOfSync;

        [NonSerialized]
        bool m_bCheckFunctionParameterDeploymentDuringUpdate;

        [NonSerialized]
        bool m_bErrorStatusUpdateChangedDuringUpdate;

        [NonSerialized]
        bool m_bRenumberEtherCATIndexesDuringUpdate;

        [NonSerialized]
        bool m_bRenumberCANMessageIndexesDuringUpdate;

        [NonSerialized]
        bool m_bDisposing;

        [NonSerialized]
        bool m_bDisposed;

        /// <summary>
        /// Records a range of changed lines. The constructor makes sure EndLine is at least
        /// StartLine, so (5, 3) is stored as 5..5.
        /// </summary>
        private class LineChangedInfo
        {
            public LineChangedInfo(int start, int end)
            {
                StartLine = start;
                EndLine = Math.Max(start, end);
            }

            public int StartLine { get; set; }
            public int EndLine { get; set; }

            /// <summary>
            /// Widens this range to cover both ranges. For example, 5..5 combined with 2..4 gives
            /// 2..5. A null argument leaves the range as it is, which lets the first suppressed
            /// change start a new range.
            /// </summary>
            internal void Add(LineChangedInfo info)
            {
                if (info != null)
                {
                    StartLine = Math.Min(StartLine, info.StartLine);
                    EndLine = Math.Max(EndLine, info.EndLine);
                }

            }
        }
        /// <summary>
        /// Merged range of line-text changes collected while events are suppressed. SupressEvents
        /// fires it as a single LinesChanged call on the last release.
        /// </summary>
        [NonSerialized]
        LineChangedInfo m_LineChangedInfo;
        [NonSerialized]
        LineChangedInfo m_LinePropertiesChangedInfo;
        /// <summary>
        /// Nesting depth of SupressEvents. A release with the depth already at zero is clamped back
        /// to zero and still counts as a full release.
        /// </summary>
        [NonSerialized]
        int m_nSupressCounter;
        [NonSerialized]
        Object m_objSupress = new Object();
        /// <summary>
        /// Set when the mainframe reported that all text lines were cleared while events were
        /// suppressed. The last release then runs Resync instead of firing the collected line
        /// ranges.
        /// </summary>
        [NonSerialized]
        bool m_bTextLinesCleared;
        /// <summary>
        /// Latest deployment status per node ID received while events were suppressed. A later
        /// status for the same node replaces the earlier one, and the dictionary is drained when
        /// suppression ends.
        /// </summary>
        [NonSerialized]
        Dictionary<int, NodeStatus> m_dicNodesDeferedDeploymentStatus = new Dictionary<int, NodeStatus>();
        [NonSerialized]
        bool _parseError;
        [NonSerialized]
        bool _parseWarning;
        /// <summary>
        /// Child problem providers added to this owner. GetChildProblemProviders hands them out,
        /// and duplicates are rejected when they are added.
        /// </summary>
        [NonSerialized]
        List<IProblemProvider> m_lstLocalProviders = new List<IProblemProvider>();
        [NonSerialized]
        IAcquisitionState m_AcquisitionState;

        /// <summary>
        /// Line events carry a 1-based start and end line. While events are suppressed they are
        /// merged into one range for each event kind.
        /// </summary>
        public event RTLinesChangedEvent LinesChanged;
        public event RTLinesChangedEvent LinesPropertiesChanged;
        public event RTErrorStatusChangedEvent ErrorStatusChanged;
        public event RTDeploymentFinishedEvent FormulasDeploymentFinished;
        public event RTBooleanEvent InitializationChanged;
        public event RTStorageInfoChangedEvent StorageInfoChanged;
        public event RTBooleanEvent ParseErrorChanged;
        public event RTBooleanEvent ParseWarningChanged;

        internal delegate void VoidDelegate();

        /// <summary>
        /// The order of these steps matters. DeploymentStatus is set while m_Formulas is still null
        /// and no problem container exists; since Ok leaves OutOfSync at its default false, no
        /// DeploymentFinished runs yet. Clear, run last, builds the 20 padded lines. The
        /// constructor does not initialize from the mainframe by itself.
        /// </summary>
        internal RTFormulas(IRTFormulaDBWrapper mf, IRTFSourcesManaged sources, IProblemProviderOwner parentProblemProviderOwner = null, IAcquisitionState acqState = null)
        {
            DeploymentStatus = CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
            m_Formulas = null;
            m_Mainframe = mf;
            m_Sources = sources;
            m_AcquisitionState = acqState;
            // Without an injected tracker, a default one is built on the mainframe wrapper, so
            // IsIdle normally reflects the real acquisition state.
            if (m_AcquisitionState == null)
                m_AcquisitionState = new RTFDBAcquisitionStateTracker(mf);
            // When acquisition is busy, initialization is postponed until the tracker reports
            // idle. When it is already idle, the owner is expected to call Initialize.
            if (!IsIdle)
                m_AcquisitionState.AcquisitionStateChanged += OnAcquisitionStateChanged;
            m_ProblemContainer = new ProblemContainer(this, "RTFormulas");
            m_ProblemProviderParent = parentProblemProviderOwner;
            if (m_ProblemProviderParent != null)
                m_ProblemProviderParent.AddChildProblemProvider(this);
            // Subscribed for the whole lifetime of the object so that problems held back during
            // deferred updates are reported when the batch ends. Dispose removes the handler.
            UpdatePerformanceManager.EndDeferUpdates += UpdatePerformanceManager_EndDeferUpdates;
            Clear();
        }
        /// <summary>
        /// Runs Initialize once, on the first change that leaves acquisition idle. The handler
        /// unsubscribes itself before initializing, so later state changes don't reinitialize.
        /// </summary>
        private void OnAcquisitionStateChanged(AcquisitionState newState)
        {
            // wait for idle state
            if (!IsIdle)
                return;

            m_AcquisitionState.AcquisitionStateChanged -= OnAcquisitionStateChanged;
            Initialize();
        }

        /// <summary>
        /// Uses double-checked locking on m_Lock, so concurrent callers initialize at most once for
        /// a given state. A Busy instance can later be upgraded to Idle by calling Initialize again
        /// once acquisition is idle. An unknown acquisition state leaves the state unchanged.
        /// </summary>
        public void Initialize()
        {
            var state = AcquisitionState.Idle;
            if(m_AcquisitionState != null)
                state = m_AcquisitionState.CurrentState;

            if(InitializationState != InitState.Idle)
            {
                lock(m_Lock)
                {
                    if(InitializationState != InitState.Idle)
                    {
                        switch(state)
                        {
                            // In the idle case, nodes are cleared, the text is reloaded, the
                            // fieldbus and CAN handlers are attached, and deployment statuses are
                            // requested again. Only this path reaches InitState.Idle.
                            case AcquisitionState.Idle:
                                InitializeRTFDB(true);
                                InitializationState = InitState.Idle;
                                break;
                            // During acquisition, only the stored text is read. The instance stays
                            // Busy, so Initializated remains false and a later Initialize can
                            // still complete the setup.
                            case AcquisitionState.NotIdle:
                                InitializeRTFDB(false);
                                InitializationState = InitState.Busy;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        public bool IsInitialized
        {
            get
            {
                return (InitializationState == InitState.Idle);
            }
        }
        /// <summary>
        /// With no tracker, the instance is treated as idle.
        /// </summary>
        internal bool IsIdle
        {
            get
            {
                var state = AcquisitionState.Idle;
                if (m_AcquisitionState != null)
                    state = m_AcquisitionState.CurrentState;
                return state == AcquisitionState.Idle;
            }
        }
        public IRTFormulaDBWrapper MainFrame
        {
            get
            {
                return m_Mainframe;
            }
        }

        internal IRTFSourcesManaged Sources
        {
            get
            {
                return m_Sources;
            }
        }
        /// <summary>
        /// Not synchronized. It returns the current value and moves to the next one, for example
        /// 10001 and then 10002.
        /// </summary>
        internal int GenerateFormulaID()
        {
            return m_NextFormulaID++;
        }

        /// <summary>
        /// Every call must be matched by an EndFormulaUpdate call. Otherwise the counter stays
        /// above zero, FormulaUpdateBusy stays true, and the deferred checks and the deployment
        /// never run.
        /// </summary>
        public void StartFormulaUpdate()
        {
            lock (m_NrOfFormulaUpdatesBusyLock)
            {
                m_NrOfFormulaUpdatesBusy++;
            }
        }

        internal bool FormulaUpdateBusy
        {
            get
            {
                lock (m_NrOfFormulaUpdatesBusyLock)
                {
                    return m_NrOfFormulaUpdatesBusy > 0;
                }
            }
        }

        public void EndFormulaUpdate(Boolean deployNodes = false)
        {
            EndFormulaUpdate(deployNodes, null);
        }

        /// <summary>
        /// The change is queued before the counter is decremented, so the outermost End always
        /// finds it in the queue. For example, Start, Start, End(true), End: the first End leaves
        /// the count at 1, records deployNodes and returns; the second End reaches 0 and runs the
        /// update loop.
        /// </summary>
        internal void EndFormulaUpdate(Boolean bDeployNodes, RTFormula.FormulaChanges formulaSettings = null)
        {
            lock (m_DeployLock)
            {
                // Re-queuing the same FormulaChanges moves it to the end of the queue, so it is
                // processed once, after any changes queued before it.
                if (formulaSettings != null)
                {
                    if (m_lstFormulasToUpdate.Contains(formulaSettings))
                        m_lstFormulasToUpdate.Remove(formulaSettings);

                    m_lstFormulasToUpdate.Add(formulaSettings);
                }
            }

            lock (m_NrOfFormulaUpdatesBusyLock)
            {
                // An unmatched End raises the assertion but then falls through to the update loop,
                // because only a positive counter can cause the early return.
                percLib32.PERC_ASSERT(m_NrOfFormulaUpdatesBusy > 0, string.Format("Unexpected EndDeploymentToMainframe method call"), percLib32.PercSeverity.ASSERT_FAILURE);
                if (m_NrOfFormulaUpdatesBusy > 0)
                {
                    m_NrOfFormulaUpdatesBusy--;
                    m_bDeployNodes |= bDeployNodes;
                    if (m_NrOfFormulaUpdatesBusy > 0)
                        return;
                }
            }

            UpdateAndDeployNodesInMainframe();
        }

        /// <summary>
        /// Only one thread at a time runs this loop. A call during a running pass only requests
        /// another pass. Each pass takes a snapshot of the queue under m_DeployLock, so formulas
        /// can queue new changes while earlier ones are applied, and the loop ends only when a pass
        /// finishes with no further request.
        /// </summary>
        private void UpdateAndDeployNodesInMainframe()
        {
            ReadOnlyCollection<RTFormula.FormulaChanges> lstFormulasToUpdate;
            lock (m_DeployLock)
            {
                if (m_bUpdating)
                {
                    m_bUpdateAndDeployAgain = true;
                    return;
                }
                m_bUpdating = true;
                // The queue is copied and emptied under the lock. Changes queued during processing
                // go into the empty list and are picked up by the next pass.
                lstFormulasToUpdate = new ReadOnlyCollection<RTFormula.FormulaChanges>(new List<RTFormula.FormulaChanges>(m_lstFormulasToUpdate));
                m_lstFormulasToUpdate.Clear();
            }
            Boolean bTryAgain = true;
            while(bTryAgain)
            {
                // A formula marked for disposal always forces a deployment. A channel update
                // forces one only when PerformUpdateChannel returns true. Formulas that are
                // already disposing are skipped, so late changes to them are dropped.
                foreach (RTFormula.FormulaChanges fc in lstFormulasToUpdate)
                {
                    if (fc.Formula != null)
                    {
                        if (fc.DisposeFormula)
                        {
                            fc.Formula.Dispose(false);
                            m_bDeployNodes = true;
                        }
                        else if (!fc.Formula.IsDisposedOrDisposing)
                        {
                            if (fc.UpdateChannel)
                                m_bDeployNodes |= fc.Formula.PerformUpdateChannel();

                            if (fc.ScalarValue.HasValue)
                                fc.Formula.PerformSetScalarValue(fc.ScalarValue.Value);
                        }
                    }
                }

                // The counter is back at zero at this point, so the deferred methods below
                // normally do their work now instead of raising their flags again.
                if (m_bRenumberEtherCATIndexesDuringUpdate)
                {
                    m_bRenumberEtherCATIndexesDuringUpdate = false;
                    RenumberEtherCATIndexes();
                }

                if(m_bRenumberCANMessageIndexesDuringUpdate)
                {
                    m_bRenumberCANMessageIndexesDuringUpdate = false;
                    RenumberCANMessageIndexes();
                }

                if (m_bCheckPublishToEtherCATAllowedDuringUpdate)
                {
                    m_bCheckPublishToEtherCATAllowedDuringUpdate = false;
                    CheckPublishToEtherCATAllowed();
                }

                if (m_bCheckPublishToCANAllowedDuringUpdate)
                {
                    m_bCheckPublishToCANAllowedDuringUpdate = false;
                    CheckPublishToCANAllowed();
                }

                if (m_bCheckPublishToGENDAQAPIAllowedDuringUpdate)
                {
                    m_bCheckPublishToGENDAQAPIAllowedDuringUpdate = false;
                    CheckPublishToGENDAQAPIAllowed();
                }

                if (m_bCheckPublishToXCPonEthernetAllowedDuringUpdate)
                {
                    m_bCheckPublishToXCPonEthernetAllowedDuringUpdate = false;
                    CheckPublishToXCPonEthernetAllowed();
                }

                if (m_bCheckFunctionParameterDeploymentDuringUpdate)
                {
                    m_bCheckFunctionParameterDeploymentDuringUpdate = false;
                    CheckFunctionParameterDeployment();
                }

                if(m_bErrorStatusUpdateChangedDuringUpdate)
                {
                    m_bErrorStatusUpdateChangedDuringUpdate = false;
                    CheckParseErrorAndWarning();
                }

                // When another pass has already been requested, the deployment is skipped here.
                // m_bDeployNodes stays true, so the next pass deploys once with all the newest
                // changes.
                if (m_bDeployNodes)
                {
                    bool bUpdateAndDeployAgain = false;
                    lock (m_DeployLock)
                    {
                        bUpdateAndDeployAgain = !m_bUpdateAndDeployAgain;
                    }
                    if (bUpdateAndDeployAgain)
                    {
                        DeployNodes();
                    }
                }
                else
                {
                    // No deployment happened in this pass, so a finish notification held back
                    // earlier is replayed here, with the event enabled, so that formulas and
                    // listeners still see it.
                    CtrlRTFormulaDBDeploymentReason? reasonSupressed = null;
                    CtrlRTFormulaDBResult? statusSupressed = null;
                    lock (m_objSupress)
                    {
                        reasonSupressed = m_DeploymentReasonSupressed;
                        m_DeploymentReasonSupressed = null;
                        statusSupressed = m_DeploymentStatusSupressed;
                        m_DeploymentStatusSupressed = null;
                    }
                    if (reasonSupressed != null && statusSupressed != null)
                        DeploymentFinished(reasonSupressed.Value, statusSupressed.Value, true);
                }

                // m_bUpdating is cleared only when no further pass was requested. A request that
                // arrives after this lock is released starts a fresh loop.
                lock (m_DeployLock)
                {
                    bTryAgain = m_bUpdateAndDeployAgain;
                    m_bUpdateAndDeployAgain = false;
                    if (bTryAgain)
                    {
                        lstFormulasToUpdate = new ReadOnlyCollection<RTFormula.FormulaChanges>(new List<RTFormula.FormulaChanges>(m_lstFormulasToUpdate));
                        m_lstFormulasToUpdate.Clear();
                    }
                    else
                    {
                        m_bUpdating = false;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while disposing or during acquisition, and m_bDeployNodes then stays set
        /// for a later attempt. The status that the mainframe returns is stored, which may change
        /// OutOfSync and so raise a System-reason DeploymentFinished.
        /// </summary>
        internal void DeployNodes()
        {
            if (DisposedOrDisposing)
                return;

            if (!IsIdle)
                return;
            // Any finish notification held back earlier belongs to an older deployment, so it is
            // dropped. This deployment reports its own finish through RTFDBDeploymentFinished.
            lock (m_objSupress)
            {
                m_DeploymentReasonSupressed = null;
                m_DeploymentStatusSupressed = null;
            }
            m_bDeployNodes = false;
            // The counter is incremented before the mainframe call, so a finish callback that
            // arrives during the call already finds a matching count.
            Interlocked.Increment(ref m_DeploymentCounter);
            var result = MainFrame.DeployNodes();
            DeploymentStatus = result;
        }

        /// <summary>
        /// The getter reports NotDeployed whenever the sheet is out of sync while the stored result
        /// is Ok. The private setter derives OutOfSync from the new value, so storing a non-Ok
        /// result marks the sheet out of sync, and storing Ok marks it in sync.
        /// </summary>
        public CtrlRTFormulaDBResult DeploymentStatus
        {
            get
            {
                if (OutOfSync && m_DeploymentStatus == CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok)
                    return CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_NotDeployed;
                return m_DeploymentStatus;
            }
            private set
            {
                m_DeploymentStatus = value;
                OutOfSync = m_DeploymentStatus != CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
            }
        }

        void InvokeMTA(VoidDelegate target)
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                IAsyncResult ar = target.BeginInvoke(null, "");
                target.EndInvoke(ar);
            }
            else
                target();
        }

        /// <summary>
        /// The whole run sits inside one update bracket and one suppression level. In the finally
        /// block, suppression is released first, so the merged line events and the deferred
        /// statuses fire, and then EndFormulaUpdate runs the deferred checks and any deployment.
        /// The idle flag selects between clearing and reading.
        /// </summary>
        void InitializeRTFDB(bool Idle)
        {
            try
            {
                StartFormulaUpdate();
                SupressEvents(true);
                _mainframe = RTFormulasManager.Instance.GetMainframe(this);

                // The not-idle path reads the text only and forces an Ok status. It skips clearing
                // the nodes, attaching the fieldbus and CAN handlers, and resending statuses.
                if (!Idle)
                {
                    GetFormulaSheetContentsFromMF();
                    DeploymentStatus = CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
                    return;
                }
                CtrlRTFormulaDBResult result;
                if (Idle)
                {
                    // On the idle path, all mainframe nodes are cleared before the text is read
                    // back. A failure marks the sheet out of sync.
                    result = ClearAllNodes();
                }
                else
                {
                    result = CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok;
                }

                result = GetFormulaSheetContentsFromMF();

                if (_mainframe != null)
                {
                    // Removing the handler before adding it keeps exactly one subscription when
                    // Resync runs this method again.
                    _mainframe.FieldBusSettingsChanged -= mainframe_FieldBusSettingsChanged;
                    _mainframe.FieldBusSettingsChanged += mainframe_FieldBusSettingsChanged;
                    CtrlFieldBusConfigurationMode ConfigMode;
                    double MinimumLatency;
                    bool OverrideLatency;
                    double UserDefinedLatency;
                    bool OverrideNaN;
                    double UserDefinedNaN;
                    // Reads the current EtherCAT fieldbus settings. Only the configuration mode is
                    // used, to check whether the published formulas still fit.
                    _mainframe.GetFieldBusSettings(CtrlFieldBusSettingItem.CtrlFieldBusSettings_EtherCAT, out ConfigMode, out MinimumLatency, out OverrideLatency, out UserDefinedLatency, out OverrideNaN, out UserDefinedNaN);
                    // This may open a blocking Yes/No dialog when more formulas publish to
                    // EtherCAT than the mode allows.
                    CheckMaxAllowedEtherCATOutputs(ConfigMode);
                    // The update counter is raised at this point, so this call only sets its
                    // DuringUpdate flag. The real check runs in the EndFormulaUpdate in the
                    // finally block.
                    CheckPublishToEtherCATAllowed();

                    // The CAN-out handler is moved from any previous adapter to the current one,
                    // so settings changes from a replaced adapter are no longer received.
                    if (_CANOutAdapter != null)
                        _CANOutAdapter.CANOutSettingsChanged -= CANOutAdapter_CANOutSettingsChanged;
                    _CANOutAdapter = _mainframe.CANOutAdapter;
                    if (_CANOutAdapter != null)
                        _CANOutAdapter.CANOutSettingsChanged += CANOutAdapter_CANOutSettingsChanged;
                    CheckPublishToCANAllowed();
                }
                // Asks the mainframe to report node statuses again. Any that arrive while events
                // are still suppressed are stored by DeferedDeploymentStatus and applied when
                // suppression ends.
                result = this.ResendDeploymentStatuses();
            }
            finally
            {
                SupressEvents(false);
                EndFormulaUpdate();
            }
        }

        void InitializeSystemFormulas()
        {
            //Necessary to delete all system formulas at once, because perhaps another system formula is using it
            for (Int32 i = 0; i < m_SystemFormulas.Count; i++)
            {
                // Every existing system constant is disposed before the list is cleared, and only
                // then are Pi and e created again.
                RTFormula systemFormula = m_SystemFormulas[i];
                if (systemFormula != null)
                    systemFormula.Dispose(true);
            }
            m_SystemFormulas.Clear();

            // Each constant's value is written as the text form of the computed double:
            // Math.Acos(-1) for Pi and Math.Exp(1) for e.
            RTSystemConstant Pi = new RTSystemConstant(this, 1, 900);
            Pi.Expression = Math.Acos(-1).ToString();
            Pi.Name = "Pi";
            m_SystemFormulas.Add(Pi);
            RTSystemConstant e = new RTSystemConstant(this, 1, 901);
            e.Expression = Math.Exp(1).ToString();
            e.Name = "e";
            m_SystemFormulas.Add(e);
        }

        /// <summary>
        /// Cached after the first call that has a mainframe. Without a mainframe nothing is cached
        /// and the result is false, so a later call checks again.
        /// </summary>
        internal bool EtherCATCardAvailable()
        {
            if (m_EtherCATCardAvailable != null)
                return m_EtherCATCardAvailable.Value;

            if(_mainframe != null)
            {
                m_EtherCATCardAvailable =  _mainframe.EtherCATCard != null && _mainframe.EtherCATCard.Enabled;
            }

            return m_EtherCATCardAvailable != null && m_EtherCATCardAvailable.Value;
        }

        internal bool CANOutAdapterAvailable()
        {
            if (m_CANOutAdapterAvailable != null)
                return m_CANOutAdapterAvailable.Value;

            if (_mainframe != null)
            {
                m_CANOutAdapterAvailable = _mainframe.CANOutAdapter != null && _mainframe.CANOutAdapter.Enabled;
            }

            return m_CANOutAdapterAvailable != null && m_CANOutAdapterAvailable.Value;
        }
        /// <summary>
        /// Not cached: each call asks the mainframe for the feature, and the result is false when
        /// there is no mainframe.
        /// </summary>
        internal bool GENDAQAPIPresent()
        {
            // in an not-idle state, the GENDAQAPI was not available. its a bit counterintuitive but to maintain backwards compatibility
            // we will assume that the GENDAQAPI is missing when in startup/shutdown state.
            return _mainframe != null && _mainframe.GetFeatureEnabled(CtrlMainFrameFeature.CtrlMainFrameFeature_GENDAQ_API);
        }

        internal bool XCPonEthernetPresent()
        {
            return _mainframe != null && _mainframe.GetFeatureEnabled(CtrlMainFrameFeature.CtrlMainFrameFeature_XCPonEthernet);
        }

        /// <summary>
        /// Reacts only when the change mask includes the EtherCAT bit. It first checks whether the
        /// published formulas still fit the new mode, and then refreshes the EtherCAT publish flag.
        /// </summary>
        void mainframe_FieldBusSettingsChanged(object sender, CtrlFieldBusSettingItem Mask,
                                               CtrlFieldBusConfigurationMode ConfigMode, double MinimumLatency,
                                               bool OverrideLatency, double UserDefinedLatency,
                                               bool OverrideNaN, double UserDefinedNaN)
        {
            if ((Mask & CtrlFieldBusSettingItem.CtrlFieldBusSettings_EtherCAT) == CtrlFieldBusSettingItem.CtrlFieldBusSettings_EtherCAT)
            {
                CheckMaxAllowedEtherCATOutputs(ConfigMode);
                CheckPublishToEtherCATAllowed();
            }
        }

        /// <summary>
        /// Only a change of the automatic index start leads to renumbering. Other CAN-out settings
        /// in the mask are ignored here.
        /// </summary>
        private void CANOutAdapter_CANOutSettingsChanged(object sender, CtrlCANOutSettingItem mask, CtrlCANBusMode CANMode, double UpdateRate, CtrlCANBusEndianMode Endianness, int AutomaticIndexStart, bool Enabled, int CtrlMsgID, int EventMsgID)
        {
            if((mask & CtrlCANOutSettingItem.CtrlCANOutSetting_AutomaticIndexStart) == CtrlCANOutSettingItem.CtrlCANOutSetting_AutomaticIndexStart)
            {
                RenumberCANMessageIndexes();
            }
        }

        /// <summary>
        /// Returns the cached result. CheckPublishToEtherCATAllowed refreshes it, and callers read
        /// it without triggering a recount.
        /// </summary>
        internal bool PublishToEtherCATAllowed
        {
            get
            {
                return m_PublishToEtherCATAllowed;
            }
        }

        /// <summary>
        /// The comparison is strict, so publishing is allowed only while there is room for one more
        /// formula. With a limit of 10, a count of 9 gives true and a count of 10 gives false.
        /// </summary>
        internal bool PublishToEtherCATAllowedInternal()
        {
            // Until a configuration mode has been accepted, the last cached flag is kept, which is
            // true at start.
            if (m_EtherCATConfigMode == null)
                return m_PublishToEtherCATAllowed;
            if (!EtherCATCardAvailable())
                return false;
            Int32 iMaxEtherCATOneBasedObjectID = (Int32)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(m_EtherCATConfigMode.Value);

            Int32 iMaxUsedNr = GetMaxUsedEtherCATOneBasedObjectID();
            return iMaxUsedNr < iMaxEtherCATOneBasedObjectID;
        }
        /// <summary>
        /// Every Check method follows the same pattern: skip when disposing, defer while an update
        /// is busy, and recompute the flag. Only when the flag changes are the formulas that do not
        /// publish notified through FireFormulaPropertiesChanged, under suppression, so their
        /// property events merge into one range.
        /// </summary>
        void CheckPublishToEtherCATAllowed()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToEtherCATAllowedDuringUpdate = true;
                return;
            }
            bool bOldPublishToEtherCATAllowed = m_PublishToEtherCATAllowed;
            m_PublishToEtherCATAllowed = PublishToEtherCATAllowedInternal();
            if (bOldPublishToEtherCATAllowed == m_PublishToEtherCATAllowed)
                return;

            SupressEvents(true);
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (!formula.PublishToEtherCAT)
                        formula.FireFormulaPropertiesChanged();
                }
            }
            SupressEvents(false);
        }

        /// <summary>
        /// Returns a count, not the highest ID: the number of formulas that publish to EtherCAT and
        /// whose result type allows it. The callers compare this count with the limit for the
        /// configuration mode.
        /// </summary>
        private int GetMaxUsedEtherCATOneBasedObjectID()
        {
            int iMaxUsedNr = 0;
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                        iMaxUsedNr++;
                }
            }
            return iMaxUsedNr;
        }

        /// <summary>
        /// Accepts the mode when the count fits, using &lt;= here while
        /// PublishToEtherCATAllowedInternal uses a strict &lt;. Otherwise the user is asked. Yes
        /// stops publishing for every formula whose ID is above the limit and then accepts the
        /// mode. No writes back the last accepted mode, or InputModule if none was accepted yet, so
        /// the new mode is rejected.
        /// </summary>
        void CheckMaxAllowedEtherCATOutputs(CtrlFieldBusConfigurationMode configMode)
        {
            Int32 iMaxEtherCATOneBasedObjectID = (Int32)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(configMode);
            Int32 iMaxUsedNr = GetMaxUsedEtherCATOneBasedObjectID();
            if (iMaxUsedNr <= iMaxEtherCATOneBasedObjectID)
            {
                m_EtherCATConfigMode = configMode;
                return;
            }
            String Caption = Resources.IDS_ETHERCAT_EXCEEDED_CAPTION;
            String Message = String.Format(Resources.IDS_ETHERCAT_EXCEEDED_MESSAGE, Environment.NewLine);
            DialogResult dr = PerceptionMessageBox.Show(null, Message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            if (dr == DialogResult.Yes)
            {
                StartFormulaUpdate();
                List<RTFormula> lstChangedFormulas = new List<RTFormula>();
                // Only formulas with an ID above the limit are collected. A formula with no ID
                // compares as false and keeps publishing. For example, with a limit of 8 and IDs 1
                // to 10 in use, the formulas with IDs 9 and 10 are collected.
                lock (m_FormulasLock)
                {
                    for (Int32 i = m_Formulas.Count - 1; i >= 0; i--)
                    {
                        RTFormula formula = m_Formulas[i];
                        if (formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType && formula.EtherCATOneBasedObjectID > iMaxEtherCATOneBasedObjectID)
                        {
                            lstChangedFormulas.Add(formula);
                        }
                    }
                }
                foreach (RTFormula formula in lstChangedFormulas)
                {
                    formula.PublishToEtherCAT = false;
                }
                EndFormulaUpdate();
                m_EtherCATConfigMode = configMode;
            }
            else
            {
                // The arguments after the mode follow the GetFieldBusSettings order: minimum
                // latency 0, latency override off with a value of 0, and NaN override off with a
                // value of 0.
                if (_mainframe != null)
                {
                    CtrlFieldBusConfigurationMode setConfigMode = CtrlFieldBusConfigurationMode.CtrlFieldBusConfigurationMode_InputModule;
                    if (m_EtherCATConfigMode != null)
                        setConfigMode = m_EtherCATConfigMode.Value;
                    _mainframe.SetFieldBusSettings(CtrlFieldBusSettingItem.CtrlFieldBusSettings_EtherCAT, setConfigMode, 0, false, 0, false, 0);
                }
            }
        }

        internal bool PublishToCANAllowed
        {
            get
            {
                return m_PublishToCANAllowed;
            }
        }

        /// <summary>
        /// Publishing to CAN requires an available CAN-out adapter and fewer than 240 formulas
        /// already publishing to CAN, because the comparison is strict. With 239 publishing the
        /// result is true; with 240 it is false.
        /// </summary>
        internal bool PublishToCANAllowedInternal()
        {
            if (!CANOutAdapterAvailable())
                return false;

            Int32 iMaxCANPackets = GetMaxAllowedCANIndexes();

            Int32 iMaxUsedNr = GetMaxUsedCANIndexes();
            return iMaxUsedNr < iMaxCANPackets;
        }

        void CheckPublishToCANAllowed()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToCANAllowedDuringUpdate = true;
                return;
            }
            bool bOldPublishToCANAllowed = m_PublishToCANAllowed;
            m_PublishToCANAllowed = PublishToCANAllowedInternal();
            if (bOldPublishToCANAllowed == m_PublishToCANAllowed)
                return;

            SupressEvents(true);
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (!formula.PublishToCAN)
                        formula.FireFormulaPropertiesChanged();
                }
            }
            SupressEvents(false);
        }

        /// <summary>
        /// Counts the formulas that publish to CAN and whose result type allows it. The GENDAQAPI
        /// check uses this same count.
        /// </summary>
        private int GetMaxUsedCANIndexes()
        {
            int iMaxUsedNr = 0;
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (formula.PublishToCAN && formula.PublishToCANAllowedByResultType)
                        iMaxUsedNr++;
                }
            }
            return iMaxUsedNr;
        }
        /// <summary>
        /// Returns the fixed limit of 0xF0, which is 240. Both the CAN check and the GENDAQAPI
        /// check compare their count against it.
        /// </summary>
        private Int32 GetMaxAllowedCANIndexes()
        {
            // Is determined by CtrlCANBusMessageIDMax (CANOutAdapter.cpp). The ident + ctrl = 2 messages so ident.end + 3 should be free.
            Int32 iMaxCANPackets = 0xF0;
            return iMaxCANPackets;
        }

        internal bool PublishToGENDAQAPIAllowed
        {
            get
            {
                return m_PublishToGENDAQAPIAllowed;
            }
        }

        /// <summary>
        /// Requires the GENDAQAPI feature. The count and the limit are the CAN ones, so the result
        /// depends on how many formulas publish to CAN.
        /// </summary>
        internal bool PublishToGENDAQAPIAllowedInternal()
        {
            if (!GENDAQAPIPresent())
                return false;

            Int32 iMaxCANPackets = GetMaxAllowedCANIndexes();

            Int32 iMaxUsedNr = GetMaxUsedCANIndexes();
            return iMaxUsedNr < iMaxCANPackets;
        }

        void CheckPublishToGENDAQAPIAllowed()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToGENDAQAPIAllowedDuringUpdate = true;
                return;
            }
            bool bOldPublishToGENDAQAPIAllowed = m_PublishToGENDAQAPIAllowed;
            m_PublishToGENDAQAPIAllowed = PublishToGENDAQAPIAllowedInternal();
            if (bOldPublishToGENDAQAPIAllowed == m_PublishToGENDAQAPIAllowed)
                return;

            SupressEvents(true);
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (!formula.PublishToGENDAQAPI)
                        formula.FireFormulaPropertiesChanged();
                }
            }
            SupressEvents(false);
        }

        internal bool PublishToXCPonEthernetAllowed
        {
            get
            {
                return m_PublishToXCPonEthernetAllowed;
            }
        }

        /// <summary>
        /// Depends only on whether the feature is present; no count or limit is involved.
        /// </summary>
        internal bool PublishToXCPonEthernetAllowedInternal()
        {
            return XCPonEthernetPresent();
        }

        void CheckPublishToXCPonEthernetAllowed()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bCheckPublishToXCPonEthernetAllowedDuringUpdate = true;
                return;
            }
            bool bOldPublishToXCPonEthernetAllowed = m_PublishToXCPonEthernetAllowed;
            m_PublishToXCPonEthernetAllowed = PublishToXCPonEthernetAllowedInternal();
            if (bOldPublishToXCPonEthernetAllowed == m_PublishToXCPonEthernetAllowed)
                return;

            SupressEvents(true);
            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    if (!formula.PublishToXCPonEthernet)
                        formula.FireFormulaPropertiesChanged();
                }
            }
            SupressEvents(false);
        }

        /// <summary>
        /// A failed clear marks the sheet out of sync. Through the OutOfSync setter, this raises a
        /// System-reason DeploymentFinished.
        /// </summary>
        private CtrlRTFormulaDBResult ClearAllNodes()
        {
            var result = MainFrame.ClearAll();
            if (result != CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok)
                OutOfSync = true;
            return result;
        }

        private CtrlRTFormulaDBResult ResendDeploymentStatuses()
        {
            var result = MainFrame.ResendDeploymentStatuses();
            if (result != CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok)
                OutOfSync = true;
            return result;
        }

        /// <summary>
        /// Rebuilds the system constants, fetches the stored line numbers and texts, and empties
        /// the existing formulas while keeping their objects. Each text is then written into its
        /// line, and new lines are added when a number lies past the end. Pairs are taken together,
        /// so entries beyond the shorter list are ignored. When idle, lines after the highest
        /// stored line are deleted; Delete then pads the sheet back to 20.
        /// </summary>
        CtrlRTFormulaDBResult GetFormulaSheetContentsFromMF()
        {
            InitializeSystemFormulas();
            List<Int32> iNrs;
            List<String> texts;
            // On failure, the formulas are still cleared below. iMaxIndex stays 1, so when idle
            // every line after the first is deleted, and the sheet is padded again with empty
            // lines.
            CtrlRTFormulaDBResult result = MainFrame.GetAllText(out iNrs, out texts);
            Int32 iMaxIndex = 1;

            lock (m_FormulasLock)
            {
                foreach (RTFormula formula in m_Formulas)
                {
                    formula.Clear();
                }
            }
            if (result == CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok)
            {
                using (List<Int32>.Enumerator enumerator1 = iNrs.GetEnumerator())
                {
                    using (List<String>.Enumerator enumerator2 = texts.GetEnumerator())
                    {
                        while (enumerator1.MoveNext() && enumerator2.MoveNext())
                        {
                            Int32 lineNr = enumerator1.Current;
                            String text = enumerator2.Current;
                            iMaxIndex = Math.Max(iMaxIndex, lineNr);
                            RTFormula formula = null;
                            lock (m_FormulasLock)
                            {
                                // The lock is held again here, which is allowed because the
                                // monitor is re-entrant and Insert takes the same lock. Insert
                                // also grows the list up to the requested line.
                                if (lineNr > m_Formulas.Count)
                                    Insert(lineNr);
                                formula = this[lineNr];
                            }
                            if (formula != null)
                            {
                                RTFormulaParser.SetFormulaByStorageText(formula, text);
                            }
                        }
                    }
                }
            }

            if (IsIdle)
                Delete(iMaxIndex + 1, Count - iMaxIndex);
            this.FireAllLinesChanged();
            return result;
        }

        internal bool OutOfSync
        {
            get
            {
                return m_bOutOfSync;
            }
            // Every real change raises a System-reason DeploymentFinished, with the event enabled
            // and the current status, so formulas, listeners and the problem report follow the
            // sync state.
            set
            {
                if (m_bOutOfSync != value)
                {
                    m_bOutOfSync = value;
                    DeploymentFinished(CtrlRTFormulaDBDeploymentReason.CtrlRTFormulaDBDeploymentReason_System, DeploymentStatus, true);
                }
            }
        }

        /// <summary>
        /// Removes every line and leaves 20 new empty ones. The old formulas are unhooked first, so
        /// their disposal does not call back into this class. Clearing their mainframe text and
        /// disposing them happens outside the lock. The changed range covers the larger of the old
        /// and the new line count.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public void Clear()
        {
            List<RTFormula> lstOld = new List<RTFormula>();
            StartFormulaUpdate();
            SupressEvents(true);
            UnhookFormulas();
            // On the first call the list is still null, so the value stays -1 and the range fired
            // later becomes 1 to 20.
            int iMaxOldIndex = -1;
            lock (m_FormulasLock)
            {
                if (m_Formulas != null)
                {
                    iMaxOldIndex = m_Formulas.Count;
                    foreach (RTFormula formula in m_Formulas)
                    {
                        lstOld.Add(formula);
                    }
                    m_Formulas.Clear();
                }
                else
                    m_Formulas = new List<RTFormula>();
                ValidateEndOfList();
            }
            foreach (RTFormula formula in lstOld)
            {
                formula.ClearTextLineInMainframe();
                formula.Dispose();
            }
            FireLinesChanged(1, Math.Max(iMaxOldIndex, Count));
            SupressEvents(false);
            EndFormulaUpdate();
        }

        /// <summary>
        /// A change of formula text can add or remove a publishing formula, so EtherCAT and CAN
        /// indexes are renumbered, or deferred while an update is busy. The line and the
        /// parse-error status are then refreshed.
        /// </summary>
        private void OnFormulaChanged(RTFormula formula)
        {
            Int32 lineNr = formula.LineNumber;
            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();
            FireLinesChanged(lineNr, lineNr);
            FireFormulaErrorStatusChanged(formula);
        }


        /// <summary>
        /// A property change can switch publishing on or off, so after the line event the indexes
        /// are renumbered and the EtherCAT and CAN publish flags are checked again.
        /// </summary>
        private void OnFormulaPropertiesChanged(RTFormula formula)
        {
            Int32 lineNr = formula.LineNumber;
            FireLinePropertiesChanged(lineNr, lineNr);

            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();

            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();
        }

        /// <summary>
        /// A changed scalar value is passed on as a deployment notification, so that formulas
        /// refresh their parameter state.
        /// </summary>
        private void OnRTFormulaScalarValueChanged(RTFormula formula)
        {
            CheckFunctionParameterDeployment();
        }

        /// <summary>
        /// Deferred while an update is busy. Otherwise every formula is notified with the Formulas
        /// reason and the current status, but the public finished event is not raised.
        /// </summary>
        private void CheckFunctionParameterDeployment()
        {
            if (FormulaUpdateBusy)
            {
                m_bCheckFunctionParameterDeploymentDuringUpdate = true;
                return;
            }
            DeploymentFinished(CtrlRTFormulaDBDeploymentReason.CtrlRTFormulaDBDeploymentReason_Formulas, DeploymentStatus, false);
        }

        private void FireLinesChanged(int StartLine, int EndLine)
        {
            if (EventsSupressed)
            {
                LineChangedInfo newInfo = new LineChangedInfo(StartLine, EndLine);
                lock (m_objSupress)
                {
                    newInfo.Add(m_LineChangedInfo);
                    m_LineChangedInfo = newInfo;
                }
            }
            else
            {
                if (LinesChanged != null)
                    LinesChanged(StartLine, EndLine);
            }
        }

        private void FireLinePropertiesChanged(int StartLine, int EndLine)
        {
            if (EventsSupressed)
            {
                LineChangedInfo newInfo = new LineChangedInfo(StartLine, EndLine);
                lock (m_objSupress)
                {
                    newInfo.Add(m_LinePropertiesChangedInfo);
                    m_LinePropertiesChangedInfo = newInfo;
                }
            }
            else
            {
                if (LinesPropertiesChanged != null)
                    LinesPropertiesChanged(StartLine, EndLine);
            }
        }

        /// <summary>
        /// The overall parse state is recomputed first, or deferred under suppression. The per-line
        /// ErrorStatusChanged event is raised only while events are not suppressed, and it is not
        /// replayed afterwards.
        /// </summary>
        private void FireFormulaErrorStatusChanged(RTFormula formula)
        {
            CheckParseErrorAndWarning();
            if (EventsSupressed)
                return;
            if (ErrorStatusChanged != null)
                ErrorStatusChanged(formula.LineNumber, formula.ErrorInfos);
        }

        /// <summary>
        /// Enumerates a copy made under the lock, so changes made to the sheet during enumeration
        /// don't affect the loop or throw.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (m_FormulasLock)
            {
                IReadOnlyCollection<RTFormula> childs = new List<RTFormula>(m_Formulas);
                return childs.GetEnumerator();
            }
        }

        /// <summary>
        /// Line numbers are 1-based. Zero, negative values and values past the end return null.
        /// Each call makes its own snapshot.
        /// </summary>
        public RTFormula this[int LineNumber]
        {
            get
            {
                ReadOnlyCollection<RTFormula> formulaCopy = GetRTFormulas();
                if (LineNumber > 0 && LineNumber <= formulaCopy.Count)
                    return formulaCopy[LineNumber - 1];
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the first formula in line order whose Name equals the argument, using ordinal,
        /// case-sensitive comparison. Null is returned when none matches.
        /// </summary>
        public RTFormula this[string Name]
        {
            get
            {
                ReadOnlyCollection<RTFormula> formulaCopy = GetRTFormulas();
                foreach (RTFormula formula in formulaCopy)
                {
                    if (formula.Name == Name)
                        return formula;
                }
                return null;
            }
        }


        /// <summary>
        /// Each read copies the whole list under the lock.
        /// </summary>
        public int Count
        {
            get
            {
                ReadOnlyCollection<RTFormula> formulaCopy = GetRTFormulas();
                return formulaCopy.Count;
            }
        }

        public void Delete(int line)
        {
            Delete(line, 1);
        }

        /// <summary>
        /// A formula whose line number is 0 or negative is not on the sheet and is ignored.
        /// </summary>
        public void Delete(RTFormula formula)
        {
            int line = formula.LineNumber;
            if (line > 0)
                Delete(line, 1);

        }

        public void Delete(int line, int count)
        {
            List<RTFormula> linesToDelete = new List<RTFormula>();
            List<Tuple<RTFormula, int>> oldValues = new List<Tuple<RTFormula, int>>();
            int oldCount = 0;
            lock (m_FormulasLock)
            {
                oldCount = m_Formulas.Count;
                // linenumber is 1 based
                line--;
                // These early returns come before SupressEvents(true), so no unmatched suppression
                // level is left behind.
                if (line < 0)
                    return;
                if (line >= m_Formulas.Count)
                    return;
                if (line + count > m_Formulas.Count)
                    count = m_Formulas.Count - line;
                SupressEvents(true);
                for (int i = 0; i < count; i++)
                {
                    RTFormula child = m_Formulas[line + i];
                    // do not delete empty lines anymore, it confuses the updating
                    linesToDelete.Add(child);
                }
                // recalculate the indexes again, 
                // because events could cause recalculation and we have a wrong index in the 'valuechanges' collection.
                // e.g. EtherCAT index changed because of deleting another formula that is using the same (or new) EtherCAT id
                for (int i = line + count; i < m_Formulas.Count; i++)
                {
                    RTFormula child = m_Formulas[i];
                    oldValues.Add(new Tuple<RTFormula, int>(child, i - count + 1));
                }
                m_Formulas.RemoveRange(line, count);
                ValidateEndOfList();
            }
            // Deleted formulas are unhooked before disposal, so their change events during cleanup
            // do not reach this sheet. Their mainframe text is cleared, and then they are
            // disposed.
            foreach (RTFormula formula in linesToDelete)
            {
                this.UnhookFormula(formula);
                formula.ClearTextLineInMainframe();
                formula.Dispose();
            }
            // Line numbers are assigned outside the lock, after the deleted formulas are gone, so
            // any handler that runs sees the final list.
            foreach (Tuple<RTFormula, int> value in oldValues)
            {
                value.Item1.LineNumber = value.Item2;
            }
            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();
            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();
            // line is 0-based here, so the range starts at the first deleted 1-based line and ends
            // at the old line count, which covers every line that moved or disappeared.
            FireLinesChanged(line + 1, oldCount);

            SupressEvents(false);
        }

        public void Insert(int line)
        {
            Insert(line, 1);
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public void Insert(int line, int count)
        {
            List<Tuple<RTFormula, int>> oldValues = new List<Tuple<RTFormula, int>>();
            lock (m_FormulasLock)
            {
                // linenumber is 1 based
                line--;
                if (count <= 0)
                    return;
                if (line < 0)
                    return;
                SupressEvents(true);
                // count grows by the size of the gap, so the new formulas end exactly at the
                // requested line. Then line is moved to the current end.
                if (line >= m_Formulas.Count)
                {
                    // Line not released, so no index of lines. Add the number of missing lines
                    count = count + line - m_Formulas.Count;
                    line = m_Formulas.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    int ln = line + i + 1;
                    RTFormula formula = new RTFormula(this, ln, "RTFormulas.", -1);
                    m_Formulas.Insert(ln - 1, formula);
                    HookFormula(formula);
                }
                for (int i = m_Formulas.Count - 1; i >= line + count; i--)
                {
                    RTFormula child = m_Formulas[i];
                    oldValues.Add(new Tuple<RTFormula, int>(child, i + 1));
                }
                ValidateEndOfList();
            }
            foreach (Tuple<RTFormula, int> value in oldValues)
            {
                value.Item1.LineNumber = value.Item2;
            }
            RenumberEtherCATIndexes();
            RenumberCANMessageIndexes();
            CheckPublishToEtherCATAllowed();
            CheckPublishToCANAllowed();

            // The range runs from the first inserted line to the new end of the sheet.
            FireLinesChanged(line + 1, m_Formulas.Count);
            SupressEvents(false);
        }

        /// <summary>
        /// Runs only when an EtherCAT card is present and enabled. In line order, each enabled
        /// formula that publishes to EtherCAT, whose result type allows it and that has no ID, gets
        /// the first free ID starting at 1. Each search sees the IDs already handed out, so if ID 1
        /// is reserved and another formula holds 2, the next two formulas get 3 and 4.
        /// </summary>
        private void RenumberEtherCATIndexes()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bRenumberEtherCATIndexesDuringUpdate = true;
                return;
            }
            if (_mainframe == null)
                return;
            CtrlNonAcqModule EtherCATCard = _mainframe.EtherCATCard;
            if (EtherCATCard == null || !EtherCATCard.Enabled)
                return;

            // Formulas are unhooked while IDs are assigned, so the resulting property changes do
            // not re-enter OnFormulaPropertiesChanged and start another renumbering.
            UnhookFormulas();
            SupressEvents(true);
            List<Tuple<RTFormula, int, int>> oldValues = new List<Tuple<RTFormula, int, int>>();
            lock (m_FormulasLock)
            {
                for (Int32 l = 0; l < m_Formulas.Count; l++)
                {
                    RTFormula formula = m_Formulas[l];
                    if (formula.EtherCATOneBasedObjectID == null && formula.IsEnabled() && formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                    {
                        int iNextAvailable = 0;
                        if (GetFirstFreeEtherCATIndex(_mainframe.FieldBusConfigurationMode, 1, m_Formulas, out iNextAvailable))
                        {
                            formula.EtherCATOneBasedObjectID = iNextAvailable;
                        }
                    }
                }
            }
            SupressEvents(false);
            HookFormulas();
        }

        /// <summary>
        /// Works on the whole sheet. Formulas that are disabled or do not publish to CAN lose their
        /// message ID and start bit when resetDisabled is set. Publishing formulas lose them only
        /// when they are in the given list and applyToSelection is set.
        /// </summary>
        private void ResetCANIds(List<RTFormula> formulas, bool resetDisabled, bool applyToSelection)
        {
            for (Int32 l = 0; l < m_Formulas.Count; l++)
            {
                RTFormula formula = m_Formulas[l];
                if (!formula.IsEnabled() || !formula.PublishToCAN)
                {
                    // Delete values
                    if (resetDisabled)
                    {
                        formula.CANMessageID = null;
                        formula.CANMessageStartBit = null;
                    }
                }
                else
                {
                    if (formulas.Contains(formula))
                    {
                        if (applyToSelection)
                        {

                            // Delete values
                            formula.CANMessageID = null;
                            formula.CANMessageStartBit = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rules as ResetCANIds but for the EtherCAT object ID: non-publishing or
        /// disabled formulas are cleared when resetDisabled is set, and selected publishing ones
        /// when applyToSelection is set.
        /// </summary>
        private void ResetEtherCATIds(List<RTFormula> formulas, bool resetDisabled, bool applyToSelection)
        {
            for (Int32 l = 0; l < m_Formulas.Count; l++)
            {
                RTFormula formula = m_Formulas[l];
                if (!formula.IsEnabled() || !formula.PublishToEtherCAT)
                {
                    // Delete values
                    if (resetDisabled)
                    {
                        formula.EtherCATOneBasedObjectID = null;
                    }
                }
                else
                {
                    if (formulas.Contains(formula))
                    {
                        if (applyToSelection)
                        {

                            // Delete values
                            formula.EtherCATOneBasedObjectID = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the optional resets, every enabled, CAN-publishing formula in the list that is
        /// allowed by its result type and lacks a complete message ID and start bit pair gets the
        /// first free slot, in line order. A formula that holds only one of the two values is given
        /// both. The CAN-out adapter must be set, because its CAN mode is read for every
        /// assignment.
        /// </summary>
        public void RenumberCANMessageIndexes(int startMessage, List<RTFormula> formulas, bool resetDisabled, bool applyToSelection)
        {
            UnhookFormulas();
            SupressEvents(true);
            ResetCANIds(formulas, resetDisabled, applyToSelection);
            List<Tuple<RTFormula, int, int>> oldValues = new List<Tuple<RTFormula, int, int>>();
            for (Int32 l = 0; l < m_Formulas.Count; l++)
            {
                RTFormula formula = m_Formulas[l];
                if (formula.IsEnabled() && formula.PublishToCAN)
                {
                    // A formula that already holds both values keeps them, so automatic
                    // renumbering fills gaps without moving existing assignments.
                    if (formula.CANMessageID != null && formula.CANMessageStartBit != null)
                        continue;
                    if (formula.PublishToCANAllowedByResultType && formulas.Contains(formula))
                    {
                        int iNextMessageID = 0;
                        int iNextStartBit = 0;
                        if (GetFirstFreeCANMessage(m_Mainframe, startMessage, _CANOutAdapter.CANOutCANMode, m_Formulas, out iNextMessageID, out iNextStartBit))
                        {
                            // Each property is written only when its value differs, which avoids
                            // property-change notifications when the slot found is already the
                            // formula's own.
                            if(formula.CANMessageID != iNextMessageID)
                                formula.CANMessageID = iNextMessageID;
                            if(formula.CANMessageStartBit != iNextStartBit)
                                formula.CANMessageStartBit = iNextStartBit;
                        }
                    }
                }
            }

            SupressEvents(false);
            HookFormulas();
        }

        /// <summary>
        /// The automatic variant. It requires a mainframe and a CAN-out adapter that allows output,
        /// starts at the adapter's automatic index, passes the whole sheet as the selection, and
        /// resets nothing, so only missing slots are filled.
        /// </summary>
        public void RenumberCANMessageIndexes()
        {
            if (DisposedOrDisposing)
                return;
            if (FormulaUpdateBusy)
            {
                m_bRenumberCANMessageIndexesDuringUpdate = true;
                return;
            }
            if (_mainframe == null)
                return;
            if (_CANOutAdapter == null || !_CANOutAdapter.CANOutAllowed)
                return;
            lock (m_FormulasLock)
            {
                List<RTFormula> formulas = new List<RTFormula>(m_Formulas);
                RenumberCANMessageIndexes(_CANOutAdapter.CANOutAutomaticIndexStart, formulas, false, false);
            }

        }

        /// <summary>
        /// Unlike the CAN variant, a selected formula that still holds an ID is also given a new
        /// one. Its own ID counts as taken, so with IDs 1 to 5 in use the formula holding 5 moves
        /// to 6. Passing applyToSelection as true clears the selection first, so IDs are handed out
        /// again from startID. A mainframe must be set.
        /// </summary>
        public void RenumberEtherCATIndexes(int startID, List<RTFormula> formulas, bool resetDisabled, bool applyToSelection)
        {
            UnhookFormulas();
            SupressEvents(true);
            ResetEtherCATIds(formulas, resetDisabled, applyToSelection);
            List<Tuple<RTFormula, int, int>> oldValues = new List<Tuple<RTFormula, int, int>>();
            for (Int32 l = 0; l < m_Formulas.Count; l++)
            {
                RTFormula formula = m_Formulas[l];
                if (formula.IsEnabled() && formula.PublishToEtherCAT && formula.PublishToEtherCATAllowedByResultType)
                {
                    if (formulas.Contains(formula))
                    {
                        int iNextAvailable = 0;
                        if (GetFirstFreeEtherCATIndex(_mainframe.FieldBusConfigurationMode, startID, m_Formulas, out iNextAvailable))
                        {
                            formula.EtherCATOneBasedObjectID = iNextAvailable;
                        }
                    }
                }
            }

            SupressEvents(false);
            HookFormulas();
        }

        /// <summary>
        /// Tries IDs from startId up to and including the mode's maximum. An ID is skipped when it
        /// equals one of the three reserved start indices the mainframe reports, or when any
        /// formula already holds it. For example, starting at 1 with 1 reserved and 2 and 3 held,
        /// the result is 4. The method returns false when no ID is free.
        /// </summary>
        private Boolean GetFirstFreeEtherCATIndex(CtrlFieldBusConfigurationMode fieldBusConfigurationMode, int startId, List<RTFormula> formulas, out Int32 etherCATOneBasedObjectID)
        {
            etherCATOneBasedObjectID = 0;
            Boolean bRTFormulaDB_EtherCATOutputStartIndex_Enabled;
            Boolean bRTFormulaDB_EtherCATInputStartIndex_Enabled;
            Boolean bRTFormulaDB_EtherCATCANFrameStartIndex_Enabled;
            Int32 iRTFormulaDB_EtherCATOutputStartIndex;
            Int32 iRTFormulaDB_EtherCATInputStartIndex;
            Int32 iRTFormulaDB_EtherCATCANFrameStartIndex;
            m_Mainframe.GetEtherCATReservedProperties(out bRTFormulaDB_EtherCATOutputStartIndex_Enabled,
                                                      out bRTFormulaDB_EtherCATInputStartIndex_Enabled,
                                                      out bRTFormulaDB_EtherCATCANFrameStartIndex_Enabled,
                                                      out iRTFormulaDB_EtherCATOutputStartIndex,
                                                      out iRTFormulaDB_EtherCATInputStartIndex,
                                                      out iRTFormulaDB_EtherCATCANFrameStartIndex);
            int iFirstIndex = startId;
            int nMaxPossibleNodes = (Int32)RTFormulaDBWrapper.GetMaxEtherCATOneBasedObjectID(fieldBusConfigurationMode);
            for (int i = iFirstIndex; i <= nMaxPossibleNodes; i++)
            {
                //Check if MF resrved index i
                if (iRTFormulaDB_EtherCATOutputStartIndex != i &&
                    iRTFormulaDB_EtherCATInputStartIndex != i &&
                    iRTFormulaDB_EtherCATCANFrameStartIndex != i)
                {
                    //Now check project
                    bool bIndexFound = false;
                    // This is a linear scan for each candidate ID, so the cost grows with the
                    // number of candidates times the number of lines.
                    foreach (RTFormula formula in formulas)
                    {
                        if (formula.EtherCATOneBasedObjectID != null)
                        {
                            if (formula.EtherCATOneBasedObjectID == i)
                                bIndexFound = true;
                        }
                        if (bIndexFound)
                            break;
                    }
                    if (!bIndexFound)
                    {
                        etherCATOneBasedObjectID = i;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks message IDs from the start index up to, but not including, the mode's maximum, and
        /// within each ID walks the start bits in the order the wrapper returns. A slot is skipped
        /// when it matches one of the three reserved ID and start-bit pairs, or when a formula
        /// holds the same ID and start bit. For example, starting at 10 with bits [0, 32], reserved
        /// (10, 0) and a formula on (10, 32), the result is (11, 0).
        /// </summary>
        public static Boolean GetFirstFreeCANMessage(IRTFormulaDBWrapper mainframe, int CANBusMessageIDAutomaticStartIndex, CtrlCANBusMode CANBusMode, List<RTFormula> formulas, out Int32 CANMessageID, out Int32 CANMessageStartBit)
        {
            CANMessageID = 0;
            CANMessageStartBit = 0;
            Boolean bRTFormulaDB_CANInputMessageIDStart_Enabled;
            Boolean bRTFormulaDB_CANOutputMessageIDStart_Enabled;
            Boolean bRTFormulaDB_CANOutAdapterMessageIDStart_Enabled;
            Int32 iRTFormulaDB_CANInputMessageIDStart;
            Int32 iRTFormulaDB_CANInputStartBit;
            Int32 iRTFormulaDB_CANOutputMessageIDStart;
            Int32 iRTFormulaDB_CANOutputStartBit;
            Int32 iRTFormulaDB_CANOutAdapterMessageIDStart;
            Int32 iRTFormulaDB_CANOutAdapterStartBit;
            mainframe.GetCANReservedProperties(out bRTFormulaDB_CANInputMessageIDStart_Enabled,
                                                      out bRTFormulaDB_CANOutputMessageIDStart_Enabled,
                                                      out bRTFormulaDB_CANOutAdapterMessageIDStart_Enabled,
                                                      out iRTFormulaDB_CANInputMessageIDStart,
                                                      out iRTFormulaDB_CANOutputMessageIDStart,
                                                      out iRTFormulaDB_CANOutAdapterMessageIDStart,
                                                      out iRTFormulaDB_CANInputStartBit,
                                                      out iRTFormulaDB_CANOutputStartBit,
                                                      out iRTFormulaDB_CANOutAdapterStartBit);
            int iFirstMessageID = CANBusMessageIDAutomaticStartIndex;
            int nMaxPossibleMessages = (Int32)RTFormulaDBWrapper.GetMaxCANMessageID(CANBusMode);
            List<int> startBitItems = RTFormulaDBWrapper.GetCANMessageStartBitItems(CANBusMode);
            // The upper bound is exclusive here, while GetFirstFreeEtherCATIndex includes its
            // maximum.
            for (int i = iFirstMessageID; i < nMaxPossibleMessages; i++)
            {
                foreach (int startBit in startBitItems)
                {
                    //Check if MF resrved index i
                    if (iRTFormulaDB_CANInputMessageIDStart != i ||
                        iRTFormulaDB_CANInputStartBit != startBit)
                    {
                        if (iRTFormulaDB_CANOutputMessageIDStart != i ||
                            iRTFormulaDB_CANOutputStartBit != startBit)
                        {
                            if (iRTFormulaDB_CANOutAdapterMessageIDStart != i ||
                                iRTFormulaDB_CANOutAdapterStartBit != startBit)
                            {
                                //Now check project
                                bool bMessageIndexFound = false;
                                // A formula counts as occupying the slot only when both its
                                // message ID and its start bit match. A formula with only an ID
                                // set blocks nothing.
                                foreach (RTFormula formula in formulas)
                                {
                                    if (formula.CANMessageID != null)
                                    {
                                        if (formula.CANMessageID == i)
                                        {
                                            if (formula.CANMessageStartBit != null)
                                            {
                                                if (formula.CANMessageStartBit == startBit)
                                                    bMessageIndexFound = true;
                                            }
                                        }
                                    }
                                    if (bMessageIndexFound)
                                        break;
                                }
                                if (!bMessageIndexFound)
                                {
                                    CANMessageID = i;
                                    CANMessageStartBit = startBit;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        private void UnhookFormulas()
        {
            ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
            foreach (RTFormula childFormula in formulaCopy)
            {
                if (childFormula != null)
                    UnhookFormula(childFormula);
            }
        }

        private void HookFormulas()
        {
            ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
            foreach (RTFormula childFormula in formulaCopy)
            {
                if (childFormula != null)
                    HookFormula(childFormula);
            }
        }

        /// <summary>
        /// Removing a handler that is not attached has no effect, so unhooking is safe to repeat.
        /// Hooking twice would subscribe twice, which is why the renumbering methods unhook all
        /// formulas before they hook them again.
        /// </summary>
        private void UnhookFormula(RTFormula formula)
        {
            if (formula == null)
                return;
            formula.FormulaChanged -= this.OnFormulaChanged;
            formula.FormulaPropertiesChanged -= this.OnFormulaPropertiesChanged;
            formula.RTFormulaScalarValueChanged -= this.OnRTFormulaScalarValueChanged;
        }

        private void HookFormula(RTFormula formula)
        {
            if (formula == null)
                return;
            formula.FormulaChanged += this.OnFormulaChanged;
            formula.FormulaPropertiesChanged += this.OnFormulaPropertiesChanged;
            formula.RTFormulaScalarValueChanged += this.OnRTFormulaScalarValueChanged;
        }

        /// <summary>
        /// Once true, the Check, Renumber and DeployNodes methods return at once, and the
        /// parse-state getters report false.
        /// </summary>
        private Boolean DisposedOrDisposing
        {
            get
            {
                return m_bDisposing || m_bDisposed;
            }
        }

        /// <summary>
        /// Runs the managed cleanup and suppresses finalization, because nothing remains for a
        /// finalizer to release.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose(bool disposing) is executed in two distinct scenarios.
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If disposing equals false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(Boolean disposing)
        {
            // This flag is set first, so deferred checks and deployments triggered while formulas
            // are torn down return early. The managed cleanup runs only when called from Dispose.
            // m_bDisposed is set at the end in both cases.
            m_bDisposing = true;
            if (disposing)
            {
                // Free other state (managed objects).
                UnhookFormulas();
                // The deployment problem is removed before the container is disposed and set to
                // null. After that, ReportProblem, ProblemCount and the Problem lookups find no
                // container.
                UpdatePerformanceManager.EndDeferUpdates -= UpdatePerformanceManager_EndDeferUpdates;
                if (m_ProblemContainer != null)
                    m_ProblemContainer.RemoveProblem(this, DeploymentProblem);
                if (m_ProblemContainer != null)
                    m_ProblemContainer.Dispose();
                m_ProblemContainer = null;
                if (_mainframe != null)
                {
                    _mainframe.FieldBusSettingsChanged -= this.mainframe_FieldBusSettingsChanged;
                    if (_CANOutAdapter != null)
                        _CANOutAdapter.CANOutSettingsChanged -= this.CANOutAdapter_CANOutSettingsChanged;
                }
                _mainframe = null;
                _CANOutAdapter = null;
                // The system constants and the sheet formulas are copied under the lock and
                // disposed outside it, so their cleanup can't run while the formula lock is held.
                List<RTFormula> formulasToDispose = new List<RTFormula>();
                lock (m_FormulasLock)
                {
                    formulasToDispose.AddRange(new List<RTFormula>(m_SystemFormulas));
                    formulasToDispose.AddRange(new List<RTFormula>(m_Formulas));
                }

                foreach (RTFormula formula in formulasToDispose)
                {
                    if (formula != null)
                        formula.Dispose(true);
                }

                // The sources object is disposed only when it implements IDisposable.
                if(m_Sources as IDisposable != null)
                {
                    (m_Sources as IDisposable).Dispose();
                }

                if(m_AcquisitionState != null)
                    m_AcquisitionState.AcquisitionStateChanged -= OnAcquisitionStateChanged;

                // Removes the subscribers of the line, error-status, deployment-finished and
                // initialization events, so no handler runs after disposal.
                ClearEvents();
            }

            m_bDisposed = true;
            m_bDisposing = false;
        }

        private void ClearEvents()
        {
            this.LinesChanged = null;
            this.LinesPropertiesChanged = null;
            this.ErrorStatusChanged = null;
            this.FormulasDeploymentFinished = null;
            this.InitializationChanged = null;
        }

        /// <summary>
        /// The caller holds m_FormulasLock. Each padding formula is created with the next line
        /// number and hooked at once, so it reports changes like any other line.
        /// </summary>
        private void ValidateEndOfList()
        {
            Int32 i = m_Formulas.Count;
            while (m_Formulas.Count < RTFormulas.MIN_FORMULA_COUNT)
            {
                Int32 ln = m_Formulas.Count + 1;
                RTFormula formula = new RTFormula(this, ln, "RTFormulas.", -1);
                m_Formulas.Add(formula);
                HookFormula(formula);
            }
        }

        //Deserialization constructor.
        private RTFormulas(SerializationInfo info, StreamingContext context)
        {
            // Clear runs first because m_Formulas is null, which leaves 20 padded lines. The saved
            // formulas are then put back at their saved lines. When either list is missing or
            // their lengths differ, the sheet stays empty. No mainframe, sources or problem
            // container is set on this path.
            m_Formulas = null;
            Clear();
            List<RTFormula> iFormulas = Tools.GetValue<List<RTFormula>>(info, "Formulas", null);
            List<Int32> iIndexes = Tools.GetValue<List<Int32>>(info, "Indexes", null);
            if (iFormulas == null || iIndexes == null || iFormulas.Count != iIndexes.Count)
                return;

            for (Int32 i = 0; i < iIndexes.Count; i++)
            {
                Int32 lnr = iIndexes[i];
                // A saved line past the current end grows the sheet through Insert, which also
                // fills in any lines in between.
                if (m_Formulas.Count < lnr)
                    Insert(lnr);
                // The placeholder formula is unhooked and then disposed when the using block ends,
                // before the saved formula takes its slot.
                using (RTFormula formula = m_Formulas[lnr - 1])
                {
                    UnhookFormula(formula);
                }

                // The saved formula replaces the placeholder in place, gets this sheet as its
                // owner and is hooked, so its later changes reach this sheet.
                m_Formulas[lnr - 1] = iFormulas[i];
                iFormulas[i].Owner = this;
                HookFormula(iFormulas[i]);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            List<RTFormula> copied = new List<RTFormula>(m_Formulas.Count);
            List<int> values = new List<int>(m_Formulas.Count);
            foreach (RTFormula formula in m_Formulas)
            {
                if (formula != null && !formula.IsEmpty())
                {
                    copied.Add(formula);
                    values.Add(formula.LineNumber);
                }
            }
            info.AddValue("Formulas", copied);
            info.AddValue("Indexes", values);
        }

        public void SupressEvents(bool supress)
        {
            LineChangedInfo pendingChange = null;
            LineChangedInfo pendingPropertyChange = null;

            bool fireMainFrameChange = false;

            bool bDeployNodesSupressed = false;
            lock (m_objSupress)
            {
                if (supress)
                {
                    m_nSupressCounter++;
                }
                else
                {
                    // An unmatched release clamps the counter at zero and still flushes, so an
                    // extra call does not leave events blocked.
                    m_nSupressCounter--;
                    if (m_nSupressCounter <= 0)
                    {
                        m_nSupressCounter = 0;
                        pendingChange = m_LineChangedInfo;
                        m_LineChangedInfo = null;

                        pendingPropertyChange = m_LinePropertiesChangedInfo;
                        m_LinePropertiesChangedInfo = null;

                        // A full clear makes the collected line ranges meaningless, so only a
                        // Resync is scheduled.
                        if (m_bTextLinesCleared)
                        {
                            pendingPropertyChange = null;
                            pendingChange = null;
                            fireMainFrameChange = true;
                        }
                        m_bTextLinesCleared = false;
                        bDeployNodesSupressed = m_dicNodesDeferedDeploymentStatus.Count > 0;
                    }
                }
            }
            // These calls run after the counter is back at zero, so they fire directly instead of
            // merging again.
            if (pendingPropertyChange != null)
                this.FireLinePropertiesChanged(pendingPropertyChange.StartLine, pendingPropertyChange.EndLine);
            if (pendingChange != null)
                this.FireLinesChanged(pendingChange.StartLine, pendingChange.EndLine);
            // Resync runs a complete idle initialization. That initialization suppresses and
            // releases events on its own, so any statuses it causes are deferred and flushed
            // inside it.
            if (fireMainFrameChange)
                this.Resync();
            if(bDeployNodesSupressed)
                this.ProcessDeferedDeploymentStatus();
        }

        /// <summary>
        /// True while at least one SupressEvents(true) is still open.
        /// </summary>
        private bool EventsSupressed
        {
            get
            {
                lock (m_objSupress)
                {
                    return m_nSupressCounter != 0;
                }
            }
        }

        public void FireAllLinesChanged()
        {
            this.FireLinesChanged(1, m_Formulas.Count);
        }


        /// <summary>
        /// Always takes the idle path of InitializeRTFDB, which clears the mainframe nodes and
        /// reloads. It checks neither the acquisition state nor InitializationState.
        /// </summary>
        void Resync()
        {
            this.InitializeRTFDB(true);
        }

        void _ICtrlRTFormulaDBEvents.TextLinesCleared()
        {
            // During suppression, the clear is remembered rather than dropped, so the last
            // SupressEvents release performs a single Resync.
            if (EventsSupressed)
            {
                lock (m_objSupress)
                {
                    m_bTextLinesCleared = true;
                }
                return;
            }
            try
            {
                this.Resync();
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        /// <summary>
        /// Ignored during suppression and not replayed later. Otherwise the formula on that 1-based
        /// line is emptied if it holds text. Line numbers past the end are ignored, and any
        /// exception is reported as an assertion.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.TextLineCleared(int lineNr)
        {
            if (EventsSupressed)
                return;
            try
            {
                ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
                if (formulaCopy.Count >= lineNr)
                {
                    RTFormula formula = formulaCopy[lineNr - 1];
                    if (!formula.IsEmpty())
                    {
                        formula.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        void _ICtrlRTFormulaDBEvents.TextLineChanged(int lineNr, String text)//Called when mainframe is typing
        {
        }

        /// <summary>
        /// Ignored while events are suppressed, unlike TextLinesCleared, which is remembered and
        /// causes a Resync when suppression ends.
        /// </summary>
        void _ICtrlRTFormulaDBEvents.TextLinesChanged()
        {
            if (EventsSupressed)
                return;
            try
            {
                this.Resync();
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        void _ICtrlRTFormulaDBEvents.RTFDBChannelDeploymentStatusChanged(int nodeId, CtrlRTFormulaDBResult status, double latencyPenalty, int deploymentLocation, double cpuLoad, double syncStorageLoad, CtrlRTFormulaDBResultType resultType)
        {
            NodeStatus args = new NodeStatus() { Status = status, LatencyPenalty = latencyPenalty, DeploymentLocation = deploymentLocation, CPULoad = cpuLoad, SyncStorageLoad = syncStorageLoad, ResultType = resultType };
            // Under suppression, the status is stored per node, and the newest one for a node
            // replaces any older one until suppression ends.
            if (EventsSupressed)
            {
                DeferedDeploymentStatus(nodeId, args);
                return;
            }
            DeploymentStatusChanged(nodeId, args);
        }

        /// <summary>
        /// A formula whose own channel is the node takes the status, and the search stops there.
        /// Otherwise every formula that contains the node receives it. Exceptions are reported as
        /// assertions instead of being rethrown.
        /// </summary>
        private void DeploymentStatusChanged(int nodeId, NodeStatus nodeStatus)
        {
            try
            {
                ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
                foreach (RTFormula formula in formulaCopy)
                {
                    if (formula.ChannelID == nodeId)
                    {
                        formula.SetNodeDeploymentStatus(nodeId, nodeStatus.Status, nodeStatus.LatencyPenalty, nodeStatus.DeploymentLocation, nodeStatus.CPULoad, nodeStatus.SyncStorageLoad, nodeStatus.ResultType);
                        return;
                    }
                }
                foreach (RTFormula formula in formulaCopy)
                {
                    if (formula.ContainsNode(nodeId))
                        formula.SetNodeDeploymentStatus(nodeId, nodeStatus.Status, nodeStatus.LatencyPenalty, nodeStatus.DeploymentLocation, nodeStatus.CPULoad, nodeStatus.SyncStorageLoad, nodeStatus.ResultType);
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        /// <summary>
        /// Keeps one status per node ID by overwriting an existing entry.
        /// </summary>
        private void DeferedDeploymentStatus(int nodeId, NodeStatus nodeStatus)
        {
            lock (m_objSupress)
            {
                if (m_dicNodesDeferedDeploymentStatus.ContainsKey(nodeId))
                {
                    m_dicNodesDeferedDeploymentStatus[nodeId] = nodeStatus;
                }
                else
                    m_dicNodesDeferedDeploymentStatus.Add(nodeId, nodeStatus);
            }
        }

        /// <summary>
        /// The dictionary is swapped for an empty one under the lock, so statuses arriving while
        /// the old ones are applied collect in the new dictionary.
        /// </summary>
        private void ProcessDeferedDeploymentStatus()
        {
            Dictionary<int, NodeStatus> dicNodesDeferedDeploymentStatus = null;
            lock (m_objSupress)
            {
                dicNodesDeferedDeploymentStatus = m_dicNodesDeferedDeploymentStatus;
                m_dicNodesDeferedDeploymentStatus = new Dictionary<int, NodeStatus>();
            }
            if (dicNodesDeferedDeploymentStatus == null)
                return;
            foreach (KeyValuePair<int, NodeStatus> node in dicNodesDeferedDeploymentStatus)
            {
                DeploymentStatusChanged(node.Key, node.Value);
            }

        }

        void _ICtrlRTFormulaDBEvents.RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            RTFDBDeploymentFinished(reason, status);
        }

        /// <summary>
        /// A Formulas-reason finish decrements the counter and fires the event only when it reaches
        /// zero. While a deployment is pending, an update pass is running or events are suppressed,
        /// the reason and status are stored instead, with the latest winning. A running pass is
        /// asked to loop again so that it can replay or replace them.
        /// </summary>
        internal void RTFDBDeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status)
        {
            bool bFireEvent = true;
            if (reason == CtrlRTFormulaDBDeploymentReason.CtrlRTFormulaDBDeploymentReason_Formulas)
                bFireEvent = (Interlocked.Decrement(ref m_DeploymentCounter) == 0);
            lock (m_DeployLock)
            {
                // A stored finish with no running pass waits until a later update pass replays it,
                // or until DeployNodes discards it.
                if (m_bDeployNodes || m_bUpdating || EventsSupressed)
                {
                    lock (m_objSupress)
                    {
                        m_DeploymentReasonSupressed = reason;
                        m_DeploymentStatusSupressed = status;
                        if (m_bUpdating)
                        {
                            m_bUpdateAndDeployAgain = true;
                        }
                        return;
                    }
                }
            }
            DeploymentFinished(reason, status, bFireEvent);
        }
        /// <summary>
        /// Every formula is notified first, and a failure is asserted without stopping the rest.
        /// Storing the status may flip OutOfSync, which triggers one nested System-reason
        /// DeploymentFinished before the outer event fires. The nested call stores the same status,
        /// so it recurses no further.
        /// </summary>
        private void DeploymentFinished(CtrlRTFormulaDBDeploymentReason reason, CtrlRTFormulaDBResult status, bool fireEvent)
        {
            try
            {
                ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
                foreach (RTFormula formula in formulaCopy)
                {
                    formula.DeploymentFinished(reason, status);
                }

            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
            // This setter drives OutOfSync, so for example a first non-Ok status after an Ok one
            // causes the nested System notification described above.
            DeploymentStatus = status;
            if (fireEvent)
            {
                if (FormulasDeploymentFinished != null)
                    FormulasDeploymentFinished(this, reason, status);

            }
            // The problem report is refreshed after every finished deployment, so the deployment
            // problem appears or disappears with the new status.
            ReportProblem();
        }

        /// <summary>
        /// Skipped while UpdatePerformanceManager has an action in progress. The EndDeferUpdates
        /// handler reports once the batch ends.
        /// </summary>
        private void ReportProblem()
        {
            if (UpdatePerformanceManager.CurrentAction == UpdatePerformanceManager.Action.None)
            {
                var status = DeploymentStatus;
                var error = ParseError;
                var warning = ParseWarning;
                if (m_ProblemContainer != null)
                {
                    m_ProblemContainer.RemoveProblem(this, DeploymentProblem);
                    m_ProblemContainer.RemoveProblem(this, ParseErrorProblem);
                    m_ProblemContainer.RemoveProblem(this, ParseWarningProblem);
                    // All three problem types are removed first, and then only the
                    // highest-priority one that applies is reported, so at most one is listed at a
                    // time.
                    if (status != CtrlRTFormulaDBResult.CtrlRTFormulaDBResult_Ok)
                    {
                        m_ProblemContainer.ReportProblem(this, DeploymentProblem, m_Mainframe?.MainFrameName, status);
                    }
                    else if (error)
                    {
                        m_ProblemContainer.ReportProblem(this, ParseErrorProblem, m_Mainframe?.MainFrameName, (object)null);
                    }
                    else if (warning)
                    {
                        m_ProblemContainer.ReportProblem(this, ParseWarningProblem, m_Mainframe?.MainFrameName, (object)null);
                    }
                }
            }
        }
        public bool ParseError
        {
            get
            {
                return _parseError;
            }
            // The event and the problem refresh happen only on a real change. ParseWarning follows
            // the same rule.
            private set
            {
                if (_parseError == value)
                    return;
                _parseError = value;
                if(ParseErrorChanged != null)
                    ParseErrorChanged(this, _parseError);
                ReportProblem();
            }
        }

        public bool ParseWarning
        {
            get
            {
                return _parseWarning;
            }
            private set
            {
                if (_parseWarning == value)
                    return;
                _parseWarning = value;
                if (ParseWarningChanged != null)
                    ParseWarningChanged(this, _parseWarning);
                ReportProblem();
            }
        }

        /// <summary>
        /// Under suppression, only the DuringUpdate flag is raised. The flag is handled in the
        /// update loop, so the recount waits for the next completed EndFormulaUpdate rather than
        /// for the suppression release.
        /// </summary>
        void CheckParseErrorAndWarning()
        {
            if (EventsSupressed)
            {
                m_bErrorStatusUpdateChangedDuringUpdate = true;
                return;
            }

            ParseError = GetParseError();
            ParseWarning = GetParseWarning();
        }


        /// <summary>
        /// True when any line reports an error; false while disposing. GetParseWarning does the
        /// same for warnings.
        /// </summary>
        private bool GetParseError()
        {
            if (m_bDisposing || m_bDisposed)
                return false;

            ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
            foreach (RTFormula formula in formulaCopy)
            {
                if (formula.ErrorInfos.ContainsError())
                    return true;
            }
            return false;
        }

        private bool GetParseWarning()
        {
            if (m_bDisposing || m_bDisposed)
                return false;

            ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
            foreach (RTFormula formula in formulaCopy)
            {
                if (formula.ErrorInfos.ContainsWarning())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// When a deferred batch ends, the parse state is recomputed and the problem report is
        /// rebuilt, picking up anything ReportProblem skipped during the batch.
        /// </summary>
        private void UpdatePerformanceManager_EndDeferUpdates(UpdatePerformanceManager.Action action)
        {
            CheckParseErrorAndWarning();
            ReportProblem();
        }


        void _ICtrlRTFormulaDBEvents.RTFDBFunctionParametersChanged(int nodeId)
        {
            FunctionParametersChanged(nodeId);
        }

        /// <summary>
        /// Uses the same lookup as the status update: the owning channel formula first, and
        /// otherwise every formula that contains the node.
        /// </summary>
        private void FunctionParametersChanged(int nodeId)
        {
            try
            {
                ReadOnlyCollection<RTFormula> formulaCopy = this.GetRTFormulas();
                foreach (RTFormula formula in formulaCopy)
                {
                    if (formula.ChannelID == nodeId)
                    {
                        formula.FunctionParametersChanged();
                        return;
                    }
                }
                foreach (RTFormula formula in formulaCopy)
                {
                    if (formula.ContainsNode(nodeId))
                        formula.FunctionParametersChanged();
                }
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }
        }

        void _ICtrlRTFormulaDBEvents.RTFDBStorageInfoChanged(int systemUsed, int systemLimit)
        {
            RTFDBStorageInfoChanged(systemUsed, systemLimit);
        }

        private void RTFDBStorageInfoChanged(int systemUsed, int systemLimit)
        {
            if (StorageInfoChanged != null)
                StorageInfoChanged(this, systemUsed, systemLimit);
        }

        #region ProblemProvider

        /// <summary>
        /// Returns a read-only copy taken under the lock, or an empty collection before the first
        /// Clear. Callers can iterate it without holding the lock, but later edits are not
        /// reflected in it.
        /// </summary>
        public ReadOnlyCollection<RTFormula> GetRTFormulas()
        {
            lock (m_FormulasLock)
            {
                if (m_Formulas == null)
                    return new ReadOnlyCollection<RTFormula>(new List<RTFormula>());
                else
                    return new ReadOnlyCollection<RTFormula>(new List<RTFormula>(m_Formulas));
            }
        }


        #region IProblemProvider Members

        /// <summary>
        /// Raised when a new <see cref="IProblem"/> has been added
        /// </summary>
        public event ProblemDelegate ProblemAdded;

        /// <summary>
        /// Raised when an <see cref="IProblem"/> has been removed
        /// </summary>
        public event ProblemDelegate ProblemRemoved;

        /// <summary>
        /// Raised when an aggregate <see cref="IProblem"/> has been added
        /// </summary>
        public event ProblemDelegate AggregateProblemAdded;

        /// <summary>
        /// Raised when an aggregate <see cref="IProblem"/> has been removed
        /// </summary>
        public event ProblemDelegate AggregateProblemRemoved;

        /// <summary>
        /// Raised when the name of the problem provider has changed
        /// </summary>
        public event ProblemProviderNameDelegate ProviderNameChanged;

        private void ProblemProviderNameChanged(string newName)
        {
            if (ProviderNameChanged != null)
                ProviderNameChanged(this, newName);
        }

        /// <summary>
        /// The number of problems contained in the provider. This will be the sum of the problems reported by this provider <see cref="IProblemProvider"/> and 
        /// all its children
        /// </summary>
        public int ProblemCount
        {
            // Returns zero after disposal, because the container has been released.
            get
            {
                if (m_ProblemContainer != null)
                    return m_ProblemContainer.ProblemCount;
                return 0;
            }
        }

        /// <summary>
        /// The number of aggregate problems contained in the provider. This will be the sum of the problems reported by this provider <see cref="IProblemProvider"/> and 
        /// all its children
        /// </summary>
        public int AggregateProblemCount
        {
            get
            {
                if (m_ProblemContainer != null)
                    return m_ProblemContainer.AggregateProblemCount;
                return 0;
            }
        }

        public string Name
        {
            get { return "Real-time Formulas"; }
        }

        public ProblemProviderType ProviderType
        {
            get { return ProblemProviderType.RealTimeFormula; }
        }

        /// <summary>
        /// Returns null when the parent owner is not also a problem provider.
        /// </summary>
        public IProblemProvider Parent
        {
            get { return GetProblemProviderParent() as IProblemProvider; }
        }

        /// <summary>
        /// Indexer for retrieving an indexed <see cref="IProblem"/> from this problem provider
        /// </summary>
        /// <param name="Index">The index of the <see cref="IProblem"/></param>
        /// <returns></returns>
        public IProblem Problem(int Index)
        {
            if (m_ProblemContainer != null)
                return m_ProblemContainer.GetProblem(Index);
            return null;
        }

        /// <summary>
        /// Indexer for retrieving an indexed aggregate <see cref="IProblem"/> from this problem provider
        /// </summary>
        /// <param name="Index">The index of the aggregate <see cref="IProblem"/></param>
        /// <returns></returns>
        public IProblem AggregateProblem(int Index)
        {
            if (m_ProblemContainer != null)
                return m_ProblemContainer.GetAggregateProblem(Index);
            return null;
        }

        /// <summary>
        /// Method to raise the ProblemAdded event
        /// </summary>
        /// <param name="provider">The <see cref="IProblemProvider"/> that added the event</param>
        /// <param name="problem">The <see cref="IProblem"/> that is being added</param>
        public void FireProblemAdded(IProblemProvider provider, IProblem problem)
        {
            if (ProblemAdded != null)
                ProblemAdded(provider, problem);
        }

        /// <summary>
        /// Method to raise the ProblemRemoved event
        /// </summary>
        /// <param name="provider">The <see cref="IProblemProvider"/> that removed the event</param>
        /// <param name="problem">The <see cref="IProblem"/> that is being removed</param>
        public void FireProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (ProblemRemoved != null)
                ProblemRemoved(provider, problem);
        }

        /// <summary>
        /// Method to raise the AggregateProblemAdded event
        /// </summary>
        /// <param name="provider">The <see cref="IProblemProvider"/> that added the event</param>
        /// <param name="problem">The <see cref="IProblem"/> that is being added</param>
        public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem)
        {
            // The event is raised locally and then forwarded to the parent owner, so aggregate
            // problems travel up the provider tree. The removed variant below forwards the same
            // way.
            if (AggregateProblemAdded != null)
                AggregateProblemAdded(provider, problem);

            IProblemProviderOwner owner = GetProblemProviderParent();
            if (owner != null)
                owner.FireAggregateProblemAdded(provider, problem);
        }

        /// <summary>
        /// Method to raise the AggregateProblemRemoved event
        /// </summary>
        /// <param name="provider">The <see cref="IProblemProvider"/> that removed the event</param>
        /// <param name="problem">The <see cref="IProblem"/> that is being removed</param>
        public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem)
        {
            if (AggregateProblemRemoved != null)
                AggregateProblemRemoved(provider, problem);

            IProblemProviderOwner owner = GetProblemProviderParent();
            if (owner != null)
                owner.FireAggregateProblemRemoved(provider, problem);
        }
        #endregion

        #region IProblemProviderOwner members

        /// <summary>
        /// Appends to the caller's list rather than replacing its contents.
        /// </summary>
        public void GetChildProblemProviders(List<IProblemProvider> providers)
        {
            providers.AddRange(m_lstLocalProviders);
        }

        public IProblemProviderOwner GetProblemProviderParent()
        {
            return m_ProblemProviderParent;
        }

        public void AddChildProblemProvider(IProblemProvider provider)
        {
            // A provider that is already registered is ignored, so each child appears only once.
            if (m_lstLocalProviders.Contains(provider))
                return;

            m_lstLocalProviders.Add(provider);
        }

        public void RemoveChildProblemProvider(IProblemProvider provider)
        {
            m_lstLocalProviders.Remove(provider);
        }

        #endregion

        #region IFormulas Interface Members

        /// <summary>
        /// Null or empty names return null without searching. Otherwise the result is the first
        /// formula in line order with that exact name.
        /// </summary>
        IFormula IFormulas.GetFormulaByName(string name)
        {
            RTFormulas parent = this;
            if (String.IsNullOrEmpty(name))
                return null;

            return parent[name];
        }

        IFormula IFormulas.GetFormulaByName(string name, int maxIndex)
        {
            RTFormulas parent = this;
            if (String.IsNullOrEmpty(name))
                return null;

            var rtFormula = parent[name];

            if (rtFormula == null)
                return null;

            if (maxIndex <= 0 || rtFormula.LineNumber > maxIndex)
                return null;

            return rtFormula;
        }

        #endregion

        /// <summary>
        /// Delegates to the result's GetFormatStringForResult extension.
        /// </summary>
        public static string GetFormatStringForStatus(CtrlRTFormulaDBResult status)
        {
            return status.GetFormatStringForResult();
        }
        #endregion

    }
}
