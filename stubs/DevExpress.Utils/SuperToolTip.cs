// Stand-in for DevExpress.Utils.SuperToolTip (DevExpress.Utils library): a tool tip made of text items,
// shown as the plain text of its items.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils
{
    public class SuperToolTip : IDisposable
    {
        private readonly List<string> _items = new List<string>();

        public IList<string> Items { get { return _items; } }

        public void Clear()
        {
            _items.Clear();
        }

        public void Add(string text)
        {
            _items.Add(text);
        }

        public void Dispose()
        {
            _items.Clear();
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, _items);
        }
    }
}
