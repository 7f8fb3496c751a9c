using System;

namespace Perception.UserKeys
{
    // Helper structure to set/get information from all Display Calculator key actions
    public struct KeyActionInformation
    {
        /// <summary>
        /// A struct, so copies are independent and every field defaults to null.
        /// </summary>
        public String Name;
        public String Description;

        public String ImporterType;
    }
}
