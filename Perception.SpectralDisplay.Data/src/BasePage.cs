/*
 * Core of the page: constructors, the selection map, the shared lock, the sort comparator for
 * restored order, disposal, and the abstract hooks a derived page supplies to create traces,
 * initialize, react to active-trace changes and finish a sync.
 */
using Perception.Core.Binding;
using Perception.Core.Extensions;
using Perception.Core.Property;
using Perception.Core.Serialization;
using Perception.EngineCommon;
using Perception.Interfaces;
using Perception.Interfaces.Components;
using TimeView;
using Perception.SpectralDisplay.Data.Model;
using Perception.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using DataSrcManager;

namespace Perception.SpectralDisplay.Data
{
	/// <summary>
	/// Base class for objects which implement a Perception page.
	/// </summary>
	public abstract partial class BasePage : PropertyChanged, IWPFBasePage, ILinkedPage, ISerializable
	{
		#region Public Methods

		/// <summary>
		/// Key: data source path or pool entry; value: (selected, position). UpdateTraceInfo
		/// rebuilds it, and InsertTraceToMemberList reads it.
		/// </summary>
		private readonly Dictionary<string, (bool, int)> m_reloadTraces = new Dictionary<string, (bool, int)>();

		/// <summary>
		/// Protected, so derived pages lock the same object that guards the lists, the active trace
		/// and the name.
		/// </summary>
		protected object m_Lock = new object();

		/// <summary>
		/// Orders by ascending SortOrder; for example, 2 against 5 gives a negative result. A null
		/// on either side returns 1.
		/// </summary>
		private readonly Comparison<IWPFBaseTrace> _traceOrderComparator =
			( IWPFBaseTrace item1, IWPFBaseTrace item2 ) => { 
				if ( item1 != null && item2 != null ) 
				{ 
					int sortOrder1 = item1.SortOrder;	
					int sortOrder2 = item2.SortOrder; 
					return sortOrder1.CompareTo( sortOrder2 ); 
				} 
				else 
				{
					return 1;
				}
			};

		public BasePage( ISpectralDisplayLayout Layout ) :
			this( Layout, false ) { }

		/// <summary>
		/// With isTest true, no data manager is created.
		/// </summary>
		public BasePage( ISpectralDisplayLayout Layout, bool isTest )
		{
			m_model = Layout;
			m_lstTraces = new ConcurrentObservableCollection<IWPFBaseTrace>();
			m_lstSelectedTraces = new ConcurrentObservableCollection<IWPFBaseTrace>();
			HookPropertyChanged( m_model, OnLayoutChanged );

			Initialize( isTest );
		}

		#endregion Public Methods

		#region Dispose

		protected override void DisposeInternal( bool disposing )
		{
			if ( disposing )
			{
				UnhookPropertyChanged( m_model, OnLayoutChanged );
				// Unhooks from the model, then drops the link and removes and disposes every
				// trace.
				CleanLayout( true );
			}

			base.DisposeInternal( disposing );
		}

		#endregion Dispose

		#region Protected Method

		/// <summary>
		/// Derived pages build the concrete wrapper for a linked trace; a null result makes
		/// InsertTrace return null.
		/// </summary>
		protected abstract IWPFBaseTrace CreateNewTrace( DTrace trace );

		protected abstract void InitializeAbstract();

		protected abstract void SetActiveTraceAbstract( IWPFBaseTrace trace );
		protected abstract void SynchWithPageAbstract();

		#endregion Protected Method
	}
}
