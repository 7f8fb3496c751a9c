/*
 * Callers reach the one manager through Instance, and every lookup except GetMainframe first calls
 * UpdateMainframes to reconcile the held list with the mainframes the acquisition system reports
 * as connected. The list is guarded by m_Lock, while initializing new sheets, unadvising and
 * disposing dropped ones, and raising MainFrameAdded all run after that lock is released.
 * SetRPCCallBackManager swaps the RPC helper independently of the sheets. Dispose tears down the
 * helper and every sheet, then clears the singleton so the next Instance call builds a fresh
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Perception.ILO.Engine;
using Perception.Interfaces;

namespace Perception.RTFormulaDatabase
{
    /// <summary>
    /// Holds the formula sheet (RTFormulas) of every connected mainframe of the acquisition system. The
    /// mainframes are looked up whenever the sheets are asked for: a newly connected one gets its sheet,
    /// advised to the mainframe's formula database and initialized, and MainFrameAdded is raised (not for the
    /// mainframe whose sheet is being asked for: that caller gets it returned); the sheet
    /// of a mainframe no longer connected is disposed.
    /// </summary>
    public class RTFormulasManager : IDisposable
    {
        public delegate void MainFrameAddedDelegate(CtrlMainFrame mainframe);

        /// <summary>
        /// Created lazily under g_Lock by Instance and set back to null by Dispose.
        /// </summary>
        private static RTFormulasManager g_Instance;
        private static readonly object g_Lock = new object();

        /// <summary>
        /// Guards only m_Formulas; g_Lock guards the singleton field.
        /// </summary>
        private readonly object m_Lock = new object();
        /// <summary>
        /// Mainframe/sheet pairs in the order the mainframes were first seen; GetFormulas and
        /// GetMainframes return them in that order.
        /// </summary>
        private readonly List<KeyValuePair<CtrlMainFrame, RTFormulas>> m_Formulas = new List<KeyValuePair<CtrlMainFrame, RTFormulas>>();
        private IRPC_CallbackManager m_RPCCallbackManager;
        private RTFormulaDatabaseRPC m_RTFormulaDatabaseRPC;

        /// <summary>
        /// Raised on the thread that triggered the reconciliation, after the new sheet has been
        /// initialized and outside m_Lock.
        /// </summary>
        public event MainFrameAddedDelegate MainFrameAdded;

        /// <summary>
        /// Private so that the only instance comes from Instance.
        /// </summary>
        private RTFormulasManager()
        {
        }

        public static RTFormulasManager Instance
        {
            get
            {
                // The null check and the creation run under one lock, so concurrent first calls
                // cannot build two managers.
                lock (g_Lock)
                {
                    if (g_Instance == null)
                        g_Instance = new RTFormulasManager();
                    return g_Instance;
                }
            }
        }

        /// <summary>Registers the handler of the remote-control callbacks that synchronise formula results.</summary>
        public void SetRPCCallBackManager(IRPC_CallbackManager rpcCallbackManager)
        {
            m_RPCCallbackManager = rpcCallbackManager;
            // Any previous helper is disposed before the new one replaces it, so only one exists;
            // calling again with the same manager still builds a new helper.
            m_RTFormulaDatabaseRPC?.Dispose();
            m_RTFormulaDatabaseRPC = new RTFormulaDatabaseRPC(rpcCallbackManager);
        }

        public ReadOnlyCollection<RTFormulas> GetFormulas()
        {
            // Reconciling first means the snapshot matches the mainframes connected at call time;
            // the copy handed out does not change when the list later does.
            UpdateMainframes();
            lock (m_Lock)
                return new ReadOnlyCollection<RTFormulas>(m_Formulas.Select(f => f.Value).ToList());
        }

        public List<CtrlMainFrame> GetMainframes()
        {
            UpdateMainframes();
            lock (m_Lock)
                return m_Formulas.Select(f => f.Key).ToList();
        }

        public RTFormulas GetRTFormulasFromMainframe(CtrlMainFrame mainframe)
        {
            // A null mainframe returns null without reconciling.
            if (mainframe == null)
                return null;
            // Passing the mainframe suppresses MainFrameAdded for it when it is added by this
            // call; a mainframe that is not connected yields null.
            UpdateMainframes(mainframe);
            lock (m_Lock)
                return m_Formulas.Where(f => f.Key == mainframe).Select(f => f.Value).FirstOrDefault();
        }

        /// <summary>
        /// No reconciliation here: a sheet already dropped or never held gives null.
        /// </summary>
        public CtrlMainFrame GetMainframe(RTFormulas formulas)
        {
            lock (m_Lock)
                return m_Formulas.Where(f => f.Value == formulas).Select(f => f.Key).FirstOrDefault();
        }

        /// <summary>
        /// Example: held A and B, connected B and C: A is removed, unadvised and disposed, C gets a
        /// new advised sheet that is then initialized and announced unless C is askedFor.
        /// </summary>
        private void UpdateMainframes(CtrlMainFrame askedFor = null)
        {
            List<CtrlMainFrame> connected = new List<CtrlMainFrame>();
            CtrlAcquisitionSystem system = CtrlAcquisitionSystemFactory.Create();
            // With no system or configuration the connected list stays empty, so every held sheet
            // is removed and disposed below.
            if (system != null && system.Configuration != null)
            {
                foreach (CfgMainFrame cfg in system.Configuration.All)
                {
                    if (cfg.Connected && cfg.MainFrame != null)
                        connected.Add(cfg.MainFrame);
                }
            }

            List<RTFormulas> removed = new List<RTFormulas>();
            List<KeyValuePair<CtrlMainFrame, RTFormulas>> added = new List<KeyValuePair<CtrlMainFrame, RTFormulas>>();
            lock (m_Lock)
            {
                // ToList takes a copy so entries can be removed from m_Formulas while looping.
                foreach (var entry in m_Formulas.Where(f => !connected.Contains(f.Key)).ToList())
                {
                    m_Formulas.Remove(entry);
                    removed.Add(entry.Value);
                }
                foreach (CtrlMainFrame mainframe in connected)
                {
                    if (m_Formulas.Any(f => f.Key == mainframe))
                        continue;
                    IRTFormulaDBWrapper wrapper = mainframe.RTFormulaDB;
                    // Each new sheet gets the mainframe's formula database, its sources, and a
                    // problem provider named after the mainframe.
                    RTFormulas formulas = new RTFormulas(wrapper, wrapper.RTFSources, new MainframeProblemProvider(mainframe.Name));
                    // The sheet is advised to the database before it is stored, still under the
                    // lock.
                    wrapper.Advise(formulas);
                    var entry = new KeyValuePair<CtrlMainFrame, RTFormulas>(mainframe, formulas);
                    m_Formulas.Add(entry);
                    added.Add(entry);
                }
            }
            // Unadvising and disposing happen after the lock is released, on the entries already
            // taken out of the list.
            foreach (RTFormulas formulas in removed)
            {
                formulas.MainFrame.Unadvise(formulas);
                formulas.Dispose();
            }
            foreach (var entry in added)
            {
                // Initialize runs before MainFrameAdded, so handlers receive a sheet that is
                // already set up.
                entry.Value.Initialize();
                if (entry.Key != askedFor)
                    MainFrameAdded?.Invoke(entry.Key);
            }
        }

        /// <summary>
        /// Order: drop the RPC helper, take and clear the sheet list under the lock, unadvise and
        /// dispose each sheet outside it, then clear the singleton.
        /// </summary>
        public void Dispose()
        {
            m_RPCCallbackManager = null;
            m_RTFormulaDatabaseRPC?.Dispose();
            m_RTFormulaDatabaseRPC = null;
            List<RTFormulas> formulas;
            lock (m_Lock)
            {
                formulas = m_Formulas.Select(f => f.Value).ToList();
                m_Formulas.Clear();
            }
            foreach (RTFormulas rtFormulas in formulas)
            {
                rtFormulas.MainFrame.Unadvise(rtFormulas);
                rtFormulas.Dispose();
            }
            lock (g_Lock)
            {
                // Only clears the field when it still points at this manager, so disposing an
                // older instance leaves a newer one in place.
                if (g_Instance == this)
                    g_Instance = null;
            }
        }

        /// <summary>The problem provider of one mainframe, owning its formula sheet's problems; it is named after the mainframe.</summary>
        private class MainframeProblemProvider : IProblemProvider, IProblemProviderOwner
        {
            /// <summary>
            /// The sheet's problem providers; this provider holds no problems of its own.
            /// </summary>
            private readonly List<IProblemProvider> m_Children = new List<IProblemProvider>();

            public MainframeProblemProvider(string name)
            {
                Name = name;
            }

            public event ProblemDelegate ProblemAdded;
            public event ProblemDelegate ProblemRemoved;
            public event ProblemDelegate AggregateProblemAdded;
            public event ProblemDelegate AggregateProblemRemoved;
            public event ProblemProviderNameDelegate ProviderNameChanged;

            public string Name { get; private set; }
            public ProblemProviderType ProviderType { get { return ProblemProviderType.RealTimeFormula; } }
            public IProblemProvider Parent { get { return null; } }
            /// <summary>
            /// Always zero: all problems are counted through the children's aggregates.
            /// </summary>
            public int ProblemCount { get { return 0; } }
            public int AggregateProblemCount { get { return m_Children.Sum(c => c.AggregateProblemCount); } }
            public IProblem Problem(int Index) { return null; }

            /// <summary>
            /// Walks the children, subtracting each child's count until the index falls inside one.
            /// Example: counts 2 and 3, Index 3: 3 is not below 2, Index becomes 1, 1 is below 3,
            /// so the second child's problem 1 is returned. An index past the total gives null.
            /// </summary>
            public IProblem AggregateProblem(int Index)
            {
                foreach (IProblemProvider child in m_Children)
                {
                    if (Index < child.AggregateProblemCount)
                        return child.AggregateProblem(Index);
                    Index -= child.AggregateProblemCount;
                }
                return null;
            }

            /// <summary>
            /// These only pass the given provider and problem on to the matching event; counts are
            /// read from the children.
            /// </summary>
            public void FireProblemAdded(IProblemProvider provider, IProblem problem) { ProblemAdded?.Invoke(provider, problem); }
            public void FireProblemRemoved(IProblemProvider provider, IProblem problem) { ProblemRemoved?.Invoke(provider, problem); }
            public void FireAggregateProblemAdded(IProblemProvider provider, IProblem problem) { AggregateProblemAdded?.Invoke(provider, problem); }
            public void FireAggregateProblemRemoved(IProblemProvider provider, IProblem problem) { AggregateProblemRemoved?.Invoke(provider, problem); }
            public void GetChildProblemProviders(List<IProblemProvider> providers) { providers.AddRange(m_Children); }
            public IProblemProviderOwner GetProblemProviderParent() { return null; }

            public void AddChildProblemProvider(IProblemProvider provider)
            {
                // A provider already held is not added a second time.
                if (!m_Children.Contains(provider))
                    m_Children.Add(provider);
            }

            /// <summary>
            /// Removing a provider that is not held leaves the list unchanged.
            /// </summary>
            public void RemoveChildProblemProvider(IProblemProvider provider) { m_Children.Remove(provider); }
        }
    }
}
