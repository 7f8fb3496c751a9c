/*
 * Mirrors events from the linked page into this page: page name changes are copied, trace and pane
 * creation or destruction lead to a resync or to removal of local traces, and active-trace changes
 * are mapped to the matching local trace. External traces are matched to local BaseTrace wrappers
 * by COM identity of their LinkedTrace, through EngineHelper.ComObjectsEqual. UnSync drops the
 * link, and ForceActiveTrace also activates the trace and its pane in the linked page.
 */
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.EngineCommon;
using Perception.Interfaces;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;

namespace Perception.SpectralDisplay.Data
{
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage
	{
		#region Event Handling

		/// <summary>
		/// Only Changed events act. An update whose mask carries the Name flag is skipped, and an
		/// equal name is skipped too, because setting Name goes through SetPageName, which writes
		/// the name back to the linked page.
		/// </summary>
		internal void LinkedPage_Page_Changed( LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, PageChangeMask pageChange )
		{
			switch ( Changed )
			{
				case LayoutEventChangedType.Changed:
					if ( pageChange.HasFlag( PageChangeMask.Name ) )
						break;

					if ( string.Compare( Name, m_itfLinkedPage.Name ) == 0 )
						break;

					this.Name = m_itfLinkedPage.Name;
					break;

				case LayoutEventChangedType.DestroyingChanged:
				case LayoutEventChangedType.Destroyed:
				case LayoutEventChangedType.Created:
				case LayoutEventChangedType.Creating:
					break;
			}
		}

		/// <summary>
		/// Created and Destroyed do not add or remove the single trace; each one runs a full
		/// SyncWithPage on the linked page and picks the active trace again.
		/// </summary>
		internal void LinkedPage_Traces_Changed( DTrace itfTrace, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, TraceChangeMask traceChange )
		{
			switch ( Changed )
			{
				case LayoutEventChangedType.ActiveChanged:
					if ( itfTrace == null )
						break;

					// No local wrapper exists for an external trace that SyncWithPage did not take
					// in, for example one with an invalid data source, so the active trace then
					// stays as it is.
					var linkedTrace = GetLinkedTrace(itfTrace);

					if ( linkedTrace == null )
						break;

					SetActiveTrace( linkedTrace );

					break;

				case LayoutEventChangedType.Created:
					if ( itfTrace == null )
						break;

					SyncWithPage( LinkedPage, true );
					break;

				case LayoutEventChangedType.Destroyed:
					if ( itfTrace == null )
						break;

					SyncWithPage( LinkedPage, true );
					break;

				case LayoutEventChangedType.Creating:
				case LayoutEventChangedType.DestroyingChanged:
				case LayoutEventChangedType.Changed:
					break;
			}
		}

		private BaseTrace GetLinkedTrace(DTrace itfTrace)
		{
			// The loop runs over a copy of AvailableTraces, so removals or inserts during the scan
			// do not disturb it. The first wrapper whose LinkedTrace is the same COM object wins,
			// and null means no match.
			var tracesCopy = new System.Collections.Generic.List<IWPFBaseTrace>( AvailableTraces );

			foreach (BaseTrace trace in tracesCopy)
			{
				if (trace != null && EngineHelper.ComObjectsEqual(trace.LinkedTrace, itfTrace))
				{
					return trace;
				}
			}

			return null;
		}

		internal void LinkedPage_Panes_Changed( DPane itfPane, LayoutEventChangedType Changed, object iDispParam1, object iDispParam2, EventChangedMask lParam3 )
		{
			switch ( Changed )
			{
				case LayoutEventChangedType.Creating:
				case LayoutEventChangedType.DestroyingChanged:
				case LayoutEventChangedType.Changed:
					break;

				// A new pane resyncs from its own page without changing the active trace.
				case LayoutEventChangedType.Created:
					{
						if ( itfPane == null )
							break;

						if ( itfPane.Page == null )
							break;

						SyncWithPage( itfPane.Page, false );
						break;
					}

				case LayoutEventChangedType.Destroyed:
					{
						if ( itfPane == null )
							break;

						var traces = itfPane.Traces;

						if ( traces == null )
							break;

						// GetTraces returns a copy of the selected traces, so RemoveTrace can run
						// inside this loop. Only selected traces are searched, and at most one
						// local trace is removed for each trace of the destroyed pane.
						var itfTraces = GetTraces();
						foreach ( DTrace time in traces as IDTraces )
						{
							foreach ( BaseTrace trace in itfTraces )
							{
								if ( EngineHelper.ComObjectsEqual( trace.LinkedTrace, time ) )
								{
									RemoveTrace( trace );
									break;
								}
							}
						}

						break;
					}

				case LayoutEventChangedType.ActiveChanged:
					{
						if ( itfPane == null || itfPane.Traces == null )
							break;

						var itfTrace = itfPane.Traces.ActiveTrace;

						var linkedTrace = GetLinkedTrace(itfTrace);
						if (linkedTrace == null)
							break;

						SetActiveTrace(linkedTrace);
					}
					break;
			}
		}

		/// <summary>
		/// The link is cleared first. The trace list is then copied under the lock, and each trace
		/// is unsynced outside it.
		/// </summary>
		internal void UnSync()
		{
			LinkedPage = null;
            System.Collections.Generic.List<IWPFBaseTrace> tracesCopy;

			lock ( m_Lock )
			{
                tracesCopy = new System.Collections.Generic.List<IWPFBaseTrace>(m_lstTraces);
            }

			foreach ( BaseTrace trace in tracesCopy )
				trace.UnSync();
		}

		/// <summary>
		/// The local active trace is set first, and then the linked trace and its pane are
		/// activated in the linked page.
		/// </summary>
		internal void ForceActiveTrace( IWPFBaseTrace value )
		{
			SetActiveTrace( value );

			if ( value != null && value.LinkedTrace != null )
			{
				value.LinkedTrace.Activate();
				value.LinkedTrace.Pane.Activate();
			}
		}

		#endregion Event Handling
	}
}
