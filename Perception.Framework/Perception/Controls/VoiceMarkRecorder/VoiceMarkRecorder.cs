using System;
using Perception.Common;
using Perception.Components;
using RecordingInterface;

namespace Perception.Controls.VoiceMarkRecorder
{
    /// <summary>
    /// Records a voice mark into the active recording; started and stopped by the Control menu. The mark stands at the
    /// time it was started, counted from the recording's start, on the displays, where the cursor keys find it. The
    /// sound is the sound device's own.
    /// </summary>
    public class VoiceMarkRecorder
    {
        private static readonly VoiceMarkRecorder s_instance = new VoiceMarkRecorder();

        public static VoiceMarkRecorder Instance { get { return s_instance; } }

        public bool Recording { get; private set; }

        /// <summary>When the voice mark being recorded was started (UTC).</summary>
        public DateTime StartTime { get; private set; }

        public void RecordVoiceMark()
        {
            Recording = true;
            StartTime = DateTime.UtcNow;
        }

        /// <summary>Ends the voice mark being recorded and marks it in the active recording; without one nothing is marked.</summary>
        public void StopVoiceMark()
        {
            IRecording recording = RecordingHelper.GetActiveRecording();
            bool marked = Recording && recording != null;
            Recording = false;
            if (!marked)
                return;
            int year, day;
            double seconds;
            recording.GetUTCTime(out year, out day, out seconds);
            // The recording gives its start as the year, the day of the year (from 1) and the seconds into that day.
            double time = (StartTime - new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(day - 1).AddSeconds(seconds)).TotalSeconds;
            foreach (Display display in ComponentManager.Instance.GetAllOfType<Display>())
                display.TimeDisplay.VoiceMarks.Add(time);
        }
    }
}
