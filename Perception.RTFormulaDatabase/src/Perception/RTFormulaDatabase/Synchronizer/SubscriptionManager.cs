using System;
using System.Collections.Generic;
using Perception.Win32;
using Perception;
using RecordingInterface;

namespace Perception.RTFormulaDatabase.Synchronizer
{
    /// <summary>
    /// Concrete subscription manager implementation.
    /// </summary>
    public class SubscriptionManager : ISubscriptionManager, IDisposable
    {
        /// <summary>
        /// Subscription factory.
        /// </summary>
        private ISubscriptionFactory m_Factory;
        /// <summary>
        /// Dictionary of subscriptions keyed by variable name.
        /// </summary>
        private Dictionary<string, ISubscriptionBase> m_Subscriptions = new Dictionary<string, ISubscriptionBase>();

        /// <summary>
        /// List of subscriptons that are not required to trigger sampling.
        /// </summary>
        private List<string> m_ExcludedSubscriptions = new List<string>();

        /// <summary>
        /// History length in seconds.
        /// </summary>
        private double m_MaxHistory;
        /// <summary>
        /// Default segment size in seconds.
        /// </summary>
        private double m_SubscriptionLength;
        /// <summary>
        /// Default subscription interval in seconds.
        /// </summary>
        private double m_SubscriptionInterval;

        /// <summary>
        /// Dictionary of the times for data in each subscription.
        /// </summary>
        private Dictionary<object, Section> m_SourceTimes = new Dictionary<object, Section>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="factory">
        /// Interface to the factory to use to create/manager subscriptions
        /// </param>
        /// <param name="maxHistory">
        /// Maximum length of added data to permit.
        /// </param>
        ///
        public SubscriptionManager(ISubscriptionFactory factory, double maxHistory = 10 /*seconds*/)
        {
            m_Factory = factory;
            m_SubscriptionLength = 0.1;
            m_SubscriptionInterval = 1.0;
            m_MaxHistory = maxHistory;
        }
        
        /// <summary>
        /// Destructor
        /// </summary>
        ~SubscriptionManager()
        {
            // calling this destructor without calling Dispose means that a derived object did not
            // release deterministically it's assets. Investigate!
            percLib32.PERC_ASSERT_FAILURE_MSG("~SubscriptionManager");
            Dispose(false);
        }

        #region IDisposable

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// detects redundant calls to the Dispose method
        ///
        /// if true, Dispose has at least been called by the client, either deterministically or not
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// if true, proper tear-down has at least been initiated, but that doesn't mean, that
        /// the assets have all been released yet!
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
        /// </value>
        private bool IsDisposed { get { return m_Disposed; } }

        /// <summary>
        /// detects redundant calls to the Dispose method
        ///
        /// if true, the caller originated sequence has at least been reached the beginning of the
        /// Dispose method
        /// </summary>
        private bool m_Disposing;
        /// <summary>
        /// Gets a value indicating whether this instance is disposing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposing; otherwise, <c>false</c>.
        /// </value>
        private bool IsDisposing { get { return m_Disposing; } }

        /// <summary>
        /// Master Dispose function, which is called from the destructor and from Dispose.
        /// </summary>
        /// <param name="disposing">
        /// Client's caller guarantees the assets are all still intact, so that deterministic
        /// releases are possible
        /// </param>
        /// <remarks>
        /// This part of the pattern is mandatory and may not be removed nor changed in any way!
        ///
        /// DO OVERRIDE THIS METHOD, IN ORDER TO RELEASE YOUR ASSETS!
        /// </remarks>
        private void Dispose(bool disposing)
        {
            // A second Dispose, including the finalizer after an explicit Dispose, returns here
            // and does nothing.
            if (m_Disposed)
                return;

            m_Disposing = true;

            // The handlers are dropped first so that no DataAvailable event fires while the
            // subscriptions are being torn down.
            DataAvailable = null;
            // RemoveAll runs on both paths, including from the finalizer, and it stops and closes
            // every subscription.
            RemoveAll();

            if (disposing)
            {
                // Stop runs after RemoveAll, so it only unhooks from an already empty dictionary
                // and clears m_SourceTimes.
                Stop();
            }

            // m_Disposed is set only after Stop, because Stop throws ObjectDisposedException once
            // it is true.
            m_Disposed = true;
            m_Disposing = false;
        }
        #endregion IDisposable
        /// <summary>
        /// History Length property.
        /// </summary>
        public double HistoryLength
        {
            get { return m_MaxHistory; }
        }

