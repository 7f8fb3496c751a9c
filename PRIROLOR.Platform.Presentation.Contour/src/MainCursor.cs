
namespace PRIROLOR.Platform.Presentation.Contour
{
	/// <summary>
	/// A MainCursor is a standard VerticalCursor named "Main" by default.
	/// </summary>
	internal class MainCursor : VerticalCursor
	{
		#region Constructors

		/// <summary>
		/// Creates a new MainCursor.
		/// </summary>
		public MainCursor(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Creates a new MainCursor.
		/// </summary>
		public MainCursor()
			: this("Main")
		{
		}

		#endregion

		#region OnClone method

		/// <summary>
		/// Create a clone of this object and return it.
		/// </summary>
		protected override ICursor OnClone()
		{
			// The clone keeps this cursor's name.
			return new MainCursor(this.Name);
		}

		#endregion
	}
}
