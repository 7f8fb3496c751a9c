using System;
using Perception.Interfaces;

namespace Perception
{
    /// <summary>What a workbook keeps of one docking pane: its id, type and (for user key panes) its number.</summary>
    [Serializable]
    public class PaneSerializeData
    {
        public PaneSerializeData(Guid id, PaneType paneType, string data)
        {
            Id = id;
            PaneType = paneType;
            Data = data;
        }

        public Guid Id { get; private set; }
        public PaneType PaneType { get; private set; }
        public string Data { get; private set; }
    }
}
