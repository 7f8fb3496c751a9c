/*
 * Dispatches change events from a linked time-display layout to the matching spectral pages and
 * keeps the layout model in step with that display. Incoming events are keyed and stored under
 * _ytLock. A timer-style handler swaps out the batch and routes each event by source to a layout,
 * page, pane or trace handler. SetLinkedDisplay and SyncWithDisplay rebuild the local page list
 * from the display's pages by name, remove extras and pick the active page. Start time, sweep ID,
 * colours, fonts and progress are recalculated from the display along the way. Page list changes
 * happen under m_Lock.
 */
using Perception.SpectralDisplay.Data;
using Perception.Common;
using Perception.Common.Helpers;
using Perception.Components;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.Interfaces.DisplayLink;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using TimeDisplayLib;
using TimeView;
using System.Threading;
using Timer = System.Timers.Timer;
using Perception.Win32;
using Perception.Core.Extensions;
using Perception.EngineCommon;
using System.ComponentModel;
using Perception.SpectralDisplay.Data.Properties;

namespace Perception.SpectralDisplay.Data.Model
{
    /// <summary>
    /// Base layout to implement similar functionality for View Model. Needs to be implemented for ILO and DXF seperately.
    /// </summary>
    /// <seealso cref="Perception.Interfaces.IWPFBaselayout" />
    public abstract partial class BaseLayoutDataModel
    {
        #region Hook

        #region Sync

        /// <summary>
        /// SetLinkedDisplay calls this before dropping the current layout, and CleanupCOM calls it
        /// again right after, so it can run twice in a row with no hook in between. DisposeInternal
        /// also calls it.
        /// </summary>
        internal abstract void UnhookAbstract();

        /// <summary>
        /// Called from SetLinkedDisplay only after m_itfLinkedDisplayLayout holds the new layout,
        /// and from PostLoad.
        /// </summary>
        internal abstract void HookAbstract();
        #endregion

        #endregion

        #region Timestamp EventWork
        /// <summary>
        /// Does not handle the event. It only queues it so that ExecuteYtEvents can run it later,
        /// off the caller's thread and in a batch.
        /// </summary>
        private void LinkedDisplay_Layout_Changed(object iDispOrigin, LayoutEventSourceType source,
            LayoutEventChangedType Changed, object iDispParam1, object iDispParam2,
            EventChangedMask lParam3)
        {
            lock (_ytLock)
            {
                // The key joins the origin's hash code, the enum names, the two parameters' hash
                // codes and the mask. A null parameter adds an empty segment, because
                // Convert.ToString returns an empty string for null. Events whose parts match this
                // way count as the same event.
                string key = Convert.ToString(iDispOrigin.GetHashCode()) + "_" + Convert.ToString(source) + "_" +
                    Convert.ToString(Changed) + "_" + Convert.ToString(iDispParam1?.GetHashCode()) + "_" +
                    Convert.ToString(iDispParam2?.GetHashCode()) + "_" + Convert.ToString(lParam3);
                // A repeat of a queued event is dropped, so the first copy is kept and a burst of
                // identical notifications runs only once per batch.
                if (!_ytEvents.ContainsKey(key))
                {
                    _ytEvents.Add(key, new YtEvent(iDispOrigin, source, Changed, iDispParam1, iDispParam2, lParam3));
                }
            }
        }

        /// <summary>
        /// The signature matches a System.Timers.Timer Elapsed handler.
        /// </summary>
        private void ExecuteYtEvents(object source, ElapsedEventArgs e)
        {
            Dictionary<string, YtEvent> events;
            // The queue is swapped for a fresh dictionary inside the lock, and the old batch is
            // handled after the lock is released. Events that arrive while the batch runs go into
            // the new dictionary and wait for the next run.
            lock (_ytLock)
            {
                events = _ytEvents;
                _ytEvents = new Dictionary<string, YtEvent>();
            }

            // Events run in the dictionary's enumeration order. Each DoYtEvents call catches its
            // own exceptions, so one failing event does not stop the rest of the batch.
            foreach (YtEvent ytEvent in events.Values)
            {
                DoYtEvents(ytEvent.IDispOrigin, ytEvent.Source, ytEvent.Changed, ytEvent.IDispParam1, ytEvent.IDispParam2, ytEvent.LParam3);
            }
        }

