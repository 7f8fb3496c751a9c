using System.Collections.Generic;

namespace Perception.Cloud
{
    /// <summary>
    /// The metadata sent with a report (contact address, reference, date, upload state, ...). A key added again
    /// takes the new value.
    /// </summary>
    public class ReportMetadata
    {
        public Dictionary<string, string> MetadataList { get; } = new Dictionary<string, string>();

        public void AddMetadata(string key, string value)
        {
            MetadataList[key] = value;
        }

        public string GetValue(string key)
        {
            string value;
            return MetadataList.TryGetValue(key, out value) ? value : null;
        }
    }
}
