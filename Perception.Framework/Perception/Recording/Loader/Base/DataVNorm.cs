namespace Perception.Recording.Loader.Base
{
    /// <summary>
    /// Voltage norm of a channel from StartTime on: value = Y0 + sample * YStep, shown from
    /// DisplayFrom (top) to DisplayTo (bottom). A range not set is worked out on first read by
    /// InitDisplayFromTo.
    /// </summary>
    public class DataVNorm
    {
        private double m_DisplayFrom;
        private double m_DisplayTo;
        private bool m_bDisplaySet;

        public DataVNorm(double StartTime, double Y0, double YStep)
        {
            this.StartTime = StartTime;
            this.Y0 = Y0;
            this.YStep = YStep;
        }

        public double StartTime { get; private set; }

        public double Y0 { get; private set; }

        public double YStep { get; private set; }

        public double DisplayFrom
        {
            get
            {
                EnsureDisplay();
                return m_DisplayFrom;
            }
            set
            {
                m_bDisplaySet = true;
                m_DisplayFrom = value;
            }
        }

        public double DisplayTo
        {
            get
            {
                EnsureDisplay();
                return m_DisplayTo;
            }
            set
            {
                m_bDisplaySet = true;
                m_DisplayTo = value;
            }
        }

        protected virtual void InitDisplayFromTo()
        {
        }

        private void EnsureDisplay()
        {
            if (!m_bDisplaySet)
            {
                m_bDisplaySet = true;
                InitDisplayFromTo();
            }
        }
    }
}
