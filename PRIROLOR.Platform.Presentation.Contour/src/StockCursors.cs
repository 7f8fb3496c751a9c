/*
 * Supplies the plot's built-in cursors in two ways. Properties return one shared instance per
 * stock cursor kind, created the first time the property is read. Create methods return a new,
 * independent instance on every call. Collection wraps the four shared instances, in the order
 * play, delta, cross-hair, order, in a read-only collection built once on first access.
 */
using System.Collections.Generic;

namespace PRIROLOR.Platform.Presentation.Contour {
	#region StockCursors

	public static class StockCursors {
		static StockCursors() {
		}

		#region Play cursor

		private static IPlotCursor playCursor;

		/// <summary>
		/// Created on first read and returned every time after that, so every user of PlayCursor
		/// sees the same object and its state.
		/// </summary>
		public static ICursor PlayCursor {
			get {
				if (playCursor == null) {
					playCursor = new PlayCursor();
				}
				return playCursor;
			}
		}

		#endregion Play cursor

		#region Delta cursor

		private static IPlotCursor deltaCursor;

		public static ICursor DeltaCursor {
			get {
				if (deltaCursor == null) {
					deltaCursor = new DeltaCursor();
				}
				return deltaCursor;
			}
		}

		#endregion Delta cursor

		#region Cross hair cursor

		private static IPlotCursor crossHairCursor;

		public static ICursor CrossHairCursor {
			get {
				if (crossHairCursor == null) {
					crossHairCursor = new CrossHairCursor();
				}
				return crossHairCursor;
			}
		}

		/// <summary>
		/// Unlike CrossHairCursor, each call returns a new cursor that shares no state with the
		/// stock instance.
		/// </summary>
		public static ICrossHairCursor CreateCrossHairCursor() {
			return new CrossHairCursor();
		}

		#endregion Cross hair cursor

		#region Order cursor

		private static IPlotCursor orderCursor;
		public static ICursor OrderCursor {
			get {
				if (orderCursor == null) {
					orderCursor = new OrderCursor();
				}
				return orderCursor;
			}
		}

		public static IOrderCursor CreateOrderCursor() {
			return new OrderCursor();
		}

		#endregion Order cursor

		#region Play cursor

		public static IPlayCursor CreatePlayCursor() {
			return new PlayCursor();
		}

		#endregion Play cursor

		#region Callback cursor

		public static ICallbackCursor CreateCallbackCursor(string name, ICallback func) {
			return new CallbackCursor(name, func);
		}

		#endregion Callback cursor

		#region Delta cursor

		public static IVerticalDeltaCursor CreateFixedDeltaCursor(string name, int indexStart, int indexStop) {
			return new FixedDeltaCursor(name, indexStart, indexStop);
		}

		#endregion Delta cursor

		#region Collection

		private static CursorReadOnlyCollection collection;
		/// <summary>
		/// Reads the four properties, so it also forces their creation; the collection is built
		/// once and later reads return the same one.
		/// </summary>
		public static CursorReadOnlyCollection Collection {
			get {
				if (collection == null) {
					var list = new List<ICursor>();
					list.Add(PlayCursor);
					list.Add(DeltaCursor);
					list.Add(CrossHairCursor);
					list.Add(OrderCursor);
					collection = CursorReadOnlyCollection.Create(list);
				}
				return collection;
			}
		}

		#endregion Collection


		#region User cursor

		public static IPlotCursor CreateUserCursor(string name) {
			return new UserCursor(name);
		}

		#endregion
	}

	#endregion StockCursors

	#region UserCursor

	/// <summary>
	/// Named cursor that adds nothing to MainCursor beyond passing on the name; outside this
	/// assembly it is obtained through CreateUserCursor.
	/// </summary>
	class UserCursor : MainCursor {
		public UserCursor(string name) : base(name) { }
	}

	#endregion UserCursor
}
