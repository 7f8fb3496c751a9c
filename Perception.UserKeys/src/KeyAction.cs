using System;
using Perception.Interfaces;
using Perception.Components;
using System.Windows.Forms;

namespace Perception.UserKeys
{
    /// <summary>
    /// BaseKeyAction defines the common interface for all Key actions.
    /// </summary>
    public abstract class BaseKeyAction
    {
        private string m_Description;
        private string m_Name;

        /// <summary>
        /// Action's description
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Action's name
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Calculate the correct time based on the Display's review type
        /// </summary>
        protected double GetCorrectTime(double dTime, Display aDisplay, bool bUseRelativeTimeToTrigger)
        {
            double dCorrectTime = dTime;

            if (bUseRelativeTimeToTrigger)
            {
                Display targetDisplay = aDisplay;
                // A null display falls back to the active display. If that is null too, no
                // conversion is done.
                if (targetDisplay == null)
                    targetDisplay = DisplayHelper.GetActiveDisplay();

                if (targetDisplay != null && targetDisplay.TimeDisplay.ReviewType == TimeView.ReviewModeType.AllAcquiredTracesMode)
                {
                    // If the conversion does not write dCorrectTime, the value stays equal to the
                    // input time.
                    targetDisplay.TimeDisplay.ConvertRelativeTraceTimeToDisplayTime(targetDisplay.TimeDisplay.ActiveTrace, dTime, ref dCorrectTime);
                }
            }
            return dCorrectTime;
        }

    }

	public abstract class BaseKeyActionInfo : IBaseKeyActionInfo
	{

	}
}
