/*
 * Static registry of the known command-line switches and their current values, shared with the IPC
 * handler. The static constructor seeds every switch name with null and loads the prefix
 * characters from a resource string. TryGetParameterType classifies an argument as switch,
 * existing file or neither. ScanParameterTypes records which kinds appeared at start-up.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Perception.Ipc
{
    internal abstract class Parameters
    {
        static Parameters()
        {
            // RemoveEmptyEntries tolerates stray commas; ten names result. A repeated name would
            // make Add throw.
            string[] strParams = s_Parameters.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            m_dctParameters = new Dictionary<string, string>(strParams.Length);
            
            foreach (string key in strParams) 
            {
                // Null means "not given"; a key being present means the switch is known.
                m_dctParameters.Add(key, null); 
            }
            var param = new List<char>(Perception.Properties.Resources.IDS_PARAMCHARS.ToCharArray());
            m_ParamChars = new ReadOnlyCollection<char>(param); 
        }

        private static ParameterType m_usedStartupParameterTypes;
        public static ParameterType UsedStartupParameterTypes { get { return m_usedStartupParameterTypes; } }

        private const string s_Parameters = "mode,automation,embedded,nosplash,regserver,unregserver,loadactive,setforeground,closeactive,appmode";

        private static Dictionary<string, string> m_dctParameters;
        public static Dictionary<string, string> Items { get { return m_dctParameters; } }

        private static ReadOnlyCollection<char> m_ParamChars;
        public static ReadOnlyCollection<char> ParamChars { get { return m_ParamChars; } }

        public static void ScanParameterTypes(string[] Args)
        {
            // Once the stored set differs from None, later calls return without scanning.
            if (m_usedStartupParameterTypes != ParameterType.None) { return; }
            if ( Args == null || Args.Length == 0 ) { return; }

            foreach (string Arg in Args)
            {
                ParameterType type;
                // Combined with |=, so file and switch kinds accumulate across arguments.
                if (TryGetParameterType(Arg, out type))
                    m_usedStartupParameterTypes |= type;
            }
        }

        public static bool TryGetParameterType(string Parameter, out ParameterType Type)
        {
            Type = ParameterType.Parameter;

            if (string.IsNullOrEmpty(Parameter)) { return false; }
            // The first character decides. A prefix character means a switch even if a file of
            // that name exists; otherwise File.Exists checks the disk. Example: "/mode:s" is a
            // switch, an existing "C:\data\a.exp" is FileName, "foo" is None.
            if (ParamChars.Contains(Parameter[0]))
            {
                Type = ParameterType.Parameter;
            }
            else if (File.Exists(Parameter))
            {
                Type = ParameterType.FileName;
            }
            else
            {
                Type = ParameterType.None;
            }
            // True for every non-empty input; callers tell the cases apart by Type.
            return true;
        }
    }
}
