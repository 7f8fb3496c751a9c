// Stand-in for the engine's COM type library PerceptionCommon: SensorStatus, the status bits of a sensor or a
// sensor group as the sensor sheet tests them. It holds the bits of SensorStatusMask and GroupStatusMask (both
// convert to it) and the visual states, so a status of either kind can be masked with its members.
namespace PerceptionCommon
{
    public struct SensorStatus
    {
        private readonly int m_nBits;

        private SensorStatus(int nBits)
        {
            m_nBits = nBits;
        }

        public static readonly SensorStatus ENABLE = SensorStatusMask.ENABLE;
        public static readonly SensorStatus Present = SensorStatusMask.Present;
        public static readonly SensorStatus DELETED = SensorStatusMask.DELETED;
        public static readonly SensorStatus FIXED = SensorStatusMask.FIXED;
        public static readonly SensorStatus Failed = SensorStatusMask.Failed;
        public static readonly SensorStatus HAS_SUB_GROUPS = SensorStatusMask.HAS_SUB_GROUPS;
        public static readonly SensorStatus SENSOR_STATUS_CCQM = SensorStatusMask.SENSOR_STATUS_CCQM;
        public static readonly SensorStatus SENSOR_STATUS_SLAVE = SensorStatusMask.SENSOR_STATUS_SLAVE;
        public static readonly SensorStatus ssInError = SensorStatusMask.Failed;

        /// <summary>The visual states (VisualState), on bits of their own.</summary>
        internal static readonly SensorStatus AddedToFromSchedule = new SensorStatus(0x100000);
        internal static readonly SensorStatus ProtectedInUse = new SensorStatus(0x200000);

        public static implicit operator SensorStatus(SensorStatusMask status)
        {
            return new SensorStatus((int)status);
        }

        public static implicit operator SensorStatus(GroupStatusMask status)
        {
            return new SensorStatus((int)status);
        }

        public static SensorStatus operator &(SensorStatus a, SensorStatus b)
        {
            return new SensorStatus(a.m_nBits & b.m_nBits);
        }

        public static bool operator ==(SensorStatus a, SensorStatus b)
        {
            return a.m_nBits == b.m_nBits;
        }

        public static bool operator !=(SensorStatus a, SensorStatus b)
        {
            return a.m_nBits != b.m_nBits;
        }

        public override bool Equals(object obj)
        {
            return obj is SensorStatus && ((SensorStatus)obj).m_nBits == m_nBits;
        }

        public override int GetHashCode()
        {
            return m_nBits;
        }
    }
}
