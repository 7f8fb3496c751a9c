/*
 * Finds, shows, hides and orders the tab pages of a workbook's sheet windows on the tab manager it
 * was given. A page belongs to a sheet when the sheet contained in its MDI child is that sheet.
 * Hidden sheets are kept in a set.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTabbedMdi;

namespace Perception.DXperience
{
    /// <summary>The tabs of the sheet windows of a workbook.</summary>
    public class TabbedMdi
    {
        private readonly HashSet<ISheet> _hidden = new HashSet<ISheet>();

        internal TabbedMdi(XtraTabbedMdiManager tabManager)
        {
            TabManager = tabManager;
        }

        public XtraTabbedMdiManager TabManager { get; private set; }

        public XtraMdiTabPage FindTab(ISheet sheet)
        {
            if (sheet == null)
                return null;
            // Linear search; the first matching page wins.
            foreach (XtraMdiTabPage page in TabManager.Pages)
                if (Misc.GetContainedSheet(page.MdiChild) == sheet)
                    return page;
            return null;
        }

        public bool IsTabVisible(ISheet sheet)
        {
            // The answer comes from the set, not from the page, so a sheet with no tab still
            // counts, and null is never visible.
            return sheet != null && !_hidden.Contains(sheet);
        }

        /// <summary>Shows or hides the tab (and window) of a sheet.</summary>
        public void SetTabVisible(ISheet sheet, bool visible)
        {
            if (sheet == null)
                return;
            // The set changes before the page is looked up, so a sheet without a tab still keeps
            // its state.
            if (visible)
                _hidden.Remove(sheet);
            else
                _hidden.Add(sheet);
            XtraMdiTabPage page = FindTab(sheet);
            if (page != null)
            {
                page.PageVisible = visible;
                page.MdiChild.Visible = visible;
            }
        }

        /// <summary>Orders the tabs as the sheets are ordered.</summary>
        public void SetTabOrder(ISheet[] sheets)
        {
            // Pages of the listed sheets come first, in array order and without duplicates; all
            // others follow in their current order, e.g. pages A,B,C and sheets [C,A] give C,A,B.
            var ordered = new List<XtraMdiTabPage>();
            foreach (ISheet sheet in sheets)
            {
                XtraMdiTabPage page = FindTab(sheet);
                if (page != null && !ordered.Contains(page))
                    ordered.Add(page);
            }
            foreach (XtraMdiTabPage page in TabManager.Pages)
                if (!ordered.Contains(page))
                    ordered.Add(page);
            // Clearing and re-adding puts the pages in the new order.
            TabManager.Pages.Clear();
            foreach (XtraMdiTabPage page in ordered)
                TabManager.Pages.Add(page);
        }

        /// <summary>Orders the tabs as the windows were opened.</summary>
        public void SetTabOrder()
        {
            Form parent = TabManager.MdiParent;
            if (parent == null)
                return;
            var sheets = new List<ISheet>();
            // Windows without a contained sheet are skipped, so their pages end up after the
            // ordered ones.
            foreach (Form child in parent.MdiChildren)
            {
                ISheet sheet = Misc.GetContainedSheet(child);
                if (sheet != null)
                    sheets.Add(sheet);
            }
            SetTabOrder(sheets.ToArray());
        }
    }
}
