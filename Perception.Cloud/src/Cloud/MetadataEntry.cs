namespace Perception.Cloud
{
    /// <summary>
    /// One key/value pair of report metadata, as it travels in the tool's arguments file.
    /// </summary>
    public class MetadataEntry
    {
        public MetadataEntry()
        {
        }

        public MetadataEntry(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
