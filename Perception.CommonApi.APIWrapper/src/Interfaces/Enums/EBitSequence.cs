namespace Perception.CommonApi.APIWrapper.Interfaces.Enums
{
    public enum EBitSequence
    {
        /// <summary>
        /// Byte order: Intel means little-endian, Motorola means big-endian.
        /// </summary>
        PERC_BIT_SEQUENCE_INTEL,
        PERC_BIT_SEQUENCE_MOTOROLA
    }
}
