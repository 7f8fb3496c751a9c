/*
 * Reports when the RT Formula Database can be deployed, which requires acquisition idle on the
 * acquisition system's "all" group, storage inactive and the wrapper idle. The constructor
 * subscribes to the group's acquisition and storage events and sets a starting state. Each handler
 * re-checks the other two conditions before it moves the state to Idle. Reaching Idle unhooks both
 * handlers, so the state then stays Idle.
 */
using Perception.ILO.Engine;

namespace Perception.RTFormulaDatabase
{
    /// <summary>Keeps track of when it is safe to deploy RT Formula Database</summary>
    public class RTFDBAcquisitionStateTracker : IAcquisitionState
    {
        private IRTFormulaDBWrapper m_wrapper;
        private CtrlGroup m_grpAll;
        /// <summary>
        /// Stays at its default value if no acquisition system or "all" group is available, because
        /// the constructor then never assigns CurrentState.
        /// </summary>
        AcquisitionState m_acqState;

        public event AcquisitionStateChangedDelegate AcquisitionStateChanged;
        /// <summary>
        /// Nothing can be subscribed to AcquisitionStateChanged yet, so the starting Idle or
        /// NotIdle value is set without being announced.
        /// </summary>
        public RTFDBAcquisitionStateTracker(IRTFormulaDBWrapper wrapper)
        {
            m_wrapper = wrapper;
            CtrlAcquisitionSystem ctrlAcquistionSys = CtrlAcquisitionSystemFactory.Create();
            if (null != ctrlAcquistionSys)
                m_grpAll = ctrlAcquistionSys.Groups.GroupAll;
            if (null != m_grpAll)
            {
                m_grpAll.AcquisitionStateChanged += OnAcquisitionStateChanged;
                m_grpAll.StorageActiveChanged += OnStorageActiveChangedEx;

                if (m_grpAll.AcquisitionIdle && !m_grpAll.StorageActive && m_wrapper.Idle)
                    CurrentState = AcquisitionState.Idle;
                else
                    CurrentState = AcquisitionState.NotIdle;
            }
        }

        private void OnStorageActiveChangedEx(object sender, bool newVal)
        {
            // True means storage just became active, which can never make the system idle.
            if (newVal)
                return;

            CtrlGroup ctrlAll = this.m_grpAll;
            if (null == ctrlAll || false == ctrlAll.AcquisitionIdle)
                return;

            if (m_wrapper.Idle)
                CurrentState = AcquisitionState.Idle;
        }

        private void OnAcquisitionStateChanged(object sender, int Running, int OneShot, int Stopping, int Paused, int Idle)
        {
            // The arguments are group counts per acquisition state; for example Running=0,
            // OneShot=0, Stopping=1, Paused=0 sums to 1 and keeps the current state.
            if (Running + OneShot + Stopping + Paused > 0)
                return;

            CtrlGroup ctrlAll = this.m_grpAll;
            if (null == ctrlAll || ctrlAll.StorageActive)
                return;

            if (m_wrapper.Idle)
                CurrentState = AcquisitionState.Idle;
        }

        private void Unhook()
        {
            CtrlGroup ctrlAll = this.m_grpAll;
            if (null != ctrlAll)
            {
                ctrlAll.AcquisitionStateChanged -= OnAcquisitionStateChanged;
                ctrlAll.StorageActiveChanged -= OnStorageActiveChangedEx;
            }
        }

        public AcquisitionState CurrentState
        {
            get
            {
                return m_acqState;
            }

            private set
            {
                // Unhooking on every Idle assignment is harmless when it repeats, because removing
                // handlers that are no longer attached has no effect.
                if (AcquisitionState.Idle == value)
                    Unhook();
                if (m_acqState != value)
                {
                    m_acqState = value;
                    if (AcquisitionStateChanged != null)
                        AcquisitionStateChanged(m_acqState);
                }
            }
        }
    }
}
