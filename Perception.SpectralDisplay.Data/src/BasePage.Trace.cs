/*
 * Holds a page's trace state: m_lstTraces lists every trace wrapper the page holds, and
 * m_lstSelectedTraces is the subset shown as Traces, from which the active trace is drawn.
 * InsertTrace and RemoveTrace manage the full list and choose a new active trace when needed,
 * while AddChannel, RemoveChannel and MoveTo change only the selection and then rebuild
 * m_reloadTraces. Public positions in IndexOf, GetTrace and InsertTrace are 1-based over the full
 * list. m_Lock guards the lists, and many members copy under it and then work outside it.
 */
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataSrcManager;
using System.Collections.ObjectModel;

namespace Perception.SpectralDisplay.Data
{
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage
	{
		#region Public Methods

		/// <summary>
		/// Every trace wrapper of the page, in linked-page order, exposed as AvailableTraces.
		/// </summary>
		private readonly ConcurrentObservableCollection<IWPFBaseTrace> m_lstTraces;
		private ReadOnlyObservableCollection<IWPFBaseTrace> _readonlyTraces;

        /// <summary>
        /// The selected subset; SetActiveTrace only stores an active trace taken from this list.
        /// </summary>
        private readonly ConcurrentObservableCollection<IWPFBaseTrace> m_lstSelectedTraces;
        protected ReadOnlyObservableCollection<IWPFBaseTrace> _readonlySelectedTraces;
        BaseTrace m_objActiveTrace = null;
		protected ISpectralDisplayLayout m_model;

		DPage m_itfLinkedPage = null;
		IDataManager m_DataManager = null;

		/// <summary>
		/// Serialization keys; Name, ActiveTrace and LinkedPage are also used as property-changed
		/// names.
		/// </summary>
		private const string c_SelectedTraces = "SelectedTraces";
		private const string c_Model = "Model";
		private const string c_Name = "Name";
		private const string c_ActiveTrace = "ActiveTrace";
		private const string c_LinkedPage = "LinkedPage";

		private string m_strName = string.Empty;

		/// <summary>
		/// Starts at 1.0, the same value CalcPageProgress returns with no selected traces.
		/// </summary>
		double m_dPageProcessProgress = 1.0;

        public int TraceCount
        {
            get
            {
                lock ( m_Lock )
                {
                    return m_lstTraces.Count;
                }
            }
        }

		#endregion Public Methods

		#region Public Properties

		public string Name
		{
			get { return m_strName; }
			set
			{
				this.SetPageName( value );
				NotifyPropertyChanged( c_Name );
			}
		}

		/// <summary>
		/// The first selected trace whose SampleRateReview is not NaN, or null when there is none.
		/// </summary>
		public IWPFBaseTrace SampleRateSource
		{
			get
			{
				IWPFBaseTrace[] tracesCopy;

				lock ( m_Lock )
				{
					if ( m_lstSelectedTraces == null || m_lstSelectedTraces.Count == 0 )
						return null;

					tracesCopy = new IWPFBaseTrace[m_lstSelectedTraces.Count];
					m_lstSelectedTraces.CopyTo( tracesCopy, 0 );
				}
	
				for ( int i = 0; i < tracesCopy.Length; ++i )
				{
					if ( !double.IsNaN( tracesCopy[i].SampleRateReview ) )
						return tracesCopy[i];
				}

				return null;
			}

		}

		public IWPFBaseTrace ActiveTrace
		{
			get
			{
				// A pending name from deserialization is matched against the PoolEntry of each
				// selected trace; it is cleared only once the active trace matches it, so later
				// reads retry.
				if ( !string.IsNullOrEmpty( m_strReloadedActiveTrace ) )
				{
					try
					{
						var tracesCopy = GetTraces();
						foreach ( BaseTrace trace in tracesCopy )
						{
							if ( string.Compare( trace.PoolEntry, m_strReloadedActiveTrace ) == 0 )
							{
								m_objActiveTrace = trace;
								break;
							}
						}
					}
					catch ( Exception e )
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
						m_objActiveTrace = null;
					}

					if ( m_objActiveTrace != null && string.Compare( m_objActiveTrace.PoolEntry, m_strReloadedActiveTrace ) == 0 )
						m_strReloadedActiveTrace = string.Empty;
				}

				return m_objActiveTrace;
			}
			set
			{
				// Requests for the current trace, or for a trace that is not selected, are
				// ignored; any other trace goes through ForceActiveTrace, which also activates it
				// in the linked page.
				lock ( m_Lock )
				{
					var newActiveTrace = value as BaseTrace;

					if ( m_objActiveTrace == newActiveTrace )
						return;

					if ( !m_lstSelectedTraces.Contains( newActiveTrace ) )
						return;
				}
				
				ForceActiveTrace( value );
			}
		}

