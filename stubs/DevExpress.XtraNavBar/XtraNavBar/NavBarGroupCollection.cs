// Stand-in for DevExpress.XtraNavBar.NavBarGroupCollection (DevExpress.XtraNavBar library): the groups of a side bar.
using System.Collections.ObjectModel;

namespace DevExpress.XtraNavBar
{
    public class NavBarGroupCollection : Collection<NavBarGroup>
    {
        private readonly NavBarControl _owner;

        internal NavBarGroupCollection(NavBarControl owner)
        {
            _owner = owner;
        }

        public NavBarGroup Add(string caption)
        {
            var group = new NavBarGroup(caption);
            Add(group);
            return group;
        }

        protected override void InsertItem(int index, NavBarGroup item)
        {
            base.InsertItem(index, item);
            item.NavBar = _owner;
            _owner.AddGroupControls(item);
        }

        protected override void RemoveItem(int index)
        {
            NavBarGroup item = this[index];
            base.RemoveItem(index);
            _owner.RemoveGroupControls(item);
            item.NavBar = null;
        }
    }
}
