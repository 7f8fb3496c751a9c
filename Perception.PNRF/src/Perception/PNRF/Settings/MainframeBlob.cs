/*
 * Wraps one mainframe's settings blob stream as a settings entry tagged MainframeBlob and names
 * the network it came from; the base class reads the bytes.
 */
using System.Collections.Generic;

namespace Perception.PNRF.Settings
{
    internal class MainframeBlob : SettingsStream, Settings.ISettingsInfo
    {
        private Perception.NSS.INSSStream _stream = null;
        /// <summary>
        /// Holds exactly one name, added in the constructor.
        /// </summary>
        private List<string> _names = new List<string>();

        public MainframeBlob(string networkName, Perception.NSS.INSSStream stream)
            : base(stream)
        {
            _names.Add(networkName);
            _stream = stream;
        }

        protected override SettingsInfoType SettingsType
        {
            get
            {
                return SettingsInfoType.MainframeBlob;
            }
        }

 
        protected override IReadOnlyList<string> MainframeNames
        {
            get
            {
                return _names;
            }
        }




    }
}