        /// <summary>
        /// Required for creating a subscription.
        /// </summary>
        /// <param name="sourceName">
        /// The name of the subscription.
        /// </param>
        /// <param name="groupName">
        /// Group name.
        /// </param>
        /// <returns>
        /// The required interface to a min/max subscription object.
        /// </returns>
        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName)
        {
            return SubscribeMinMax(sourceName, groupName, false);
        }

        /// <summary>
        /// Required for creating a subscription.
        /// </summary>
        /// <param name="sourceName">
        /// The name of the subscription.
        /// </param>
        /// <param name="groupName">
        /// Group name.
        /// </param>
        /// <param name="exclude"> should this subscription be excluded
        /// from the triggering of data available events.</param>
        /// <returns>
        /// The required interface to a min/max subscription object.
        /// </returns>
        public IMinMaxSubscription SubscribeMinMax(string sourceName, string groupName, bool exclude)
        {
            if (IsDisposed)
                throw new ObjectDisposedException("SubscriptionManager");

            // The Monitor lock is reentrant, so the nested lock in FindSubscription does not
            // deadlock.
            lock (m_Subscriptions)
            {
                // if the subscription already exists, return it
                IMinMaxSubscription s = FindSubscription(sourceName) as IMinMaxSubscription;
                // An existing subscription is shared through its reference count. The exclude flag
                // and group name of this later call are ignored for it.
                if ( s != null )
                {
                    s.AddRef();
                    return s;
                }

                // If the name is held by a subscription of another type, the cast above yields
                // null, and the Add below throws ArgumentException for the duplicate key.
                s = m_Factory.SubscribeMinMax(sourceName, groupName, m_MaxHistory, m_SubscriptionLength, m_SubscriptionInterval, 1000);
                if (s == null)
                    throw new InputNotAvailableException(sourceName);

                m_Subscriptions.Add(sourceName, s);
                if (exclude)
                    m_ExcludedSubscriptions.Add(sourceName);

                return s;
            }
        }

