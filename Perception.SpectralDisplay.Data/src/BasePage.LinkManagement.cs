/*
 * Helpers for linking: checking a trace's data source against the data manager's pool, recording
 * which traces are selected and where into m_reloadTraces, and updating page progress.
 */
using DataSrcManager;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using System;

namespace Perception.SpectralDisplay.Data
{
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage
	{
		#region Wrapped Local Operations

		/// <summary>
		/// Returns true only when the trace has properties, a non-empty data source name, a pool
		/// entry under that name, and an entry type of file, file pair or none. DataSourceName is
		/// set as soon as it is read, so the caller gets it even on a later false.
		/// </summary>
		private bool IsDataSourceForTraceValid( DTrace trace, out string DataSourceName )
		{
			DataSourceName = string.Empty;

			var traceProp = trace.TraceProp;

			if ( traceProp == null )
				return false;

			DataSourceName = traceProp.DataSourceName;

			if ( string.IsNullOrEmpty( DataSourceName ) )
				return false;

			PoolEntries Entries = m_DataManager.PoolEntries;
			if ( Entries == null )
				return false;

			IPoolEntry Entry = ( Entries as IPoolEntries )[DataSourceName];
			if ( Entry == null )
				return false;

			if ( Entry.EntryType != PoolEntryType.PoolEntryFile && Entry.EntryType != PoolEntryType.PoolEntryFilePair && Entry.EntryType != PoolEntryType.PoolEntryNone )
				return false;

			return true;
		}

		private void UpdateTraceInfo()
		{
			lock ( m_Lock )
			{
				// The rebuild keys each available trace by DataSourcePath, or by PoolEntry when
				// that is empty. Its value is (selected, position in Traces); a trace that is not
				// selected stores (false, -1), because IndexOf returns -1. Keys must be unique,
				// since Add throws on a duplicate.
				m_reloadTraces.Clear();
                foreach (IWPFBaseTrace trace in AvailableTraces)
                {
                    string dataSourceName = trace.DataSourcePath;
                    if ( string.IsNullOrEmpty( dataSourceName ))
                        dataSourceName = trace.PoolEntry ?? string.Empty;

                    if (Traces.Contains(trace))
                    {
                        m_reloadTraces.Add(dataSourceName, (true, Traces.IndexOf(trace)));
                    }
                    else
                    {
                        m_reloadTraces.Add( dataSourceName, (false, Traces.IndexOf( trace )));
                    }
                }
			}
		}

		public void TraceProgressChanged()
		{
			// Progress is computed under the lock, and the layout is notified after the lock is
			// released.
			lock ( m_Lock )
			{
				m_dPageProcessProgress = this.CalcPageProgress();
			}

			if ( Layout != null )
				Layout.CalcAndFirePageProgressChanged();
		}

		#endregion Wrapped Local Operations
	}
}
