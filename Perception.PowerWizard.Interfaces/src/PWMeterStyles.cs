namespace Perception.PowerWizard.Interfaces
{
    public enum PWMeterStyles
    {
        Large = 0,
        Small = 1,

        /// <summary>
        /// DragDropAllowed and Colored are single bits above the size values 0 and 1, so a style
        /// can combine one size with these flags.
        /// </summary>
        DragDropAllowed = 1 << 9,

        Colored = 1 << 10,
        Live_Expanded = 1 << 1,
        Live_Table = 1 << 2,
        Live_Full = 1 << 3,
        // The meter's names: bit 0 set is an analog meter
        MeterStyleAnalog = 1,
        Style1 = Large,
        ColorMask = Colored,
        FloatingMeter = 1 << 11,
    }
}
