// Stand-in for the engine's COM type library (Perception.ILO.Engine): ICapabilitiesUpdater, a hook the
// program registers with an engine item type to narrow the capabilities the engine reports for its settings.
namespace Perception.ILO
{
    public interface ICapabilitiesUpdater<T>
    {
        /// <summary>Called for every capability read of a setting of an item (sender); may replace args.</summary>
        void Update(T SettingItem, object sender, ref Perception.ILO.Engine.Capabilities args);
    }
}
