/*
 * Reacts to property changes on one linked trace. A color change is copied into the local wrapper.
 * A data-source change either removes the local trace, when the new source is empty, unknown or of
 * a type other than file, file pair or none, or inserts or reuses a wrapper and resyncs it.
 * SetActiveTrace() walks the linked page's active pane to its active trace and replays that as an
 * ActiveChanged event.
 */
using DataSrcManager;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Interfaces;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;
using System.Windows.Media;

namespace Perception.SpectralDisplay.Data
{
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage
	{
		#region Event Handling

		internal virtual void LinkedPage_Trace_Changed( DTrace itfTrace, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, TraceChangeMask traceChange )
		{
			if ( traceChange.HasFlag( TraceChangeMask.Color_Primary ) ||
				traceChange.HasFlag( TraceChangeMask.PropertiesChanged ) )
			{
				var trace = GetBasicTraceFromDTrace(itfTrace);

				if ( trace != null )
				{
					// FromOle turns the OLE color value into a System.Drawing.Color, and its
					// channels are then copied into a WPF Color.
					var clrBase = System.Drawing.ColorTranslator.FromOle( (int)itfTrace.TraceProp.PrimaryColor );

					trace.PrimaryColor = System.Windows.Media.Color.FromArgb(clrBase.A, clrBase.R, clrBase.G, clrBase.B);
					return;
				}
			}
			else if ( !traceChange.HasFlag( TraceChangeMask.SweepCount ) &&
					 traceChange.HasFlag( TraceChangeMask.DataSource ) )
			{
				PoolEntries entries = m_DataManager.PoolEntries;

				if ( entries == null )
				{
					return;
				}

				bool ClearExistingTrace = false;

				var prop = itfTrace.TraceProp;

				if ( prop == null )
				{
					return;
				}

				IPoolEntry DataEntry = null;

				if ( string.IsNullOrEmpty( prop.DataSourceName ) )
				{
					ClearExistingTrace = true;
				}
				else
				{
					DataEntry = ( entries as IPoolEntries )[prop.DataSourceName];

					if ( DataEntry == null )
					{
						ClearExistingTrace = true;
					}
					else if ( DataEntry.EntryType != PoolEntryType.PoolEntryFile && DataEntry.EntryType != PoolEntryType.PoolEntryFilePair && DataEntry.EntryType != PoolEntryType.PoolEntryNone )
					{
						ClearExistingTrace = true;
					}
				}

				if ( ClearExistingTrace )
				{
					var trace = GetBasicTraceFromDTrace(itfTrace);

					if ( trace == null )
						return;

					RemoveTrace( trace );
				}
				else
				{
					// Position TraceCount + 1 appends, since InsertTrace takes 1-based positions.
					// If a wrapper already matches by COM identity or data source path,
					// InsertTrace returns it unchanged, so an already known trace is resynced, not
					// duplicated.
					var currentTrace = InsertTrace( TraceCount + 1, itfTrace ) as BaseTrace;
					currentTrace.SyncWithTrace( itfTrace );
				}
			}
		}

		/// <summary>
		/// Each null link in the chain (link, panes, active pane, traces, active trace) ends the
		/// walk silently.
		/// </summary>
		internal void SetActiveTrace()
		{
			if ( LinkedPage == null )
				return;

			var localPanes = LinkedPage.Panes;

			if ( localPanes == null )
				return;

			var localPane = localPanes.ActivePane;

			if ( localPane == null )
				return;

			var localTraces = localPane.Traces;

			if ( localTraces == null )
				return;

			var localTrace = localTraces.ActiveTrace;

			if ( localTrace == null )
				return;

			LinkedPage_Traces_Changed( localTrace, LayoutEventChangedType.ActiveChanged, null, null, TraceChangeMask.None );
		}

		#endregion Event Handling
	}
}
