namespace Perception.PhasorData.ViewModel
{
    /// <summary>One phasor of a group: the pool entries giving its angle (degrees) and its magnitude.</summary>
    public class PhasorViewModel
    {
        public string AngleSource { get; set; }

        public string ValueSource { get; set; }
    }
}
