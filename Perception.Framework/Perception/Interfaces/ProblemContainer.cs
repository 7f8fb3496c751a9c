/*
 * Keeps the problem list under a lock on that list, so counts and lookups may be read from other
 * threads while problems are reported. ReportProblem calls RemoveProblem first, then adds, so at
 * most one problem per provider and code stays. Events are fired outside the lock, and only when
 * the provider passed to the call is also an IProblemProviderOwner. The aggregate members return
 * the same results as the plain ones.
 */
using System;
using System.Collections.Generic;

namespace Perception.Interfaces
{
    /// <summary>
    /// The problems one provider has reported. A problem is kept once per code; adding and removing raise
    /// the provider's events, and the owner (if the provider has one) is told of aggregate problems.
    /// </summary>
    public class ProblemContainer : IDisposable
    {
        private readonly IProblemProvider m_Provider;
        /// <summary>
        /// Used as the problem's source when ReportProblem is given a null source.
        /// </summary>
        private readonly string m_Source;
        private readonly List<IProblem> m_Problems = new List<IProblem>();

        public ProblemContainer(IProblemProvider provider, string source)
        {
            m_Provider = provider;
            m_Source = source;
        }

        public int ProblemCount
        {
            get { lock (m_Problems) return m_Problems.Count; }
        }

        public int AggregateProblemCount
        {
            get { return ProblemCount; }
        }

        public IProblem GetProblem(int index)
        {
            // An out-of-range index gives null instead of throwing: with 3 problems, index 3 or -1
            // returns null.
            lock (m_Problems)
                return index >= 0 && index < m_Problems.Count ? m_Problems[index] : null;
        }

        public IProblem GetAggregateProblem(int index)
        {
            return GetProblem(index);
        }

        /// <summary>Reports a problem of the given code about a source, replacing one of the same code.</summary>
        public void ReportProblem(IProblemProvider provider, ProblemType type, string source, object data)
        {
            // The old problem's removal events fire before the new one's added events, so
            // listeners never see two problems of one code.
            RemoveProblem(provider, type);
            Problem problem = new Problem(provider, type, source ?? m_Source, data);
            lock (m_Problems)
                m_Problems.Add(problem);
            // The provider argument, not the provider given to the constructor, decides who is
            // told.
            IProblemProviderOwner owner = provider as IProblemProviderOwner;
            if (owner != null)
            {
                owner.FireProblemAdded(provider, problem);
                owner.FireAggregateProblemAdded(provider, problem);
            }
        }

        public void RemoveProblem(IProblemProvider provider, ProblemType type)
        {
            List<IProblem> removed = new List<IProblem>();
            lock (m_Problems)
            {
                // The matches are copied before removal so that their events can be fired after
                // the lock is released; both predicates must stay identical.
                removed.AddRange(m_Problems.FindAll(p => p.ID == type && p.Provider == provider));
                m_Problems.RemoveAll(p => p.ID == type && p.Provider == provider);
            }
            IProblemProviderOwner owner = provider as IProblemProviderOwner;
            if (owner == null)
                return;
            foreach (IProblem problem in removed)
            {
                owner.FireProblemRemoved(provider, problem);
                owner.FireAggregateProblemRemoved(provider, problem);
            }
        }

        /// <summary>
        /// Clears the list without firing any removal events.
        /// </summary>
        public void Dispose()
        {
            lock (m_Problems)
                m_Problems.Clear();
        }

        private class Problem : IProblem
        {
            public Problem(IProblemProvider provider, ProblemType type, string source, object data)
            {
                Provider = provider;
                ID = type;
                Source = source;
                Data = data;
            }

            public IProblemProvider Provider { get; private set; }
            public ProblemType ID { get; private set; }
            public string Source { get; private set; }
            public object Data { get; private set; }
        }
    }
}
