/*
 * Holds a thermocouple type's display string and engine control type together with its IEC and
 * ANSI colors, all set by the constructor and still settable afterwards.
 */
using System.Drawing;

namespace Perception.Settings.Controls
{
    internal class ThermoCoupleTypeColor
    {
        /// <summary>
        /// Stores each argument as given, with no null or value checks.
        /// </summary>
        public ThermoCoupleTypeColor(string strType, Perception.ILO.Engine.CtrlThermoCoupleType ctrlTCType, Color clrIEC, Color clrANSI)
        {
            this.TCType = strType;
            this.CtrlTCType = ctrlTCType;
            this.IECColor = clrIEC;
            this.ANSIColor = clrANSI;
        }

        public string TCType { get; set; }

        public Perception.ILO.Engine.CtrlThermoCoupleType CtrlTCType { get; set; }

        public Color IECColor { get; set; }

        public Color ANSIColor { get; set; }
    }
}
