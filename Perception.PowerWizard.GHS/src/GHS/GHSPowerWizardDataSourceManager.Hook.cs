/*
 * Subscribes to additions and removals in the data manager's pool entries, holding on to that
 * collection so the same one can be unsubscribed later.
 */
namespace Perception.PowerWizard.GHS
{
    /// <summary>
    /// Follows the data pool: entries added to or removed from it update the data sources.
    /// </summary>
    public partial class GHSPowerWizardDataSourceManager
    {
        private DataSrcManager.PoolEntries _hookedPoolEntries;

        private void Hook()
        {
            // Unhooking first means a repeated Hook replaces the earlier subscription instead of
            // adding a second one.
            Unhook();

            _hookedPoolEntries = Common.DataManagerWrapper.DataManager.PoolEntries;
            if (_hookedPoolEntries != null)
            {
                _hookedPoolEntries.EntriesAdded += PoolEntries_Added;
                _hookedPoolEntries.EntriesRemoved += PoolEntries_Removed;
            }
        }

        private void Unhook()
        {
            if (_hookedPoolEntries != null)
            {
                _hookedPoolEntries.EntriesAdded -= PoolEntries_Added;
                _hookedPoolEntries.EntriesRemoved -= PoolEntries_Removed;
                _hookedPoolEntries = null;
            }
        }
    }
}
