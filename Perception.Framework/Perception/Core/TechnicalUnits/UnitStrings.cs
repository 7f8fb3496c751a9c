using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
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

        /// <summary>A copy of the units, safe to enumerate while the list changes.</summary>
        public IList<UnitString> ClonedCollection
        {
            get
            {
                lock (_units)
                    return new List<UnitString>(_units);
            }
        }

        /// <summary>The file the user's own units are kept in.</summary>
        public static string XmlFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Perception", "UnitStrings.xml"); }
        }

        /// <summary>Writes the user's own units (CustomUnitString) to the units file.</summary>
        public void SaveXML()
        {
            var root = new XElement("UnitStrings");
            foreach (UnitString unit in ClonedCollection)
            {
                var custom = unit as CustomUnitString;
                if (custom != null)
                    root.Add(new XElement("Unit", new XAttribute("Units", custom.Units), new XAttribute("Factor", custom.Factor), new XAttribute("Offset", custom.Offset)));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(XmlFile));
            root.Save(XmlFile);
        }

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
