using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Perception.Core.TechnicalUnits
{
    /// <summary>The program's technical units; adding one is reported.</summary>
    public class UnitStrings : INotifyCollectionChanged
    {
        private static readonly UnitStrings s_instance = new UnitStrings();
        private readonly ObservableCollection<UnitString> _units = new ObservableCollection<UnitString>();

        private UnitStrings()
        {
            _units.CollectionChanged += (s, e) => CollectionChanged?.Invoke(this, e);
        }

        public static UnitStrings Instance { get { return s_instance; } }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public IList Collection { get { return _units; } }

        public void Add(UnitString unit)
        {
            _units.Add(unit);
        }

        /// <summary>The unit of that written form; it is added when the program has not met it yet.</summary>
        public UnitString this[string units]
        {
            get
            {
                if (units == null)
                    return null;
                lock (_units)
                {
                    foreach (UnitString unit in _units)
                    {
                        if (unit.Units == units)
                            return unit;
                    }
                    var added = new UnitString(units);
                    _units.Add(added);
                    return added;
                }
            }
        }
    }
}
