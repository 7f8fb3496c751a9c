using System;

namespace Perception.Controls.VoiceMarkRecorder
{
    /// <summary>Records a voice mark into the running recording; started and stopped by the Control menu.</summary>
    public class VoiceMarkRecorder
    {
        private static readonly VoiceMarkRecorder s_instance = new VoiceMarkRecorder();

        public static VoiceMarkRecorder Instance { get { return s_instance; } }

        public bool Recording { get; private set; }
        public DateTime StartTime { get; private set; }

        public void RecordVoiceMark()
        {
            Recording = true;
            StartTime = DateTime.Now;
        }

        public void StopVoiceMark()
        {
            Recording = false;
        }
    }
}
