using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.Interfaces;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;

namespace Perception.SpectralDisplay.Data
{
    public abstract partial class BasePage : PropertyChanged, IWPFBasePage
    {
        /// <summary>
        /// Synchronizes the traces of this page with the traces of the given page.
        /// </summary>
        public void SyncWithPage( DPage page, bool bSetActiveTrace )
		{
			if ( page == null )
				return;
			if ( m_DataManager == null )
				return;

			//This list will hold our match traces & connections between their base class & time interop equivalents
			List<DoSyncHelper> syncMap = new List<DoSyncHelper>( );

			//This collection will hold any old/unused traces.
			List<IWPFBaseTrace> tracesRemaining = new List<IWPFBaseTrace>( );

			Name = page.Name;
			lock ( m_Lock )
				LinkedPage = page;

			//Fill a collection with our traces, then remove those which are difference.
			HashSet<string> datasourceHash = new HashSet<string>( );

			// Index counts the accepted traces. After the loop, the first Index entries of
			// m_lstTraces are this page's traces in pane order, and any entries beyond them are
			// stale.
			int Index = 0;
			DPanes panes = page?.Panes;
			if ( panes != null )
			{
				foreach ( DPane pane in panes as IDPanes )
				{
					DTraces TraceList = pane?.Traces;
					if ( TraceList != null )
					{
						foreach ( DTrace trace in TraceList as IDTraces )
						{
							string DataSourceName = string.Empty;
							//Don't process malformed or empty data source traces, also don't process traces that we've already seen.
							if ( IsDataSourceForTraceValid( trace, out DataSourceName ) && !datasourceHash.Contains(DataSourceName))
							{
								datasourceHash.Add( DataSourceName );
								IWPFBaseTrace newTrace = null;

								//Check if we will be able to add this trace to our lists
								if ( TraceCount < ( Index + 1 ) )
								{
									newTrace = InsertTrace(Index + 1, trace);
								}
								else //Reuse an old trace
								{
									// Reuse is matched by PoolEntry. The trace is taken out of
									// both lists and reinserted at Index.
									foreach ( BaseTrace basicTrace in AvailableTraces )
									{
										if ( string.Compare( basicTrace.PoolEntry, DataSourceName ) == 0 )
										{
											newTrace = basicTrace;
											break;
										}
									}

									//Move this old trace to its new position
									if ( newTrace != null )
									{
										BaseTrace newBaseTrace = newTrace as BaseTrace;
										percLib32.PERC_ASSERT( newBaseTrace != null, 
											"Assumption that we can use any IWPFBaseTrace as BaseTrace class is no longer true!", 
											percLib32.PercSeverity.SEVERITY_CALLER_ERROR );

										// The trace is also dropped from the selected list.
										// InsertTraceToMemberList then re-adds it according to
										// m_reloadTraces instead of duplicating it.
										lock ( m_Lock )
										{
											m_lstTraces.Remove( newBaseTrace );
											m_lstSelectedTraces.Remove( newBaseTrace );
										}

										InsertTraceToMemberList( Index, newBaseTrace );
									}
									else
									{
										newTrace = InsertTrace(Index + 1, trace);
									}
								}

								percLib32.PERC_ASSERT( newTrace != null, "Expected a trace to update", percLib32.PercSeverity.SEVERITY_ERROR );
								if ( newTrace != null )
								{
									syncMap.Add( new DoSyncHelper( newTrace, trace ) );
								}

								Index = Index + 1;
							}
						}
					}
				}
			}

			lock ( m_Lock )
			{
				// Stale traces are collected under the lock and removed afterwards, because
				// RemoveTrace takes the lock and disposes.
				for ( int nTraceIndex = Index; nTraceIndex < m_lstTraces.Count; nTraceIndex++ )
				{
					tracesRemaining.Add( m_lstTraces[nTraceIndex] );
				}
			}

			// Syncing runs only after every trace has its final position.
			foreach ( DoSyncHelper assoc in syncMap )
			{
				BaseTrace traceToUpdate = assoc.BaseTraceToUpdate as BaseTrace;
				percLib32.PERC_ASSERT( traceToUpdate != null,
					"Assumption that we can use any IWPFBaseTrace as BaseTrace class is no longer true!",
					percLib32.PercSeverity.SEVERITY_CALLER_ERROR );

				traceToUpdate.SyncWithTrace( assoc.TimeTrace );
			}

			syncMap.Clear();

			foreach ( BaseTrace oldTrace in tracesRemaining )
			{
				RemoveTrace( oldTrace );
			}

			tracesRemaining.Clear();

			if ( bSetActiveTrace )
				SetActiveTrace();

			IWPFBaseTrace firstTrace = null;
			lock ( m_Lock )
			{
				if ( m_lstSelectedTraces.Count > 0 )
				{
					firstTrace = m_lstSelectedTraces[0];
				}
			}

			// Only the first selected trace receives OnDataInvalidated.
			if ( firstTrace != null )
			{
				firstTrace.OnDataInvalidated();
			}

			SynchWithPageAbstract();
		}

