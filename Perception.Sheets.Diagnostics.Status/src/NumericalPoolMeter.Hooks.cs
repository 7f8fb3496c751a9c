using DataSrcManager;

namespace Perception.Sheets.Diagnostics.Status
{
	/// <summary>
	/// The meter follows its pool entry: a change of the entry's data shows the new value, a new data source is
	/// bound and shown.
	/// </summary>
	public partial class NumericalPoolMeter
	{
		private void HookPoolEntry()
		{
			UnhookPoolEntry();
			if (m_PoolEntry == null)
				return;
			m_PoolEntry.DataChanged += OnPoolEntryDataChanged;
			m_PoolEntry.DataSourceChanged += OnPoolEntryDataSourceChanged;
		}

		private void UnhookPoolEntry()
		{
			if (m_PoolEntry == null)
				return;
			m_PoolEntry.DataChanged -= OnPoolEntryDataChanged;
			m_PoolEntry.DataSourceChanged -= OnPoolEntryDataSourceChanged;
		}
	}
}
