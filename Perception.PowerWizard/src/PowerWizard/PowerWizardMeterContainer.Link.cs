namespace Perception.PowerWizard
{
	internal partial class PowerWizardMeterContainer
	{
		/// <summary>
		/// Follows the review cursors of <paramref name="display"/> (none for null): while the
		/// meters are stopped they show the values at the display's active cursor.
		/// </summary>
		private void LinkToScope(Perception.Interfaces.IDisplay display)
		{
			if (_verticalCursors != null)
			{
				_verticalCursors.TimeChanged -= Cursors_TimeChanged;
				_verticalCursors.ActiveChanged -= Cursors_ActiveChanged;
			}

			_linkedDisplay = display;
			var timeDisplay = (display as Perception.IComComponent)?.ComInterface as TimeDisplayLib.ITimeDisplay;
			_verticalCursors = timeDisplay?.Layout?.Cursors;

			if (_verticalCursors != null)
			{
				_verticalCursors.TimeChanged += Cursors_TimeChanged;
				_verticalCursors.ActiveChanged += Cursors_ActiveChanged;
				if (!Started)
				{
					SetReviewTime(_verticalCursors.ActiveItem.time);
				}
			}
		}
	}
}