        /// <summary>
        /// Stores the mapping between the BaseTrace and DTrace types so we can synchronize the traces.
        /// </summary>
        private class DoSyncHelper
        {
            #region Constructors

            public DoSyncHelper( IWPFBaseTrace newBaseTrace, DTrace newTimeTrace )
            {
                BaseTraceToUpdate = newBaseTrace;
                TimeTrace = newTimeTrace;
            }

            #endregion

            private IWPFBaseTrace _baseTraceToUpdate;
            public DTrace TimeTrace { get; private set; }

            /// <summary>
            /// The same trace as the TimeTrace, but is the interface we commonly use to manipulate the traces.
            /// </summary>
            public IWPFBaseTrace BaseTraceToUpdate
            {
                get { return _baseTraceToUpdate; }
                private set { _baseTraceToUpdate = value; }
            }
        }

        /// <summary>
        /// Inserts a trace into the member list so that it can be managed by this IWPFBasePage
        /// object.
        /// </summary>
        public void InsertTraceToMemberList( IWPFBaseTrace testTrace )
        {
            // The public overload always inserts at the front.
            InsertTraceToMemberList( 0, testTrace );
        }

        /// <summary>
        /// An out-of-range index is reported and clamped to [0, Count] rather than thrown.
        /// </summary>
        private void InsertTraceToMemberList( int Index, IWPFBaseTrace newTrace )
        {
            if ( Index < 0 )
            {
                percLib32.PERC_ASSERT_FAILURE_MSG( "Attempting to insert at negative index: " + Index.ToString() );
                Index = 0;
            }
            else if ( Index > m_lstTraces.Count )
            {
                percLib32.PERC_ASSERT_FAILURE_MSG( "Attempting to insert at index: " + Index.ToString() + " which is higher than count: " + m_lstTraces.Count.ToString() );
                Index = m_lstTraces.Count;
            }

            m_lstTraces.Insert( Index, newTrace );

            // This key rule must match UpdateTraceInfo, or saved selection state will not be found
            // again.
            string DataSourceName = newTrace.DataSourcePath;

            if ( string.IsNullOrEmpty( DataSourceName ) )
                DataSourceName = newTrace.PoolEntry ?? string.Empty;

            lock ( m_Lock )
            {
                // A known, selected source gets its saved SortOrder and is inserted in sorted
                // order. A known, unselected source stays unselected. An unknown source is
                // appended and recorded as selected at its new index, e.g. with 2 selected it is
                // recorded as (true, 2).
                if ( m_reloadTraces.ContainsKey( DataSourceName ) && m_reloadTraces[DataSourceName].Item1)
                {
                    newTrace.SortOrder = m_reloadTraces[DataSourceName].Item2;
                    m_lstSelectedTraces.InsertSorted( newTrace, _traceOrderComparator );
                }

                if(!m_reloadTraces.ContainsKey( DataSourceName ) )
				{
                    m_lstSelectedTraces.Add(newTrace);
                    m_reloadTraces.Add( DataSourceName, ( true, m_lstSelectedTraces.IndexOf( newTrace ) ) );
                }
                      
            }
        }
    }
}
