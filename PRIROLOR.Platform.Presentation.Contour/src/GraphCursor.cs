using System.Windows;
using System.Windows.Media.Imaging;

namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// A GraphCursor is a CursorBase that also implements IGraphCursor.
	/// </summary>
	internal abstract class GraphCursor : CursorBase, IGraphCursor, IReadoutProvider2<IGraphDataCollection>
	{
		#region Constructors

		/// <summary>
		/// Creates a new GraphCursor.
		/// </summary>
		public GraphCursor(string name, bool isVisible, bool isAdornerVisible)
			: base(name)
		{
			// The field initializers default both flags to true; these assignments override them
			// with the caller's values before any interface member can read them.
			this.isVisible = isVisible;
			this.isAdornerVisible = isAdornerVisible;
		}

		#endregion

		#region IGraphCursor Members

		CursorHit IGraphCursor.HitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
		{
			// Explicit interface members only forward to protected virtual hooks, so derived
			// cursors override the OnXxxx methods rather than reimplementing the interface.
			return OnHitTest(point, source, data, axisMapping);
		}

		void IGraphCursor.Render(WriteableBitmap source, IGraphDataCollection graphDataCollection, IGraphStyleCollection graphStyleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
		{
			OnRender(source, graphDataCollection, graphStyleCollection, axisMapping, colors, secondary);
		}

		bool IGraphCursor.Move(CursorMoveDirection direction, int step, IGraphDataCollection graphData, ICursorContainer owner, bool notifyChange)
		{
			return OnMove(direction, step, graphData, owner, notifyChange);
		}

		private bool isVisible = true;

		protected bool IsVisible
		{
			get { return isVisible; }
		}

		bool IGraphCursor.IsVisible
		{
			get { return isVisible; }
		}

		bool IGraphCursor.SetVisible(bool visible, ICursorContainer owner, bool notifyChange)
		{
			// Returns false when the value is unchanged, so neither the owner nor
			// OnIsVisibleChanged is notified for a no-op call.
			if (isVisible == visible)
				return false; // Not changed.

			isVisible = visible;

			// Only owners that implement ICursorContainerInternal are told about the change; any
			// other owner, or null, is skipped and the hook still runs.
			if (owner is ICursorContainerInternal)
				((ICursorContainerInternal)owner).OnCursorIsVisibleChanged(this, notifyChange);

			// The field is updated before the owner and the hook are notified, so both already
			// observe the new visibility.
			OnIsVisibleChanged();
			return true;
		}

		private bool isAdornerVisible = true;

		bool IGraphCursor.IsAdornerVisible
		{
			// Reads go through the virtual GetIsAdornerVisible, so an override can report a value
			// that differs from the stored flag set below.
			get { return GetIsAdornerVisible(); }
		}

		bool IGraphCursor.SetIsAdornerVisible(bool visible, ICursorContainer owner, bool notifyChange)
		{
			// The comparison uses the stored flag, not GetIsAdornerVisible, so the no-op check
			// ignores any override of the getter.
			if (isAdornerVisible == visible)
				return false; // Not changed.

			isAdornerVisible = visible;

			if (owner is ICursorContainerInternal)
				((ICursorContainerInternal)owner).OnCursorIsAdornerVisibleChanged(this, notifyChange);

			OnIsAdornerVisibleChanged();
			return true;
		}

		bool IGraphCursor.IsActive
		{
			// A cursor of this base type never reports itself as active.
			get { return false; }
		}

		#endregion

		#region IReadoutProvider<IGraphDataCollection> Members

		string IReadoutProvider<IGraphDataCollection>.Name
		{
			get { return ((ICursor)this).Name; }
		}

		void IReadoutProvider<IGraphDataCollection>.FormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
		{
			OnFormatReadout(readoutData, extra, dataChanged);
		}

		void IReadoutProvider<IGraphDataCollection>.ProviderAdded(IReadoutData readoutData)
		{
			OnProviderAdded(readoutData);
		}

		void IReadoutProvider<IGraphDataCollection>.ProviderRemoved(IReadoutData readoutData)
		{
			OnProviderRemoved(readoutData);
		}

		private string m_filterItems = string.Empty;

		string IReadoutProvider<IGraphDataCollection>.FilterItems
		{
			get { return m_filterItems; }
			set
			{
				// Null is stored as an empty string, so the getter never returns null and setting
				// null after empty raises no change.
				var v = value ?? string.Empty;
				// OnFilterItemsChanged fires only when the normalized text actually differs.
				if (m_filterItems == v)
					return;
				m_filterItems = v;
				OnFilterItemsChanged();
			}
		}

		bool IReadoutProvider2<IGraphDataCollection>.GetDependencyCursor(out string name)
		{
			return OnGetDependencyCursor(out name);
		}
		#endregion

		#region OnXxxx methods

		/// <summary>
		/// Formats read out data.
		/// </summary>
		protected virtual void OnFormatReadout(IReadoutData readoutData, IReadoutProviderData<IGraphDataCollection> extra, bool dataChanged)
		{
		}

		protected virtual void OnProviderAdded(IReadoutData readoutData)
		{
		}

		protected virtual void OnProviderRemoved(IReadoutData readoutData)
		{
		}

		/// <summary>
		/// Render the curosr.
		/// </summary>
		protected virtual void OnRender(WriteableBitmap source, IGraphDataCollection dataCollection, IGraphStyleCollection syleCollection, IAxisMapping axisMapping, uint[] colors, bool secondary)
		{
		}

		/// <summary>
		/// Moves the cursor along the X axis.
		/// </summary>
		protected virtual bool OnMove(CursorMoveDirection direction, int step, IGraphDataCollection graphData, ICursorContainer owner, bool notifyChange)
		{
			return false;
		}

		/// <summary>
		/// Do a hit test for the cursor.
		/// </summary>
		protected virtual CursorHit OnHitTest(PixelPoint point, WriteableBitmap source, IGraphData data, IAxisMapping axisMapping)
		{
			return CursorHit.None;
		}

		/// <summary>
		/// Called when the visibility of the cursor has changed.
		/// </summary>
		protected virtual void OnIsVisibleChanged()
		{

		}

		/// <summary>
		/// Called when the visibility of the adorner of this cursor has changed.
		/// </summary>
		protected virtual void OnIsAdornerVisibleChanged()
		{

		}

		/// <summary>
		/// Called when the value of the the FilterItems property has changed
		/// </summary>
		protected virtual void OnFilterItemsChanged()
		{
		}

		/// <summary>
		/// Called to retrieve the adorner visibility.
		/// </summary>
		protected virtual bool GetIsAdornerVisible()
		{
			return isAdornerVisible;
		}

		/// <summary>
		/// Called to fetch a dependency cursor
		/// </summary>
		protected virtual bool OnGetDependencyCursor(out string name)
		{
			// The out parameter must be assigned even when no dependency cursor exists.
			name = null;
			return false;
		}

		#endregion
	}
}
