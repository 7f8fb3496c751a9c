// Stand-in for the acquisition engine's COM type library (Perception.ILO.Engine): the property list of a TEDS template.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CComTedsProperties : ITedsProperties
    {
        private readonly List<ITedsProperty> _properties = new List<ITedsProperty>();

        public int Count
        {
            get { return _properties.Count; }
        }

        /// <summary>The property at a position; null past the end.</summary>
        public ITedsProperty this[object index]
        {
            get
            {
                int position = System.Convert.ToInt32(index);
                return position >= 0 && position < _properties.Count ? _properties[position] : null;
            }
        }

        public void Add(ITedsProperty property)
        {
            _properties.Add(property);
        }

        public IEnumerator GetEnumerator()
        {
            return _properties.GetEnumerator();
        }
    }
}
