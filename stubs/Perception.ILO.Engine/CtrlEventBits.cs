// Stand-in for the engine's event bit list (COM type library Perception.ILO.Engine): indexed from 1, as COM collections are.
using System.Collections;
using System.Collections.Generic;

namespace Perception.ILO.Engine
{
    public class CtrlEventBits : IEnumerable
    {
        private readonly List<CtrlEventBit> _bits = new List<CtrlEventBit>();
        private readonly CtrlEventChannel _eventChannel;

        public CtrlEventBits(CtrlEventChannel eventChannel)
        {
            _eventChannel = eventChannel;
        }

        public int Count { get { return _bits.Count; } }

        /// <summary>The bit at the index (from 1); null out of range.</summary>
        public CtrlEventBit this[int index] { get { return index >= 1 && index <= _bits.Count ? _bits[index - 1] : null; } }

        public CtrlEventBit Add(string name)
        {
            var bit = new CtrlEventBit(_eventChannel, name);
            _bits.Add(bit);
            bit.Index = _bits.Count;
            return bit;
        }

        public IEnumerator GetEnumerator()
        {
            return _bits.GetEnumerator();
        }
    }
}