        private ISubscriptionBase FindSubscription(string sourceName)
        {
            lock(m_Subscriptions)
            {
                if (m_Subscriptions.ContainsKey(sourceName))
                    return m_Subscriptions[sourceName];
            }

            return null;
        }
        /// <summary>
        /// Unregister an existing subscription.
        /// </summary>
        /// <param name="subscription">
        /// The subscription object to release.
        /// </param>
        public void Unregister(ISubscriptionBase subscription)
        {
            if( IsDisposed )
                throw new ObjectDisposedException("SubscriptionManager");

            if (subscription == null)
                return;

            lock(m_SourceTimes)
            lock(m_Subscriptions)
            {
                // The entry is dropped only when Release returns true. Other callers can still
                // hold the same subscription.
                if (subscription.Release())
                {
                    // The key is unknown, so the entry is found by reference. Returning right
                    // after Remove keeps the loop from going on over a changed dictionary.
                    foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                    {
                        if (s.Value == subscription)
                        {
                            s.Value.DataAdded -= new DataAddedEventHandler(subscription_DataAdded);
                            m_SourceTimes.Remove(subscription);
                            m_Subscriptions.Remove(s.Key);
                            m_ExcludedSubscriptions.Remove(s.Key);
                            return;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Function provides all currently cached data from all subscriptions.
        /// </summary>
        ///
        public List<List<Section>> GetSourceSections(Section timespan)
        {
            List<List<Section>> toReturn = new List<List<Section>>();

            lock (m_Subscriptions)
            {
                foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                {
                    // Excluded subscriptions are left out. The result holds one list per included
                    // subscription, in dictionary order.
                    if (!m_ExcludedSubscriptions.Contains(s.Key))
                    {
                        var sections = s.Value.Sections(timespan);
                        toReturn.Add(sections);
                    }
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Start triggering events
        /// </summary>
        ///
        internal void Start()
        {
            if( IsDisposed )
                throw new ObjectDisposedException("SubscriptionManager");

            lock(m_SourceTimes)
            {
                // Times stored before a restart must not combine with new data into a spurious
                // slice.
                m_SourceTimes.Clear();
            }

            lock (m_Subscriptions)
            {
                foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                {
                    // The handler is attached before Start so that data added as soon as the
                    // subscription starts is not missed.
                    s.Value.DataAdded += new DataAddedEventHandler(subscription_DataAdded);
                    s.Value.Start();
                }
            }
        }

        /// <summary>
        /// Data available event
        /// </summary>
        internal event DataAvailableEventHandler DataAvailable;

        /// <summary>
        /// Called to cause the data available event to be triggered.
        /// </summary>
        /// <param name="section">
        /// The section of available data.
        /// </param>
        private void OnDataAvailable(Section section, string groupName)
        {
            if( DataAvailable != null )
                DataAvailable(this, section, groupName);
        }

        /// <summary>
        /// Get a Section that determines the lesser of the start times and the greater of the end times over all subscriptions. 
        /// </summary>
        /// <returns>
        /// The minimum start and maximum end containing non-NaN start and end respectively across all subscriptions.
        /// NaN if not common time period defined across all subscriptions.
        /// </returns>
        internal Section GetAllDataSection()
        {
            Section section = null;

            lock (m_SourceTimes)
            {
                double minimumStart = double.MaxValue;
                double maximumStart = double.MinValue;
                double minimumEnd = double.MaxValue;
                double maximumEnd = double.MinValue;

                // Math.Min and Math.Max return NaN when either argument is NaN, so a single NaN
                // start or end anywhere yields no section.
                if (m_SourceTimes.Count > 0)
                {
                    foreach (var kvp in m_SourceTimes)
                    {
                        var sourceTimeSection = kvp.Value;
                        minimumStart = Math.Min(sourceTimeSection.Start, minimumStart);
                        maximumStart = Math.Max(sourceTimeSection.Start, maximumStart);
                        minimumEnd = Math.Min(sourceTimeSection.End, minimumEnd);
                        maximumEnd = Math.Max(sourceTimeSection.End, maximumEnd);
                    }

                    if (!double.IsNaN(maximumEnd) && !double.IsNaN(minimumStart))
                    {
                        // Some subscriptions may be longer than others. In that event, return the
                        // longest of them all.
                        var start = minimumStart;
                        // This is the union of all stored sections, not their overlap. For
                        // example, [1.0, 1.1] and [1.05, 1.2] give [1.0, 1.2].
                        var end = maximumEnd;
                        section = new Section(start, end);
                    }
                }

                // Every stored time is cleared, whether or not a section was returned.
                ClearSourceTimes();
            }

            return section;
        }

        /// <summary>
        /// Get a Section that determines the lesser of the start times and the greater of the end times over all subscriptions
        /// in the specified by groupName. 
        /// </summary>
        /// <param name="groupName">The group name of the subscriptions to consider.</param>
        /// <returns>
        /// The minimum start and maximum end containing non-NaN start and end respectively across all subscriptions
        /// in the group specified.
        /// Returns NaN if not common time period defined across all subscriptions in the group.
        /// </returns>
        internal Section GetAllDataSection(string groupName)
        {
            Section section = null;

            lock (m_SourceTimes)
            {
                var minimumStart = double.MaxValue;
                var maximumStart = double.MinValue;
                var minimumEnd = double.MaxValue;
                var maximumEnd = double.MinValue;

                if (m_SourceTimes.Count > 0)
                {
                    foreach (var kvp in m_SourceTimes)
                    {
                        var subscription = kvp.Key as ISubscriptionBase;

                        var subscriptionGroupName = subscription?.GroupName;
                        // Subscriptions of other groups, and keys that are not ISubscriptionBase,
                        // are ignored.
                        if (string.Equals(subscriptionGroupName, groupName) == false)
                        {
                            continue;
                        }

                        var sourceTimeSection = kvp.Value;
                        // Unlike the ungrouped overload, NaN starts and ends are skipped here
                        // rather than spreading into the result.
                        if (!double.IsNaN(sourceTimeSection.Start))
                        {
                            minimumStart = Math.Min(sourceTimeSection.Start, minimumStart);
                            maximumStart = Math.Max(sourceTimeSection.Start, maximumStart);
                        }
                        if (!double.IsNaN(sourceTimeSection.End))
                        {
                            minimumEnd = Math.Min(sourceTimeSection.End, minimumEnd);
                            maximumEnd = Math.Max(sourceTimeSection.End, maximumEnd);
                        }
                    }

                    // If no value was usable, start stays at MaxValue and end stays at MinValue,
                    // so this fails and null is returned.
                    if (minimumStart < maximumEnd)
                    {
                        section = new Section(minimumStart, maximumEnd);
                    }
                }

                //The clear source is going to cause an unwanted sample on restart of the RT engining after changing input variables.
                //Need to clear the cached data when spurious samples are wanted.
                ClearSourceTimes(section, groupName);
            }

            return section;
        }

        /// <summary>
        /// Called from ISubscription whenever it has new data.
        /// </summary>
        /// <param name="sender">
        /// The ISubscription object.
        /// </param>
        /// <param name="addedSection">
        /// The section that has been added.
        /// </param>
        private void subscription_DataAdded(object sender, Section addedSection)
        {
            Section eventSection = null; // never remove

            ISubscriptionBase subscription = sender as ISubscriptionBase;

            RecordingInterface.IDataSegments segments = subscription.Segments(addedSection);
            double sampleInterval = 0;
            // The sample interval stays 0 when no segments come back.
            if ((segments != null) && (segments.Count > 0))
            {
                sampleInterval = segments[1].SampleInterval;
            }

            // snap start and end to sample interval
            var segment = new Section(
                Utils.SnapToSample(addedSection.Start, sampleInterval),
                Utils.SnapToSample(addedSection.End, sampleInterval));

            lock (m_SourceTimes)
            {
                // Excluded subscriptions return before storing anything, so they never gate an
                // event or bound its section.
                var excludedSubscription = m_ExcludedSubscriptions.Contains(subscription.Name);
                if (excludedSubscription == true)
                {
                    return;
                }

                if (m_SourceTimes.ContainsKey(sender) == false)
                {
                    m_SourceTimes[sender] = segment;
                }
                else
                {
                    var existingSection = m_SourceTimes[sender];
                    // A jump of at least the history length resets every source. For example, with
                    // maxHistory 10, a stored start of 5.0 and a new start of 15.0 clear all
                    // stored times.
                    if (segment.Start >= existingSection.Start + m_MaxHistory)
                    {
                        // reset all the available sections
                        ClearSourceTimes();
                        m_SourceTimes[sender] = segment;
                    }
                    else if (segment.Start >= existingSection.End)
                    {
                        // Contiguous or later data extends the stored section in place instead of
                        // replacing it.
                        existingSection.Continue(segment, sampleInterval, true);
                    }
                    else
                    {
                        // This should only happen if the length of the time slice
                        // is changed by a factor of two, which we could disallow.
                        m_SourceTimes[sender] = segment;
                    }
                }

                // An event is only considered once every non-excluded subscription of this group
                // has stored times.
                bool allSubscriptionsAvailable = AllSubscriptionsAvailable(subscription);
                if ((eventSection == null) && (allSubscriptionsAvailable))
                {
                    double minimumStart = double.MaxValue;
                    double maximumStart = double.MinValue;
                    double minimumEnd = double.MaxValue;
                    double maximumEnd = double.MinValue;

                    var groupName = subscription?.GroupName;

                    foreach (var kvp in m_SourceTimes)
                    {
                        string subscriptionGroupName = (kvp.Key as ISubscriptionBase)?.GroupName;
                        if (string.Equals(groupName, subscriptionGroupName) == false)
                        {
                            continue;
                        }

                        var sourceTimeSection = kvp.Value;
                        minimumStart = Math.Min(sourceTimeSection.Start, minimumStart);
                        maximumStart = Math.Max(sourceTimeSection.Start, maximumStart);
                        minimumEnd = Math.Min(sourceTimeSection.End, minimumEnd);
                        maximumEnd = Math.Max(sourceTimeSection.End, maximumEnd);
                    }

                    // This is the overlap of the group's sections: the latest start and the
                    // earliest end.
                    if (!double.IsNaN(minimumEnd) && !double.IsNaN(maximumStart))
                    {
                        var start = maximumStart;
                        var end = minimumEnd;
                        // The factor allows for rounding. With a length of 0.1 the threshold is
                        // 0.099999, so an overlap computed as 0.0999999 still counts.
                        if (end - start >= m_SubscriptionLength * 0.99999)
                        {
                            eventSection = new Section(start, end);
                        }
                    }
                }

                // Only the stored sections of this group that end at or before the event end are
                // reset. With no event, nothing is cleared.
                ClearSourceTimes(eventSection, groupName: subscription?.GroupName);
            }

            // The event is raised after the lock is released, so handlers do not hold up DataAdded
            // on other threads.
            if (eventSection != null)
            {
                // Pass the group name to OnDataAvailable so
                // that the this can be passed on to the
                // Synchronizer that owns the group so it can
                // be passed on with the LogData events.
                //
                OnDataAvailable(eventSection, subscription?.GroupName);
            }
        }

        /// <summary>
        /// Return true if all subscriptions have some data associated
        /// with them. 
        /// 
        /// If this sequence is used until a complete time slice is
        /// available.
        /// </summary>
        ///
        private bool AllSubscriptionsAvailable( ISubscriptionBase subscription )
        {
            if (subscription == null)
                return false;

            // Only check completion of subscriptions in the same group 
            //
            string subscriptionGroupName = subscription.GroupName;

            lock(m_Subscriptions)
            {
                foreach( KeyValuePair<string,ISubscriptionBase> p in m_Subscriptions )
                {
                    var sub = p.Value;

                    if (sub == null)
                        continue;

                    // This check runs on sub.Name, while exclusion is recorded by dictionary key.
                    // The two match only when a subscription's name equals its key.
                    if (m_ExcludedSubscriptions.Contains(sub.Name))
                        continue;

                    if (string.Equals(sub.GroupName, subscriptionGroupName) == false)
                        continue;

                    // m_SourceTimes is read here under m_Subscriptions only. Callers in this class
                    // already hold the m_SourceTimes lock.
                    if (! m_SourceTimes.ContainsKey(sub) )
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Clear all cached time data, regardless of group name. 
        /// </summary>
        private void ClearSourceTimes()
        {
            m_SourceTimes?.Clear();
        }

        /// <summary>
        /// Set to null data from m_SourceTimes that has
        /// already been used, matching groupName.
        /// </summary>
        ///
        private void ClearSourceTimes(Section eventSection, string groupName)
        {
            // Only the values are Reset, and the key set is left unchanged, so enumerating Keys is
            // not disturbed.
            if( eventSection != null )
            {
                foreach( object key in m_SourceTimes.Keys )
                {
                    if( m_SourceTimes[key] != null && m_SourceTimes[key].End <= eventSection.End)
                    {
                        var subscription = key as ISubscriptionBase;
                        if (string.Equals(subscription.GroupName, groupName))
                        {
                            m_SourceTimes[key].Reset();
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// Stop the subscriptions
        /// </summary>
        internal void Stop()
        {
            if( IsDisposed )
                throw new ObjectDisposedException("SubscriptionManager");

            lock (m_Subscriptions)
            {
                foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                {
                    // Removal with a new delegate works because delegates compare equal on target
                    // and method.
                    s.Value.DataAdded -= new DataAddedEventHandler(subscription_DataAdded);
                    s.Value.Stop();
                }
            }
            // Stored times are cleared so that a later Start begins without stale sections.
            lock (m_SourceTimes)
            {
                m_SourceTimes.Clear();
            }
        }
        /// <summary>
        /// Remove all subscriptions and clean up.
        /// </summary>
        internal void RemoveAll()
        {
            lock (m_Subscriptions)
            {
                foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                {
                    s.Value.DataAdded -= new DataAddedEventHandler(subscription_DataAdded);
                    s.Value.Stop();
                    s.Value.Close();
                }
                // Excluded names are cleared together with the subscriptions so that no stale
                // exclusion carries over to a reused name.
                m_Subscriptions.Clear();
                m_ExcludedSubscriptions.Clear();
            }
        }

        /// <summary>
        /// Change the time slice length used for subscriptions.
        /// </summary>
        internal void ModifySubscriptionLength(double timeslicelength, double interval)
        {
            lock (m_Subscriptions)
            {
                m_SubscriptionLength = timeslicelength;
                m_SubscriptionInterval = interval;
                foreach (KeyValuePair<string, ISubscriptionBase> s in m_Subscriptions)
                {
                    // The new length and interval also apply to subscriptions created later,
                    // through the fields set above.
                    s.Value.SetLength(timeslicelength, interval);
                }
            }
            lock(m_SourceTimes)
            {
                // Stored sections were sized by the old length and could pass the length check in
                // a misleading way, so they are discarded.
                m_SourceTimes.Clear();
            }
        }




    }
}
