namespace Perception.EngineCommon.Settings
{
    /// <summary>A settings table offered for printing, and whether it is chosen.</summary>
    public class TableSelectionItem
    {
        public TableSelectionItem(string name, bool selected)
        {
            Name = name;
            Selected = selected;
        }

        public string Name { get; private set; }
        public bool Selected { get; set; }
    }
}
