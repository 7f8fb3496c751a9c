/*
 * Watches one data pool entry and reports new data as spans of time. Start creates the subclass's
 * subscription and a timer whose callback, Poll, reads the segments past the last reported end,
 * takes the widest x range they cover and raises DataAdded with the part not yet reported.
 * Segments and Sections read through the subscription's data source, or through the pool entry's
 * own source when there is no subscription. SetLength changes length and interval under the same
 * lock as Start and Stop, restarts the timer and lets the subclass update the subscription. The
 * object starts with one reference, and the Release that drops the last one calls Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Perception.DataSrc.Core;
using Perception.DataSrc.Core.Interfaces;
using Perception.Win32;
using RecordingInterface;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// A subscription to one pool entry. While started it looks at the subscribed data every interval and
    /// raises DataAdded with the span of the data that came since the last look. It is shared by reference
    /// count and closed with the last reference.
    /// </summary>
    internal abstract class SubscriptionBase : ISubscriptionBase
    {
        /// <summary>
        /// Guards the timer and subscription fields across Start, Stop, Close and SetLength.
        /// </summary>
        private readonly object m_Lock = new object();
        private readonly PoolEntryEx m_PoolEntry;
        private IPoolEntryEx m_Subscription;
        private Timer m_Timer;
        /// <summary>
        /// Set to 1 while a Poll runs. A timer tick that finds it set returns at once, so polls
        /// never overlap, even when one outlasts the period.
        /// </summary>
        private int m_Polling;
        private int m_RefCount = 1;
        /// <summary>
        /// End of the last reported span. It stays NaN until the first report, which then starts at
        /// the earliest data.
        /// </summary>
        private double m_LastEnd = double.NaN;
        private readonly double m_History;

        protected SubscriptionBase(PoolEntryEx pe, string groupName, double history, double lengthInSeconds, double interval)
        {
            m_PoolEntry = pe;
            GroupName = groupName;
            m_History = history;
            Length = lengthInSeconds;
            Interval = interval;
        }

        public string Name
        {
            get { return m_PoolEntry.Name; }
        }

        public string GroupName { get; private set; }
        public bool IsDisposed { get; private set; }
        protected double Length { get; private set; }
        protected double Interval { get; private set; }

        /// <summary>The history in whole seconds, as the pool's subscriptions take it.</summary>
        protected int History
        {
            // Rounded up, so 2.1 seconds of history gives 3.
            get { return (int)Math.Ceiling(m_History); }
        }

        /// <summary>The number of source samples one point of the subscribed data stands for.</summary>
        protected abstract int ReductionFactor { get; }

        public event DataAddedEventHandler DataAdded;

        protected abstract IPoolEntryEx CreateSubscriptionInternal(IPoolEntryEx poolEntry);
        protected abstract void ModifySubScriptionInternal(IPoolEntryEx subscription);

        public void Start()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(Name);
            lock (m_Lock)
            {
                // A Start after Stop keeps the existing subscription and only makes a new timer.
                if (m_Subscription == null)
                    m_Subscription = CreateSubscriptionInternal(m_PoolEntry);
                if (m_Timer == null)
                    m_Timer = new Timer(Poll, null, 0, PeriodMs);
            }
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                m_Timer?.Dispose();
                m_Timer = null;
            }
        }

        public void Close()
        {
            Stop();
            // Stop runs first, so no new tick starts. Only a min/max subscription is cancelled,
            // but any subscription is dropped. The pool entry is disposed, and from then on Start
            // throws ObjectDisposedException.
            lock (m_Lock)
            {
                (m_Subscription as IPoolEntryMinMaxSubscription)?.CancelSubscription();
                m_Subscription = null;
                m_PoolEntry.Dispose();
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public void AddRef()
        {
            Interlocked.Increment(ref m_RefCount);
        }

        public bool Release()
        {
            // Each AddRef needs one matching Release. The count starts at 1, so the creator's own
            // Release closes an unshared subscription. Only the call that brings the count to 0
            // closes it and returns true.
            if (Interlocked.Decrement(ref m_RefCount) > 0)
                return false;
            Close();
            return true;
        }

        public void SetLength(double lengthInSeconds, double interval)
        {
            lock (m_Lock)
            {
                Length = lengthInSeconds;
                Interval = interval;
                // Due time 0 polls at once, then at the new period.
                m_Timer?.Change(0, PeriodMs);
                if (m_Subscription != null)
                    ModifySubScriptionInternal(m_Subscription);
            }
        }

        private int PeriodMs
        {
            // Interval is in seconds: 0.5 gives 500 ms. Anything under 1 ms, such as 0.0004, is
            // raised to 1, so the period stays positive.
            get { return Math.Max(1, (int)(Interval * 1000)); }
        }

        private IDataSrc Source
        {
            // With no subscription, as before Start or after Close, the pool entry's own data
            // source is read.
            get { return (m_Subscription ?? m_PoolEntry)?.DataSource; }
        }

        public IDataSegments Segments(Section section)
        {
            IDataSrc source = Source;
            // The result is null when there is no section or source, or when the data is not
            // segmented.
            if (section == null || source == null)
                return null;
            object data;
            source.Data(section.Start, section.End, out data);
            return data as IDataSegments;
        }

        public List<Section> Sections(Section section)
        {
            var sections = new List<Section>();
            IDataSegments segments = Segments(section);
            if (segments != null)
            {
                foreach (IDataSegment segment in segments)
                {
                    double xFrom, xTo, xStep;
                    int numberOfSamples;
                    segment.XRange(out xFrom, out xTo, out xStep, out numberOfSamples);
                    // Gives one section per segment, spanning its x range, with empty trigger
                    // times.
                    sections.Add(new Section(xFrom, xTo));
                }
            }
            return sections;
        }

        /// <summary>The source whose sweeps mark the trigger times of the subscribed data.</summary>
        protected IDataSrc GetTimeMarksDS()
        {
            return Source;
        }

        /// <summary>The start times of the source's sweeps from xFrom to xTo.</summary>
        internal static double[] GetTriggerTimes(double xFrom, double xTo, IDataSrc timeMarksSrc)
        {
            IDataSweeps sweeps = timeMarksSrc?.Sweeps;
            if (sweeps == null)
                return new double[0];
            // Sweeps are indexed from 1 to Count. Only start times within xFrom to xTo, both ends
            // included, are kept, in sweep order.
            return Enumerable.Range(1, sweeps.Count).Select(i => sweeps[i].StartTime).Where(t => t >= xFrom && t <= xTo).ToArray();
        }

        /// <summary>Reports the span from the end of the last report to the end of the data now held.</summary>
        private void Poll(object state)
        {
            if (Interlocked.Exchange(ref m_Polling, 1) == 1)
                return;
            try
            {
                // The first poll asks from double.MinValue and later ones from the last reported
                // end, up to double.MaxValue each time.
                IDataSegments segments = Segments(new Section(double.IsNaN(m_LastEnd) ? double.MinValue : m_LastEnd, double.MaxValue));
                if (segments == null || segments.Count == 0)
                    return;
                // Start and end span all returned segments: the least xFrom and the greatest xTo.
                double start = double.MaxValue, end = double.MinValue;
                foreach (IDataSegment segment in segments)
                {
                    double xFrom, xTo, xStep;
                    int numberOfSamples;
                    segment.XRange(out xFrom, out xTo, out xStep, out numberOfSamples);
                    start = Math.Min(start, xFrom);
                    end = Math.Max(end, xTo);
                }
                // The data ends at or before the last report, so there is nothing new and no
                // event.
                if (!double.IsNaN(m_LastEnd) && end <= m_LastEnd)
                    return;
                // For example, with a last end of 10 and segments reaching 12.5, DataAdded gets
                // [10, 12.5] and the next poll reads from 12.5. The first report starts at the
                // earliest xFrom.
                var added = new Section(double.IsNaN(m_LastEnd) ? start : m_LastEnd, end);
                m_LastEnd = end;
                DataAdded?.Invoke(this, added);
            }
            catch (Exception ex)
            {
                // Exceptions do not leave the timer callback; they are handed to
                // percLib32.PERC_ASSERT_FAILURE_EXCEPTION.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
            finally
            {
                // Cleared in finally, which also runs on the early returns, so the next tick can
                // poll.
                Interlocked.Exchange(ref m_Polling, 0);
            }
        }
    }
}