		public System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace> Traces
		{
			get
			{
				lock ( m_Lock )
				{
					// A live read-only view of the selection, created once; it is not a snapshot.
					if ( _readonlySelectedTraces == null )
						_readonlySelectedTraces = new System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace>( m_lstSelectedTraces );
				}

				return _readonlySelectedTraces;
			}
		}

		public IWPFBaselayout Parent
		{
			get { return this.Layout; }
		}

		public int IndexOf( IWPFBaseTrace trace )
		{
			lock ( m_Lock )
			{
				// 1-based; a trace that is not found gives 0, since IndexOf returns -1.
				return m_lstTraces.IndexOf( trace as BaseTrace ) + 1;
			}
		}

		public IWPFBaseTrace GetTrace( int nIndex )
		{
			// Converts the 1-based position to 0-based; GetTrace(1) is the first trace, and
			// out-of-range values give null.
			nIndex -= 1;

			lock ( m_Lock )
			{
				if ( nIndex < 0 || nIndex >= m_lstTraces.Count )
					return null;

				return m_lstTraces[nIndex];
			}
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<IWPFBaseTrace> GetTraces()
		{
			lock ( m_Lock )
			{
				// A copy, so callers can enumerate it while the lists change.
				var selectedTraces = new List<IWPFBaseTrace>();

				foreach ( IWPFBaseTrace trace in m_lstSelectedTraces )
				{
					selectedTraces.Add( trace );
				}

				return new System.Collections.ObjectModel.ReadOnlyCollection<IWPFBaseTrace>( selectedTraces );
			}
		}

		public System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace> AvailableTraces
		{
			get
			{
				if ( _readonlyTraces == null )
					_readonlyTraces = new System.Collections.ObjectModel.ReadOnlyObservableCollection<IWPFBaseTrace>( m_lstTraces );

				return _readonlyTraces;
			}
		}

		/// <summary>
		/// A channel that is already active only raises a notification. When it becomes the only
		/// selected trace, it is made active and SampleRateSource is announced. Its data is then
		/// invalidated, and the selection map is rebuilt.
		/// </summary>
		public void AddChannel( IWPFBaseTrace channel )
		{
			lock ( m_Lock )
			{
				m_lstSelectedTraces.Add( channel );
			}

			if ( channel == this.ActiveTrace )
				NotifyPropertyChanged( c_ActiveTrace );
			else if ( m_lstSelectedTraces.Count == 1 )
			{
				SetActiveTrace( m_lstSelectedTraces[0] );
				NotifyPropertyChanged( "SampleRateSource" );
			}

			channel.OnDataInvalidated();

			UpdateTraceInfo();
		}

		/// <summary>
		/// If the removed channel is this page's active trace, the first remaining selected trace
		/// replaces it. A replacement is chosen only if a selected trace remains.
		/// </summary>
		public void RemoveChannel( IWPFBaseTrace channel )
		{
			lock ( m_Lock )
			{
				m_lstSelectedTraces.Remove( channel );

				// SetActiveTrace takes m_Lock again while it is held here, which a C# lock allows
				// on the same thread.
				if ( this.ActiveTrace == channel && m_lstSelectedTraces.Count > 0 )
					SetActiveTrace( m_lstSelectedTraces[0] );
			}

			UpdateTraceInfo();

			NotifyPropertyChanged( "SampleRateSource" );
		}

		public void MoveTo( IWPFBaseTrace channel, int index )
		{
			lock ( m_Lock )
			{
				// Reorders within the selection only, using 0-based positions, and then refreshes
				// the map so the new order is saved.
				m_lstSelectedTraces.Move( m_lstSelectedTraces.IndexOf( channel ), index );
			}
			UpdateTraceInfo();
			NotifyPropertyChanged( "SampleRateSource" );
		}

		public virtual void CleanUp()
		{
			
		}

		public RestrictionsType Restrictions
		{
			get
			{
				return this.m_model.Restrictions;
			}
		}

		#endregion Public Properties

        #region Private Methods

        private void Initialize( bool isTest = false )
		{
			// Test pages create no data manager, which makes SyncWithPage return immediately.
			if ( !isTest )
			{
				m_DataManager = new DataSrcManager.DataManagerClass();
			}

			InitializeAbstract();
		}

		private void SetPageName( string newName )
		{
			lock ( m_Lock )
				m_strName = newName;

			// A rename is pushed to the linked page as well.
			if ( LinkedPage != null )
				LinkedPage.Name = newName;
		}

		private IWPFBaseTrace InsertTrace( int Index, DTrace itfTrace )
		{
			return InsertTrace( Index, itfTrace, false );
		}

        /// <summary>
        /// Returns an existing wrapper as it is, without moving it. Otherwise it creates one, links
        /// it to itfTrace, and inserts it at Index - 1, clamped by InsertTraceToMemberList. The
        /// first trace in an empty page becomes active unless synchronizing, and CreateNewTrace
        /// returning null ends the call with null.
        /// </summary>
        private IWPFBaseTrace InsertTrace( int Index, DTrace itfTrace, bool bSynchronizing )
		{
            IWPFBaseTrace trace = GetBasicTraceFromDTrace(itfTrace);

			if ( trace != null )
            {
                return trace;
            }

            trace = CreateNewTrace( itfTrace );
			if ( trace == null )
            {
                return trace;
            }

            if (trace is ILinkedTrace linkedTrace)
			{
				linkedTrace.LinkedTrace = itfTrace;
			}

			Index = Index - 1;

			bool switchToNew = false;

			lock ( m_Lock )
			{
				InsertTraceToMemberList( Index, trace );

				switchToNew = m_lstTraces.Count == 1;
			}

            if (switchToNew && !bSynchronizing)
			{
				SetActiveTrace(trace);
			}

			return trace;
		}

		public void RemoveTrace( IWPFBaseTrace Trace )
		{
			IWPFBaseTrace updatedActiveTrace = Trace;

			bool bRemovedTrace = false;
			bool bIsActiveTrace = false;

			lock ( m_Lock )
			{
				int nTraceIndex = m_lstTraces.IndexOf( updatedActiveTrace );

				bRemovedTrace = m_lstTraces.Remove( updatedActiveTrace );

                m_lstSelectedTraces.Remove(updatedActiveTrace);

				if ( bRemovedTrace )
				{
					// The successor is the trace that now sits at the removed index, or else the
					// last trace, or null. Example: in [A, B, C], removing B gives C, and removing
					// C gives B. It is applied only if the removed trace was active.
					if ( m_lstTraces.Count > nTraceIndex )
						updatedActiveTrace = m_lstTraces[nTraceIndex];
					else if ( m_lstTraces.Count > 0 )
						updatedActiveTrace = m_lstTraces[m_lstTraces.Count - 1];
					else
						updatedActiveTrace = null;

					bIsActiveTrace = ( m_objActiveTrace == Trace );
				}
			}

            if ( bRemovedTrace )
			{
                if ( bIsActiveTrace )
					SetActiveTrace( updatedActiveTrace );

                // The removed trace is disposed outside the lock.
                if(Trace != null)
					Trace.Dispose();
            }
		}

		private void SetActiveTrace( IWPFBaseTrace trace )
		{
            if ( trace == this.m_objActiveTrace )
                return;

            var baseTrace = trace as BaseTrace;
            lock ( m_Lock )
            { 
                // A selected trace becomes active; otherwise the first selected trace does, or
                // null when none is selected. The derived hook still receives the trace as it was
                // requested.
                if ( m_lstSelectedTraces.Contains( trace ) )
                {
                    m_objActiveTrace = baseTrace;
                }
                else if ( m_lstSelectedTraces != null && m_lstSelectedTraces.Count > 0 )
                {
                    m_objActiveTrace = m_lstSelectedTraces[0] as BaseTrace;
                }
                else
                {
                    m_objActiveTrace = null;
                }
            }

            SetActiveTraceAbstract( trace );

			NotifyPropertyChanged( c_ActiveTrace );
		}

		private void CleanLayout( bool bRemoveLink )
		{
			if ( bRemoveLink )
				LinkedPage = null;

			// Iterates over a copy, because RemoveTrace changes m_lstTraces.
			foreach ( BaseTrace trace in this.AvailableTraces.ToList() )
			{
				RemoveTrace( trace );
			}
		}
		#endregion Private Methods

		/// <summary>
		/// Matches either by COM identity of the linked trace or by the local DataSourcePath
		/// equalling the trace's data source name. It locks the collection's SyncRoot, not m_Lock.
		/// </summary>
		private IWPFBaseTrace GetBasicTraceFromDTrace( DTrace itfTrace )
		{
			if ( itfTrace == null )
				return null;

			var prop = itfTrace.TraceProp;

			if ( prop == null )
				return null;

            var list = m_lstTraces as ICollection;

            lock(list.SyncRoot)
            {
                for ( int i = 0; i < m_lstTraces.Count; ++i ) {
                    var baseTrace = m_lstTraces[i] as BaseTrace;
                    if ( EngineHelper.ComObjectsEqual( baseTrace.LinkedTrace, itfTrace ) || string.Equals( baseTrace.DataSourcePath, prop.DataSourceName ) )
				    {
					    return m_lstTraces[i];
				    }
                }
            }

            return null;
		}
	}
}
