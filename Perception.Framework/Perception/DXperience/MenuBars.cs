using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace Perception.DXperience
{
    /// <summary>
    /// The main menu of a workbook. It is built from the workbook's own command handlers: every method
    /// Menu_&lt;Menu&gt;_&lt;Item&gt;(BarItem) becomes an item of the menu &lt;Menu&gt; whose click calls it. Handlers that share
    /// their second name part (e.g. Menu_File_Workbook_New, ..._Delete) go into a sub menu.
    /// </summary>
    public class MenuBars
    {
        /// <summary>The menus in the order they are shown; others follow in the order of their handlers.</summary>
        private static readonly string[] s_menuOrder = { "File", "Edit", "Control", "Logfile", "Automation", "Merge", "Word", "Script", "Sheets", "Definer", "Window", "Help" };

        /// <summary>Handlers that switch something on and off: shown as check items.</summary>
        private static readonly string[] s_checkItems = { "Menu_Window_AutomationProgress", "Menu_Logfile_Enable", "Menu_File_Definer_Mode" };

        /// <summary>The File sub menu of the recent experiments (Settings.LUExperiments) with its Clear; each opens as File > LoadExperiment.</summary>
        private const string RecentExperiments = "LUExperiment";

        private readonly DXperience _owner;
        private readonly Dictionary<string, BarItem> _items = new Dictionary<string, BarItem>();
        private readonly Dictionary<string, BarSubItem> _menus = new Dictionary<string, BarSubItem>();
        private bool _built;
        private ToolStripMenuItem _sheetMenu;
        private ToolStrip _sheetToolBar;

        internal MenuBars(DXperience owner)
        {
            _owner = owner;
        }

        /// <summary>The command items by handler name (e.g. "Menu_File_Open").</summary>
        public IDictionary<string, BarItem> Items { get { return _items; } }

        /// <summary>The top menus by name (e.g. "File").</summary>
        public IDictionary<string, BarSubItem> Menus { get { return _menus; } }

        /// <summary>Builds the main menu from the form's handlers (once).</summary>
        public void SetupWorkbook()
        {
            if (_built || _owner.BarManager == null || _owner.Form == null)
                return;
            Bar mainMenu = _owner.BarManager.MainMenu;
            if (mainMenu == null)
                return;
            _built = true;

            var handlers = new List<MethodInfo>();
            foreach (MethodInfo method in _owner.Form.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name.StartsWith("Menu_", StringComparison.Ordinal) && parameters.Length == 1 && parameters[0].ParameterType == typeof(BarItem))
                    handlers.Add(method);
            }

            var menuNames = new List<string>(s_menuOrder);
            foreach (MethodInfo handler in handlers)
            {
                string menu = handler.Name.Split('_')[1];
                if (!menuNames.Contains(menu))
                    menuNames.Add(menu);
            }

            foreach (string menuName in menuNames)
            {
                List<MethodInfo> menuHandlers = handlers.FindAll(h => h.Name.Split('_')[1] == menuName);
                if (menuHandlers.Count == 0)
                    continue;
                var menu = new BarSubItem(_owner.BarManager, menuName) { Name = "Menu_" + menuName };
                _menus[menuName] = menu;
                var subMenus = new Dictionary<string, BarSubItem>();
                foreach (MethodInfo handler in menuHandlers)
                {
                    string[] parts = handler.Name.Split('_');
                    BarItem item = CreateItem(handler);
                    string group = parts.Length > 3 ? parts[2] : null;
                    bool shared = group == RecentExperiments || group != null
                        && !menuHandlers.Exists(h => h.Name.Split('_').Length == 3 && h.Name.Split('_')[2] == group)
                        && menuHandlers.FindAll(h => h.Name.Split('_').Length > 3 && h.Name.Split('_')[2] == group).Count > 1;
                    if (shared)
                    {
                        BarSubItem sub;
                        if (!subMenus.TryGetValue(group, out sub))
                        {
                            sub = new BarSubItem(_owner.BarManager, group) { Name = "Menu_" + menuName + "_" + group };
                            subMenus[group] = sub;
                            menu.AddItem(sub);
                        }
                        item.Caption = string.Join(" ", parts, 3, parts.Length - 3);
                        sub.AddItem(item);
                    }
                    else
                    {
                        item.Caption = string.Join(" ", parts, 2, parts.Length - 2);
                        menu.AddItem(item);
                    }
                }
                mainMenu.AddItem(menu);
                BarSubItem recent;
                if (subMenus.TryGetValue(RecentExperiments, out recent))
                {
                    BarItem clear = recent.ItemLinks[0].Item;
                    MethodInfo load = handlers.Find(h => h.Name == "Menu_File_LoadExperiment");
                    recent.Popup += (sender, e) => ShowRecentExperiments(recent, clear, load);
                }
            }
        }

        /// <summary>Lists the recent experiments above Clear; the item of one holds its file in Tag.</summary>
        private void ShowRecentExperiments(BarSubItem recent, BarItem clear, MethodInfo load)
        {
            recent.ItemLinks.Clear();
            var settings = Common.ProgramProvider.Program as ISettings;
            var files = settings == null ? null : settings.Settings["LUExperiments"] as System.Collections.Specialized.StringCollection;
            if (files != null)
                foreach (string file in files)
                {
                    var item = new BarButtonItem { Caption = file, Tag = file };
                    item.ItemClick += (sender, e) => Invoke(load, e.Item);
                    recent.AddItem(item);
                }
            recent.AddItem(clear);
        }

        private BarItem CreateItem(MethodInfo handler)
        {
            BarItem item = Array.IndexOf(s_checkItems, handler.Name) >= 0 ? (BarItem)new BarCheckItem() : new BarButtonItem();
            item.Name = handler.Name;
            _owner.BarManager.Items.Add(item);
            item.ItemClick += (sender, e) => Invoke(handler, e.Item);
            _items[handler.Name] = item;
            return item;
        }

        private void Invoke(MethodInfo handler, BarItem item)
        {
            try
            {
                handler.Invoke(_owner.Form, new object[] { item });
            }
            catch (TargetInvocationException ex)
            {
                Win32.percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex.InnerException);
            }
        }

        /// <summary>Runs the command of a handler as a click on its item would.</summary>
        public bool PerformCommand(string handlerName)
        {
            BarItem item;
            if (!_items.TryGetValue(handlerName, out item))
                return false;
            item.PerformClick();
            return true;
        }

        /// <summary>Enables the edit commands that the active sheet offers.</summary>
        public void UpdateMenu(MenuType menuType)
        {
            if (menuType != MenuType.Edit)
                return;
            bool userSheet = UIControl.CanExecuteCommonOption(_owner, CommonOption.CopyOption);
            foreach (KeyValuePair<string, BarItem> pair in _items)
                if (pair.Key.StartsWith("Menu_Edit_", StringComparison.Ordinal))
                    pair.Value.Enabled = userSheet;
        }

        /// <summary>The Logbook items follow the value logger: Enable checked and Append to log offered while manual entries are on.</summary>
        public void UpdateToolBar(ToolBarType toolBarType)
        {
            BarItem item;
            if (toolBarType != ToolBarType.Logbook)
                return;
            bool manualEntries = Controls.ValueLogger.ValueLogger.Instance.AllowManualEntries;
            if (_items.TryGetValue("Menu_Logfile_Enable", out item))
                ((BarCheckItem)item).Checked = manualEntries;
            if (_items.TryGetValue("Menu_Logfile_Append_to_log", out item))
                item.Enabled = manualEntries;
        }

        /// <summary>Shows the toolbar items of the active sheet again (the sheet changed them).</summary>
        public void UpdateDynamicToolBar()
        {
            Form active = _owner.Form == null ? null : _owner.Form.ActiveMdiChild;
            ShowSheetItems(SheetToolBar, Misc.GetContainedSheet(active), false);
        }

        /// <summary>Takes the sheet's own menu entries and toolbar items in; the common edit commands follow the sheet.</summary>
        public void CopyMenus(ISheet sheet)
        {
            ShowSheetItems(SheetMenu == null ? null : SheetMenu.DropDownItems, sheet, true);
            ShowSheetItems(SheetToolBar, sheet, false);
            UpdateMenu(MenuType.Edit);
        }

        /// <summary>The main menu's entry holding the active sheet's own menu (GetDynamicMenu), hidden when it has none.</summary>
        public ToolStripMenuItem SheetMenu
        {
            get
            {
                if (_sheetMenu == null && _owner.BarManager != null && _owner.BarManager.MainMenu != null && _owner.BarManager.MainMenu.Strip != null)
                {
                    _sheetMenu = new ToolStripMenuItem("Sheet") { Name = "Menu_Sheet", Visible = false };
                    _owner.BarManager.MainMenu.Strip.Items.Add(_sheetMenu);
                }
                return _sheetMenu;
            }
        }

        /// <summary>The tool strip holding the active sheet's toolbar items (GetDynamicToolBar), hidden when it has none.</summary>
        public ToolStrip SheetToolBar
        {
            get
            {
                if (_sheetToolBar == null && _owner.Form != null)
                {
                    _sheetToolBar = new ToolStrip { Name = "SheetToolBar", Dock = DockStyle.Top, Visible = false };
                    _owner.Form.Controls.Add(_sheetToolBar);
                }
                return _sheetToolBar;
            }
        }

        private void ShowSheetItems(ToolStrip strip, ISheet sheet, bool menu)
        {
            if (strip != null)
                ShowSheetItems(strip.Items, sheet, menu);
        }

        /// <summary>
        /// Fills the collection with copies of the sheet's menu or toolbar items; a copy's click clicks the sheet's own
        /// item, so the items stay with the sheet.
        /// </summary>
        private void ShowSheetItems(ToolStripItemCollection items, ISheet sheet, bool menu)
        {
            if (items == null)
                return;
            items.Clear();
            ToolStripItem[] sheetItems = null;
            if (sheet != null)
                sheetItems = menu ? sheet.GetDynamicMenu() : sheet.GetDynamicToolBar();
            if (sheetItems != null)
                foreach (ToolStripItem item in sheetItems)
                    if (item != null)
                        items.Add(MirrorItem(item, menu));
            if (menu && _sheetMenu != null)
                _sheetMenu.Visible = items.Count > 0;
            else if (!menu && _sheetToolBar != null)
                _sheetToolBar.Visible = items.Count > 0;
        }

        private static ToolStripItem MirrorItem(ToolStripItem item, bool menu)
        {
            if (item is ToolStripSeparator)
                return new ToolStripSeparator();
            var source = item as ToolStripMenuItem;
            var dropDown = item as ToolStripDropDownItem;
            ToolStripItem copy;
            if (menu || dropDown != null)
            {
                ToolStripDropDownItem dropDownCopy = menu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
                if (source != null && dropDownCopy is ToolStripMenuItem)
                    ((ToolStripMenuItem)dropDownCopy).Checked = source.Checked;
                if (dropDown != null)
                    foreach (ToolStripItem child in dropDown.DropDownItems)
                        dropDownCopy.DropDownItems.Add(MirrorItem(child, true));
                copy = dropDownCopy;
            }
            else
            {
                var button = item as ToolStripButton;
                copy = new ToolStripButton { Checked = button != null && button.Checked };
            }
            copy.Text = item.Text;
            copy.Name = item.Name;
            copy.Image = item.Image;
            copy.ToolTipText = item.ToolTipText;
            copy.Tag = item.Tag;
            copy.Enabled = item.Enabled;
            copy.DisplayStyle = item.DisplayStyle;
            if (dropDown == null || dropDown.DropDownItems.Count == 0)
                copy.Click += (sender, e) =>
                {
                    item.PerformClick();
                    var menuCopy = copy as ToolStripMenuItem;
                    var buttonCopy = copy as ToolStripButton;
                    if (menuCopy != null && source != null)
                        menuCopy.Checked = source.Checked;
                    else if (buttonCopy != null && item is ToolStripButton)
                        buttonCopy.Checked = ((ToolStripButton)item).Checked;
                };
            return copy;
        }

        /// <summary>Hides the commands the restrictions manager restricts; in the definer mode they stay, shaded (as the power wizard's items do).</summary>
        public void UpdateMenusAndToolbarRestrictions()
        {
            Interfaces.IRestrictionsManager restrictions = PerceptionObjectManager.Instance.RestrictionsObjectManager;
            bool definerMode = Common.ProgramProvider.Program != null && Common.ProgramProvider.Program.DefinerMode;
            foreach (KeyValuePair<string, BarItem> pair in _items)
            {
                bool restricted = restrictions != null && restrictions.IsRestricted(pair.Key);
                pair.Value.Visibility = restricted && !definerMode ? BarItemVisibility.Never : BarItemVisibility.Always;
                foreach (ToolStripItem link in pair.Value.Links)
                    link.BackColor = restricted ? System.Drawing.Color.LightGray : System.Drawing.Color.Empty;
            }
        }
    }
}
