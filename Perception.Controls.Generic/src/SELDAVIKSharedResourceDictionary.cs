using System.Windows;

namespace Perception.Controls.Generic
{
    /// <summary>The shared WPF resources of the program's views (one instance, merged into the WPF application).</summary>
    public class SELDAVIKSharedResourceDictionary : ResourceDictionary
    {
        private static SELDAVIKSharedResourceDictionary s_instance;

        public static SELDAVIKSharedResourceDictionary Instance
        {
            get { return s_instance ?? (s_instance = new SELDAVIKSharedResourceDictionary()); }
        }
    }
}
