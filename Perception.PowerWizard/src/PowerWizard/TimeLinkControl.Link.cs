using TimeDisplayLib;

namespace Perception.PowerWizard
{
	public partial class TimeLinkControl
	{
		/// <summary>
		/// Follows the review cursors of <paramref name="timeDisplay"/> (none for null): the
		/// label shows the time of the display's active cursor.
		/// </summary>
		private void LinkToScope(ITimeDisplay timeDisplay)
		{
			if (_verticalCursors != null)
			{
				_verticalCursors.TimeChanged -= Cursors_TimeChanged;
				_verticalCursors.ActiveChanged -= Cursors_ActiveChanged;
			}

			_linkedDisplay = timeDisplay;
			_verticalCursors = timeDisplay?.Layout?.Cursors;

			if (_verticalCursors != null)
			{
				_verticalCursors.TimeChanged += Cursors_TimeChanged;
				_verticalCursors.ActiveChanged += Cursors_ActiveChanged;
			}
			SetReviewTime();
		}
	}
}
