using System;

namespace Perception.PowerWizard.Interfaces
{
    /// <summary>
    /// Properties a data provider carries besides its data: the ID it was made for and the text
    /// shown for it (a group header's title). Stored with the live layout.
    /// </summary>
    [Serializable]
    public class DataProviderProperties
    {
        public DataProviderProperties(string id)
        {
            ID = id;
        }

        public string ID { get; }

        public string Text { get; set; }
    }
}