        /// <summary>
        /// Layout, global page and global pane events are always handled. Pages, page, pane and
        /// trace events are handled only when _isDisplayLinked is true. The raw mask is cast to the
        /// mask type that matches the source.
        /// </summary>
        private void DoYtEvents(object iDispOrigin, LayoutEventSourceType source,
            LayoutEventChangedType changed, object iDispParam1, object iDispParam2,
            EventChangedMask lParam3)
        {
            try
            {
                switch (source)
                {
                    case LayoutEventSourceType.LEST_LAYOUT:
                        OnLayoutChanged(changed, iDispParam1, iDispParam2, (LayoutChangeMask)lParam3);

                        break;
                    case LayoutEventSourceType.LEST_PAGE_GLOBAL:
                        OnGlobalPagePropChanged(iDispOrigin, (PageChangeMask)lParam3);

                        break;
                    case LayoutEventSourceType.LEST_PANE_GLOBAL:
                        OnGlobalPanePropChanged(iDispOrigin, (PaneChangeMask)lParam3);

                        break;
                    default:
                        // When not display-linked, only global properties follow the display, and
                        // structural changes are ignored.
                        if (!_isDisplayLinked)
                        {
                            return;
                        }

                        switch (source)
                        {
                            case LayoutEventSourceType.LEST_PAGES:
                                OnPagesChanged(changed, iDispParam1, iDispParam2);

                                break;
                            case LayoutEventSourceType.LEST_PAGE:
                                OnPageChanged(changed, iDispOrigin, iDispParam1, iDispParam2, (PageChangeMask)lParam3);

                                break;
                            case LayoutEventSourceType.LEST_PANE:
                                OnPanesChanged(changed, iDispOrigin, iDispParam1, iDispParam2, lParam3);

                                break;
                            case LayoutEventSourceType.LEST_TRACES:
                                OnTracesChanged(changed, iDispOrigin, iDispParam1, iDispParam2, (TraceChangeMask)lParam3);

                                break;
                            case LayoutEventSourceType.LEST_TRACE:
                                OnTraceChanged(changed, iDispOrigin, iDispParam1, iDispParam2, (TraceChangeMask)lParam3);

                                break;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported and not rethrown.
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
            }
        }

        private void OnGlobalPanePropChanged(object iDispOrigin, PaneChangeMask paneChange)
        {
            // Only a grid colour change is handled here. Any other pane flag is ignored.
            if (paneChange.HasFlag(PaneChangeMask.Grid_Color))
            {
                DPaneProp paneProp = iDispOrigin as DPaneProp;
                if (paneProp == null)
                {
                    return;
                }

                // FromOle reads the display's OLE colour integer into a System.Drawing colour. Its
                // channels are then copied into a WPF colour for GridColor.
                Color colorTranslator = ColorTranslator.FromOle((int)paneProp.GridColor);
                GridColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
            }
        }

        /// <summary>
        /// One mask can carry several flags, and each block is checked in turn. If the origin is
        /// not a DPageProp, the first block that needs it returns and the later flags are skipped.
        /// </summary>
        private void OnGlobalPagePropChanged(object iDispOrigin, PageChangeMask pageChange)
        {
            if (pageChange.HasFlag(PageChangeMask.Color_Background))
            {
                DPageProp pageProp = iDispOrigin as DPageProp;
                if (pageProp == null)
                {
                    return;
                }

                Color colorTranslator = ColorTranslator.FromOle((int)pageProp.BackgroundColor);
                BackColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
            }
            if (pageChange.HasFlag(PageChangeMask.Color_Foreground))
            {
                DPageProp pageProp = iDispOrigin as DPageProp;
                if (pageProp == null)
                {
                    return;
                }

                Color colorTranslator = ColorTranslator.FromOle((int)pageProp.ForegroundColor);
                ForeColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
            }
            if (pageChange.HasFlag(PageChangeMask.Font_Facename) || pageChange.HasFlag(PageChangeMask.Font_PointSize))
            {
                DPageProp pageProp = iDispOrigin as DPageProp;
                if (pageProp == null)
                {
                    return;
                }

                Font = new Font(pageProp.FaceName, (float)pageProp.FontSize);
            }
            // This returns straight away, so an XAnno_Mode flag in the same mask is not handled.
            if (pageChange.HasFlag(PageChangeMask.YAnno_Width))
            {
                NotifyPropertyChanged("YAnnoWidthRatio");
                return;
            }
            if (pageChange.HasFlag(PageChangeMask.XAnno_Mode))
            {
                // DisplayedStartTime is notified before the origin type check, so it fires even
                // when the mode cannot be read.
                NotifyPropertyChanged("DisplayedStartTime");

                DPageProp pageProp = iDispOrigin as DPageProp;
                if (pageProp == null)
                {
                    return;
                }

                XAnnotationMode = pageProp.XAnnoMode;
            }
        }

        /// <summary>
        /// Finds the local page whose linked DPage is the trace's page and forwards the change to
        /// it. DataChanged then refreshes SampleRate, and DataAdded may set the start time through
        /// ResetStartTime.
        /// </summary>
        private void OnTraceChanged(LayoutEventChangedType changed, object iDispOrigin, object iDispParam1,
            object iDispParam2, TraceChangeMask traceChange)
        {
            DTrace trace = iDispOrigin as DTrace;
            if (trace == null)
            {
                return;
            }

            BasePage page = GetLinkedPage(trace.Pane.Page);

            if (page == null)
            {
                return;
            }

            page.LinkedPage_Trace_Changed(trace, changed, iDispParam1, iDispParam2, traceChange);
            if (traceChange.HasFlag(TraceChangeMask.DataChanged))
            {
                NotifyPropertyChanged(c_SampleRate);
            }

            if (traceChange.HasFlag(TraceChangeMask.DataAdded))
            {
                ResetStartTime();
            }
        }

        private void OnTracesChanged(LayoutEventChangedType changed, object iDispOrigin,
            object iDispParam1, object iDispParam2, TraceChangeMask lParam3)
        {
            // A sync event on the trace collection resyncs the whole layout and then lets the
            // derived class adjust the start time.
            if (changed == LayoutEventChangedType.LECT_SYNC)
            {
                SyncWithDisplay(m_itfLinkedDisplayLayout);
                UpdateStartTime();
                return;
            }

            // For collection events, the affected trace comes in the first parameter, not in the
            // origin.
            DTrace trace = iDispParam1 as DTrace;
            if (trace == null)
            {
                return;
            }

            BasePage page = GetLinkedPage(trace.Pane.Page);

            if (page == null)
            {
                return;
            }

            page.LinkedPage_Traces_Changed(trace, changed, iDispParam1, iDispParam2, lParam3);

            // Adding or removing a trace can change which signal sets the start time, so the start
            // time is recalculated.
            if (changed == LayoutEventChangedType.LECT_ADD || changed == LayoutEventChangedType.LECT_REMOVE)
            {
                UpdateStartTime();
            }
        }

        private void OnPanesChanged(LayoutEventChangedType changed, object iDispOrigin, object iDispParam1,
            object iDispParam2, EventChangedMask lParam3)
        {
            if (changed == LayoutEventChangedType.LECT_SYNC)
            {
                SyncWithDisplay(m_itfLinkedDisplayLayout);
                return;
            }

            // If the parameter is not a DPane, GetLinkedPage gets null and returns null, so
            // nothing is forwarded.
            DPane pane = iDispParam1 as DPane;
            BasePage page = GetLinkedPage(pane?.Page);

            page?.LinkedPage_Panes_Changed(pane, changed, iDispParam1, iDispParam2, lParam3);
        }

        private void OnPageChanged(LayoutEventChangedType changed, object iDispOrigin, object iDispParam1,
            object iDispParam2, PageChangeMask pageMask)
        {
            DPage page = iDispOrigin as DPage;
            BasePage itfPage = GetLinkedPage(page);

            itfPage?.LinkedPage_Page_Changed(changed, iDispParam1, iDispParam2, pageMask);
        }

        /// <summary>
        /// Pages are matched by COM identity through EngineHelper.ComObjectsEqual, not by name. The
        /// search runs over the snapshot from GetPages, so it does not hold m_Lock. It returns the
        /// first match, or null when the input is null or nothing matches.
        /// </summary>
        private BasePage GetLinkedPage(DPage itfPage)
        {
            if (itfPage == null)
            {
                return null;
            }

            BasePage itfRetPage = null;

            IReadOnlyCollection<IWPFBasePage> Pages = GetPages();
            foreach (BasePage basePage in Pages)
            {
                if (EngineHelper.ComObjectsEqual(basePage.LinkedPage, itfPage))
                {
                    itfRetPage = basePage;
                    break;
                }
            }

            return itfRetPage;
        }

        private void OnPagesChanged(LayoutEventChangedType changed, object iDispParam1,
            object iDispParam2)
        {
            // LECT_SYNC rebuilds everything, LECT_SET changes the active page, and LECT_ADD and
            // LECT_REMOVE insert or remove a single local page.
            switch (changed)
            {
                case LayoutEventChangedType.LECT_SYNC:

                    SyncWithDisplay(m_itfLinkedDisplayLayout);
                    NotifyPropertyChanged(c_SampleRate);

                    break;
                case LayoutEventChangedType.LECT_SET:
                    DPage page = iDispParam1 as DPage;
                    BasePage itfPage = GetLinkedPage(page);
                    if (itfPage == null)
                    {
                        break;
                    }

                    SetActivePage(itfPage);
                    break;

                case LayoutEventChangedType.LECT_ADD:
                    DPage addPage = iDispParam1 as DPage;
                    if (addPage == null)
                    {
                        break;
                    }

                    // The display's page index is 1-based, which is what InsertPage expects. A
                    // value below 1 means the page was not found, and the handler returns without
                    // inserting.
                    int index = m_itfLinkedDisplayLayout.Pages.Index(addPage);
                    if (index < 1)
                    {
                        return;
                    }

                    var pageObj = InsertPage(index, addPage);
                    break;

                case LayoutEventChangedType.LECT_REMOVE:
                    {
                        DPage remPage = iDispParam1 as DPage;
                        BasePage remItfPage = GetLinkedPage(remPage);

                        if (remItfPage == null)
                        {
                            break;
                        }

                        // After a page is removed, the derived class is told that its data is no
                        // longer valid.
                        RemovePage(remItfPage);
                        DataInvalidatedAbstract();
                    }
                    break;
            }
        }

        private void OnLayoutChanged(LayoutEventChangedType changed, object iDispParam1,
            object iDispParam2, LayoutChangeMask changeMask)
        {
            switch (changed)
            {
                case LayoutEventChangedType.LECT_SYNC:
                    // A layout-level sync is ignored for a model that is not display-linked.
                    if (_isDisplayLinked)
                    {
                        SyncWithDisplay(m_itfLinkedDisplayLayout);
                    }
                    break;
                case LayoutEventChangedType.LECT_PROPERTY:
                    {
                        // A change to the sweep ID, time mode or review mode can change the
                        // effective sweep ID, so it is recomputed. For example, leaving
                        // dataset-loading review mode makes GetSweepID return -1.
                        if (changeMask.HasFlag(LayoutChangeMask.SweepID) ||
                            changeMask.HasFlag(LayoutChangeMask.TimeMode) ||
                            changeMask.HasFlag(LayoutChangeMask.ReviewMode))
                        {
                            m_nSweepId = GetSweepID();
                            NotifyPropertyChanged(c_SweepID);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the liked display to a given display
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="bUpdateTimes">True to update the start time.  This is necessary when multiple displays are updated since the
        /// start time is only for the display you are linking to.</param>
        /// <param name="bSync">True to disconnect from an existing display and link to the new one</param>
        public void SetLinkedDisplay(ITimeDisplay newValue, bool bUpdateTimes, bool bSync)
        {
            // An unlicensed model never links, and the call is ignored.
            if (!IsLicensed)
            {
                return;
            }

            // Linking to the display that is already linked is a no-op. With no current link, a
            // null newValue also returns here, because both sides are null.
            if (m_itfLinkedDisplayLayout == newValue?.Layout)
            {
                return;
            }

            // The order matters. Event hooks come off first, pages are unsynced when bSync is set,
            // and then CleanupCOM drops the old layout. Only after that are the new layout stored
            // and hooked.
            UnhookAbstract();

            if (bSync)
            {
                UnSync();
            }

            CleanupCOM();

            if (newValue != null)
            {
                m_itfLinkedDisplayLayout = newValue.Layout;
                HookAbstract();
            }

            SetLinkedDisplayAbstract(newValue);

            // Setting StartTime to NaN makes the later ResetStartTime take the page's signal
            // start, because ResetStartTime only overwrites a start time that is NaN.
            if (m_itfLinkedDisplayLayout != null)
            {
                // force a recalculation of the start time
                StartTime = double.NaN;
            }

            // With bSync and a null newValue, SyncWithDisplay gets a null layout and clears all
            // local pages through CleanLayout.
            if (bSync)
            {
                SyncWithDisplay(m_itfLinkedDisplayLayout, bUpdateTimes);
            }

            NotifyPropertyChanged("YAnnoWidthRatio");
        }

        /// <summary>
        /// Takes the active page's signal start, or NaN if there is no active page. It keeps the
        /// current StartTime when both values are numbers. For example, a StartTime of 2.0 and a
        /// page start of 0.5 stay at 2.0. A StartTime of NaN with a page start of 0.5 becomes 0.5.
        /// With no active page, StartTime becomes NaN.
        /// </summary>
        private void ResetStartTime()
        {
            double dStartTime = double.NaN;
            var activePage = ActivePage;
            if (activePage != null)
            {
                dStartTime = activePage.GetSignalStartTime();
            }

            if (!double.IsNaN(StartTime) && !double.IsNaN(dStartTime))
            {
                return;
            }

            ResetStartTimeAbstract(dStartTime);
            StartTime = dStartTime;

            NotifyPropertyChanged(c_SampleRate);
        }


        /// <summary>
        /// The derived class may change the current start time through the ref parameter. The
        /// result is written back through the StartTime setter, which also passes it to
        /// SetStartTimeAbstract.
        /// </summary>
        private void UpdateStartTime()
        {
            double dStartTime = StartTime;

            UpdateStartTimeAbstract(ref dStartTime);

            StartTime = dStartTime;
        }

        public void ForceResetStartTime()
        {
            ForceResetStartTimeAbstract();
        }

        protected virtual void ForceResetStartTimeAbstract()
        {

        }

        /// <summary>
        /// Returns -1 unless a layout is linked and is in dataset-loading review mode. Only then is
        /// the display's SweepID used.
        /// </summary>
        private int GetSweepID()
        {
            if (m_itfLinkedDisplayLayout == null)
            {
                return -1;
            }

            if (m_itfLinkedDisplayLayout.ReviewMode != ReviewModeType.RMT_DatasetLoadingMode)
            {
                return -1;
            }

            return m_itfLinkedDisplayLayout.SweepID;
        }

        /// <summary>
        /// Hooked to the active page in the ActivePage setter. It passes ActiveTrace changes on
        /// unchanged and turns SampleRateSource changes into a SampleRate notification, since
        /// SampleRate is read through the active page.
        /// </summary>
        private void OnActivePageChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case ("ActiveTrace"):
                    NotifyPropertyChanged("ActiveTrace");
                    break;
                case ("SampleRateSource"):
                    NotifyPropertyChanged(c_SampleRate);
                    break;
            }
        }

        private void SetActivePage(IWPFBasePage page)
        {
            // The ActivePage setter casts to BasePage, so a null or non-BasePage argument leaves
            // no active page. The later calls then get null.
            ActivePage = page as BasePage;
            m_objActivePage?.SetActiveTrace();

            SetActivePageAbstract(m_objActivePage);
        }

        private void SyncWithDisplay(DLayout itfLinkedDisplayLayout)
        {
            SyncWithDisplay(itfLinkedDisplayLayout, true);
        }

        /// <summary>
        /// Makes the local page list match the display's pages in order. Each display page at
        /// position i (1-based in the COM collection) is matched by name to a local page. That page
        /// is moved to index i or inserted there, and then synced. Local pages beyond the display's
        /// count are removed.
        /// </summary>
        private void SyncWithDisplay(DLayout itfLinkedDisplayLayout, bool bUpdateStartTime)
        {
            // A null layout means unlink. Every local page is unsynced and disposed.
            if (itfLinkedDisplayLayout == null)
            {
                CleanLayout(true);
                return;
            }

            if (!IsLicensed)
            {
                return;
            }

            SyncProperties(itfLinkedDisplayLayout);

            // A model that is not display-linked copies only the global properties and keeps its
            // own pages.
            if (!_isDisplayLinked)
            {
                return;
            }

            DPages itfPages = itfLinkedDisplayLayout.Pages;
            for (int i = 0; i < itfPages.Count; i++)
            {
                DPage itfPage = itfPages[i + 1];

                // The local list is shorter than the display's, so a new page is added at the end.
                if (m_lstPages.Count < i + 1)
                {
                    InsertPage(i + 1, itfPage);
                }
                else
                {
                    BasePage existingPage = null;
                    var pages = GetPages();
                    foreach (BasePage page in pages)
                    {
                        // The name search covers the whole list, so a page found later is moved
                        // forward. For example, display pages [B, A] and local pages [A, B]: at
                        // i=0, B moves from index 1 to 0, giving [B, A], and at i=1, A is already
                        // in place.
                        if (string.Compare(page?.Name, itfPage?.Name) == 0)
                        {
                            existingPage = page;
                            break;
                        }
                    }

                    if (existingPage != null)
                    {
                        lock (m_Lock)
                        {
                            m_lstPages.Remove(existingPage);
                            m_lstPages.Insert(i, existingPage);
                        }
                    }
                    else
                    {
                        InsertPage(i + 1, itfPage);
                    }
                }

                // The false argument is passed on each page sync while the layout sync continues.
                m_lstPages[i].SyncWithPage(itfPage, false);
            }

            // Pages are collected first and removed afterwards, because RemovePage changes
            // m_lstPages while it is being indexed.
            List<IWPFBasePage> removePageList = new List<IWPFBasePage>();
            for (int i = itfPages.Count; i < m_lstPages.Count; i++)
            {
                removePageList.Add(m_lstPages[i]);
            }

            foreach (BasePage page in removePageList)
            {
                RemovePage(page);
            }

            // The display's active index is 1-based and is clamped to the local count. For
            // example, an index of 3 with two local pages activates m_lstPages[1]. An index of 0
            // clears the active page.
            int index = itfPages.ActivePageIndex;

            if (index > m_lstPages.Count)
            {
                index = m_lstPages.Count;
            }

            if (index > 0)
            {
                SetActivePage(m_lstPages[index - 1]);
            }
            else
            {
                SetActivePage(null);
            }

            if (bUpdateStartTime)
            {
                ResetStartTime();
            }

            NotifyPropertyChanged("ActivePage");


            SyncWithDisplayAbstract(itfLinkedDisplayLayout);

            NotifyPropertyChanged(c_SampleRate);
        }

        protected abstract void SyncWithDisplayAbstract(TimeView.DLayout itfLinkedDisplayLayout);

        /// <summary>
        /// Calculate the progress of syncing the display to the data.  This is used to sync the progress meter to
        /// the data.  The progress is measured by totalling the number of items that have been synced (sweeps) / total number of items
        /// that need to be synced (sweeps * pages).  Columns are not counted since they are necessary for all syncs.
        /// </summary>
        /// <returns></returns>
        private double CalcLayoutProgress()
        {
            double dProgress = 1.0;

            // When pages exist, the result is the mean of their ProcessProgress values. For
            // example, pages at 1.0, 0.5 and 0.0 give 0.5.
            var pages = Pages;
            if (pages.Count > 0)
            {
                dProgress = 0;
                double dTotalPageProgress = 0.0;
                foreach (BasePage page in pages)
                {
                    dTotalPageProgress += page.ProcessProgress;
                }

                dProgress += dTotalPageProgress / (double)pages.Count;
            }
            else if (Traces?.Count > 0)
            {
                //If there are no panes, check to see if there is anything to process.  If not, processing is complete (dProgress remains at 100%)
                dProgress = 1.0;
                IWPFBaseTrace[] traces;
                // Traces comes from the active page. It is copied under m_Lock so that summing
                // does not meet a collection being changed.
                lock (m_Lock)
                {
                    traces = new IWPFBaseTrace[Traces.Count];
                    Traces.CopyTo(traces, 0);
                }

                if (traces.Length != 0)
                {
                    dProgress = 0;
                    double dTotalPageProgress = 0.0;
                    foreach (BaseTrace trace in traces)
                    {
                        dTotalPageProgress += trace.ProcessProgress;
                    }

                    dProgress += dTotalPageProgress / (double)traces.Length;
                }
            }
            // With neither pages nor traces, the result stays 1.0, meaning nothing is left to
            // process.
            return dProgress;
        }

        /// <summary>
        /// Syncs the properties of the spectra display with that of the attached display
        /// </summary>
        private void SyncProperties(DLayout itfLinkedDisplayLayout)
        {
            // A missing layout, layout property object or page/pane property object leaves the
            // matching local values as they are.
            if (itfLinkedDisplayLayout == null)
            {
                return;
            }

            DLayoutProp pLayoutProp = itfLinkedDisplayLayout.LayoutProp;

            if (pLayoutProp == null)
            {
                return;
            }

            DPageProp pPageProp = pLayoutProp.PageProp;

            Color colorTranslator;

            // Copy the time display colors
            if (pPageProp != null)
            {
                colorTranslator = ColorTranslator.FromOle((int)pPageProp.BackgroundColor);
                BackColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
                colorTranslator = ColorTranslator.FromOle((int)pPageProp.ForegroundColor);
                ForeColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
                Font = new Font(pPageProp.FaceName, (float)pPageProp.FontSize);
                XAnnotationMode = pPageProp.XAnnoMode;
            }

            DPaneProp pPaneProp = pLayoutProp.PaneProp;
            if (pPaneProp != null)
            {
                colorTranslator = ColorTranslator.FromOle((int)pPaneProp.GridColor);
                GridColor = System.Windows.Media.Color.FromArgb(colorTranslator.A, colorTranslator.R, colorTranslator.G, colorTranslator.B);
                // The grid sizes go into the fallback fields that HorizontalDivisions and
                // VerticalDivisions return while no local division count has been set.
                _panePropHorDivisions = pPaneProp.GridWidth;
                _panePropVerDivisions = pPaneProp.GridHeight;
            }

            // The sweep ID is refreshed here without a SweepID notification, because callers raise
            // their own notifications.
            m_nSweepId = GetSweepID();

            SyncPropertiesAbstract(itfLinkedDisplayLayout);
        }

        protected abstract void SyncPropertiesAbstract(DLayout itfLinkedDisplayLayout);

        /// <summary>
        /// Tears down everything tied to the display. It optionally unsyncs pages, unhooks and
        /// drops the layout, disposes every page and the cached read-only wrapper, and empties the
        /// list. The active page is disposed and cleared directly, without going through the
        /// ActivePage setter and its notifications.
        /// </summary>
        private void CleanLayout(bool bRemoveLink)
        {
            if (bRemoveLink)
            {
                UnSync();
            }

            CleanupCOM();

            foreach (IWPFBasePage item in m_lstPages)
            {
                item.Dispose();
            }

            m_readPages?.Dispose();
            m_readPages = null;

            m_lstPages.Clear();

            m_objActivePage?.Dispose();
            m_objActivePage = null;
        }
        #region COM and MFC helpers
        /// <summary>
        /// Unhooks the events before clearing the layout reference, so that the derived class still
        /// sees the layout it is unhooking from.
        /// </summary>
        private void CleanupCOM()
        {
            UnhookAbstract();

            m_itfLinkedDisplayLayout = null;
        }
        /// <summary>
        /// Abstraction for ILO and SDF to UnSync
        /// </summary>
        protected abstract void UnSyncAbstract();
        /// <summary>
        /// The derived class unsyncs first. The pages are then copied under m_Lock and unsynced
        /// outside the lock, so page code does not run while the list is locked.
        /// </summary>
        private void UnSync()
        {
            UnSyncAbstract();

            List<IWPFBasePage> pages = null;
            lock (m_Lock)
            {
                pages = new List<IWPFBasePage>(m_lstPages);
            }
            foreach (BasePage basePage in pages)
            {
                basePage.UnSync();
            }

        }

        public abstract BasePage CreatePage();

        internal abstract void DataSourceValidityChangedAbstract();
        internal abstract void DataInvalidatedAbstract();
        internal abstract void PostLoadAbstract();

        /// <summary>
        /// Index is 1-based and is made 0-based before insertion. If a local page is already linked
        /// to the same COM page, that page is returned and nothing is inserted. A null result from
        /// CreatePage also inserts nothing. With no DPage, the page gets a default name formatted
        /// with the current page count.
        /// </summary>
        private BasePage InsertPage(int Index, DPage itfPage)
        {
            Index--;
            BasePage basePage = null;
            lock (m_Lock)
            {
                if (itfPage != null)
                {
                    for (int i = 0; i < m_lstPages.Count; i++)
                    {
                        BasePage pageTest = m_lstPages[i] as BasePage;
                        if (EngineHelper.ComObjectsEqual(pageTest.LinkedPage, itfPage))
                        {
                            return pageTest;
                        }
                    }
                }

                basePage = CreatePage();
                if (basePage == null)
                {
                    return basePage;
                }

                if (itfPage != null)
                {
                    basePage.Name = itfPage.Name;
                    basePage.LinkedPage = itfPage;
                }
                else
                {
                    // Create a default callout name
                    basePage.Name = string.Format(Resources.IDS_SpectralPage, m_lstPages.Count);
                }

                {
                    m_lstPages.Insert(Index, basePage);
                }
            }
            return basePage;
        }

        /// <summary>
        /// Remove the spectra page from the collection
        /// </summary>
        /// <param name="Page">The page to delete</param>
        /// <returns>the next page to activate.  Returns null if none exists.</returns>
        private BasePage RemovePage(BasePage Page)
        {
            // Under m_Lock, removes the page and picks a successor. It is the page that moved into
            // the removed slot, else the last page, else null. For example, removing B from [A, B,
            // C] gives C, and removing C gives B. The successor is activated only if the removed
            // page's name matches the active page's name. The removed page is then disposed. If
            // the page is not in the list, nothing changes and the given page is returned.
            IWPFBasePage iPage = Page;
            bool bActivatePage = false;
            lock (m_Lock)
            {
                // Get the index of the page in the collection
                int nIndex = m_lstPages.IndexOf(iPage);

                // If the page is active, we need to make another page active
                bool bFound = m_lstPages.Remove(iPage);
                if (bFound)
                {
                    // try to activate the next page
                    if (m_lstPages.Count > nIndex) // use > not >= because it was removed
                    {
                        iPage = m_lstPages[nIndex];
                    }
                    else if (m_lstPages.Count > 0)
                    {
                        iPage = m_lstPages[m_lstPages.Count - 1];
                    }
                    else
                    {
                        iPage = null;
                    }

                    // See if we need to deactivate this page
                    bActivatePage = m_objActivePage?.Name.Equals(Page.Name) ?? false;
                }

                if (bFound)
                {
                    if (bActivatePage)
                    {
                        // SetActivePage runs inside m_Lock. Its property notifications fire while
                        // the lock is held, and the lock can be taken again on this thread.
                        SetActivePage(iPage);
                    }
                    Page.Dispose();
                    Page = null;
                }
            }
            return iPage as BasePage;
        }

        private const int TIME_DOMAIN_DISPLAY_YANNO_WIDTH_DEFAULT_IN_PIXELS = 96;
        /// <summary>
        /// Divides the display's page Y-annotation width by the 96-pixel default. For example, a
        /// width of 144 gives 1.5. It returns NaN when there is no linked layout or no page
        /// properties.
        /// </summary>
        private double GetYAnnoWidthRatio()
        {
            DLayout LinkedDisplayLayout = this.LinkedDisplayLayout;
            if (LinkedDisplayLayout == null)
            {
                return double.NaN;
            }
            DLayoutProp layoutProp = LinkedDisplayLayout.LayoutProp;
            if (layoutProp == null)
            {
                return double.NaN;
            }
            DPageProp pageProp = layoutProp.PageProp;
            if (pageProp == null)
            {
                return double.NaN;
            }
            double dYAnnoWidthInPixels = pageProp.YAnnoWidth;
            return dYAnnoWidthInPixels / TIME_DOMAIN_DISPLAY_YANNO_WIDTH_DEFAULT_IN_PIXELS;
        }

        #endregion

        #endregion

        #region Helpers
        /// <summary>
        /// When the removed sheet component's user name equals the linked display name, the link is
        /// cleared through the LinkedDisplay setter, which unlinks and resyncs.
        /// </summary>
        private void m_Manager_ItemRemoved(object sender, GenericEventArgs<ISheetComponent> e)
        {
            try
            {
                if (LinkedDisplay != null)
                {
                    if (string.Compare(e.Data.UserName, LinkedDisplay) == 0)
                    {
                        LinkedDisplay = null;
                    }
                }
            }
            catch (Exception ex)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
                // On any error the link is cleared anyway, so the model does not keep a name for a
                // component that was being removed.
                LinkedDisplay = null;
            }
        }

        /// <summary>
        /// Being static, this one lock object is shared by every instance of every derived layout.
        /// </summary>
        protected static object _dataLock = new object();
        #endregion
    }
}
