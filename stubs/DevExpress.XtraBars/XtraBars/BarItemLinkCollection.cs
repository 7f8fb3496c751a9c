// Stand-in for DevExpress.XtraBars.BarItemLinkCollection (DevExpress.XtraBars library): the links of a bar or
// sub menu, kept in step with the strips that show them.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarItemLinkCollection : IEnumerable
    {
        private readonly List<BarItemLink> _links = new List<BarItemLink>();
        private readonly object _owner;

        internal BarItemLinkCollection(object owner)
        {
            _owner = owner;
        }

        public int Count { get { return _links.Count; } }

        public BarItemLink this[int index] { get { return _links[index]; } }

        public BarItemLink Add(BarItem item)
        {
            return Insert(_links.Count, item);
        }

        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            BarItemLink link = Add(item);
            link.BeginGroup = beginGroup;
            return link;
        }

        public BarItemLink Insert(int index, BarItem item)
        {
            var link = new BarItemLink(item);
            _links.Insert(index, link);
            var sub = _owner as BarSubItem;
            if (sub != null)
                sub.OnLinkAdded(link, index);
            var bar = _owner as Bar;
            if (bar != null)
                bar.OnLinkAdded(link, index);
            return link;
        }

        public void Clear()
        {
            _links.Clear();
            var sub = _owner as BarSubItem;
            if (sub != null)
                sub.OnLinksCleared();
            var bar = _owner as Bar;
            if (bar != null)
                bar.OnLinksCleared();
        }

        public IEnumerator GetEnumerator()
        {
            return _links.GetEnumerator();
        }
    }
}
