namespace Perception.PhasorData.ViewModel
{
    /// <summary>The polar grid of the phasor diagrams.</summary>
    public class PhasorGridViewModel
    {
        /// <summary>Whether phasors longer than the grid are drawn past its edge.</summary>
        public bool OverrangeEnabled { get; set; }
    }
}
