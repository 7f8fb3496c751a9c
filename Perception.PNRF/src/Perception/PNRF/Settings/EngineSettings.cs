/*
 * Wraps the engine settings stream as a settings entry tagged Engine with no mainframe names,
 * leaving the reading of its bytes to the base class.
 */
using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
    internal class EngineSettings : SettingsStream
    {
        public EngineSettings(Perception.NSS.INSSStream stream)
            :   base(stream)
        {
          
        }

        protected override SettingsInfoType SettingsType
        {
            get { return SettingsInfoType.Engine; }
        }

        protected override IReadOnlyList<string> MainframeNames
        {
            get { return new List<string>(); }
        }



    }
}
