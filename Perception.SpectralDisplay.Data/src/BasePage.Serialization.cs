/*
 * Saves and restores a page: the selection map, the model, the name, and the active trace and
 * linked page, which are kept by name. Names read back on load are held as strings until the
 * LinkedPage and ActiveTrace getters can resolve them. Also holds the layout accessor, forwarding
 * of Restrictions changes, page progress as an average over the selected traces, and the earliest
 * signal start time.
 */
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.Interfaces;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;
using System;
using System.Runtime.Serialization;
using TimeView;

namespace Perception.SpectralDisplay.Data
{
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage
	{
		#region Serialization

		/// <summary>
		/// Read from the same key, c_SelectedTraces, as m_reloadTraces.
		/// </summary>
		private byte[] m_traceBuffer;

		private string m_strReloadedLinkedPage = string.Empty;
		private string m_strReloadedActiveTrace = string.Empty;

		protected BasePage( SerializationInfo info, StreamingContext context )
		{
			// Initialize runs before the trace lists and saved values are assigned.
			Initialize();

			m_lstTraces = new ConcurrentObservableCollection<IWPFBaseTrace>();
			m_lstSelectedTraces = new ConcurrentObservableCollection<IWPFBaseTrace>();
			m_traceBuffer = Tools.GetValue( info, c_SelectedTraces, m_traceBuffer );
            // The restored map gives InsertTraceToMemberList the selection flag and sort position
            // for each data source when its trace reappears.
            m_reloadTraces = SerializationHelper.GetValue<string, (bool, int)>( info, c_SelectedTraces );
            m_model = Tools.GetValue( info, c_Model, m_model );
			m_strReloadedLinkedPage = Tools.GetValue( info, c_LinkedPage, string.Empty );
			m_strReloadedActiveTrace = Tools.GetValue( info, c_ActiveTrace, string.Empty );
			m_strName = Tools.GetValue( info, c_Name, string.Empty );
		}

		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			SerializationHelper.AddValue<string, (bool, int)>( info, c_SelectedTraces, m_reloadTraces );
			info.AddValue( c_Model, m_model );
			info.AddValue( c_Name, Name );
			// The active trace is stored by its PoolEntry and the linked page by its name, each
			// only when present; on load a missing key falls back to an empty string, which means
			// nothing is pending.
			if ( ActiveTrace != null )
				info.AddValue( c_ActiveTrace, ActiveTrace.PoolEntry );
			if ( LinkedPage != null )
				info.AddValue( c_LinkedPage, LinkedPage.Name );
		}

		#endregion Serialization

		#region Linked Page

		public DPage LinkedPage
		{
			get
			{
				// A pending name is resolved against the linked display layout's pages. It is
				// cleared only after success, so each later read retries; a thrown lookup is
				// reported and leaves the link null.
				if ( !string.IsNullOrEmpty( m_strReloadedLinkedPage ) )
				{
					try
					{
						if ( Layout.LinkedDisplayLayout != null )
						{
							m_itfLinkedPage = Layout.LinkedDisplayLayout.Pages[m_strReloadedLinkedPage];
							NotifyPropertyChanged( c_LinkedPage );
						}
					}
					catch ( Exception e )
					{
						percLib32.PERC_ASSERT_FAILURE_EXCEPTION( e );
						m_itfLinkedPage = null;
					}

					if ( m_itfLinkedPage != null )
						m_strReloadedLinkedPage = string.Empty;
				}

				return m_itfLinkedPage;
			}

			set
			{
				// Clearing the pending name makes an explicitly set link take precedence over a
				// reloaded one.
				m_itfLinkedPage = value;
				m_strReloadedLinkedPage = string.Empty;
				NotifyPropertyChanged( c_LinkedPage );
			}
		}

		/// <summary>
		/// Null when the model is not a BaseLayoutDataModel.
		/// </summary>
		internal BaseLayoutDataModel Layout => m_model as BaseLayoutDataModel;

		#endregion Linked Page

		#region Wrapped Local Properties

		internal double ProcessProgress => m_dPageProcessProgress;

		#endregion Wrapped Local Properties

		#region Private Methods

		private void OnLayoutChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			switch ( e.PropertyName )
			{
				// Only Restrictions is forwarded, because this page's Restrictions property reads
				// it from the model.
				case "Restrictions":
					NotifyPropertyChanged( "Restrictions" );
					break;
			}
		}

		/// <summary>
		/// Returns 1.0 with no selected traces, and otherwise the mean ProcessProgress of the
		/// selected traces, read from a snapshot outside the lock. Example: 0.5 and 1.0 give 0.75.
		/// </summary>
		private double CalcPageProgress()
		{
			double TotalProgress = 1.0;
            IWPFBaseTrace[] tracesCopy;
			lock ( m_Lock )
			{
				if ( m_lstSelectedTraces == null || m_lstSelectedTraces.Count == 0 )
					return TotalProgress;

				tracesCopy = new IWPFBaseTrace[m_lstSelectedTraces.Count];
				m_lstSelectedTraces.CopyTo( tracesCopy, 0 );
			}
			

			if ( tracesCopy.Length == 0 )
				return TotalProgress;
			TotalProgress = 0.0;
			double CurrentProgress = 0.0;
			foreach ( BaseTrace Trace in tracesCopy )
			{
				CurrentProgress += Trace.ProcessProgress;
			}

			TotalProgress += CurrentProgress / tracesCopy.Length;

			return TotalProgress;
		}

		/// <summary>
		/// The minimum SignalStartTime over the selected traces, skipping NaN values. Returns NaN
		/// when nothing is selected or every value is NaN, because the minimum then stays at
		/// MaxValue. Example: NaN, 2.0 and 1.5 give 1.5.
		/// </summary>
		double IWPFBasePage.GetSignalStartTime()
		{
			double MinStartTime = double.MaxValue;

            IWPFBaseTrace[] tracesCopy;
            lock (m_Lock)
            {
                if (m_lstSelectedTraces == null || m_lstSelectedTraces.Count == 0)
                    return double.NaN;

                tracesCopy = new IWPFBaseTrace[m_lstSelectedTraces.Count];
                m_lstSelectedTraces.CopyTo(tracesCopy, 0);
            }
			
			foreach ( IWPFBaseTrace BasicTrace in tracesCopy )
			{
				double CurrentStartTime = BasicTrace.SignalStartTime;
				if ( double.IsNaN( CurrentStartTime ) )
					continue;

				MinStartTime = Math.Min( CurrentStartTime, MinStartTime );
			}

			if ( MinStartTime >= double.MaxValue )
				return double.NaN;

			return MinStartTime;
		}

		#endregion Private Methods
	}
}
