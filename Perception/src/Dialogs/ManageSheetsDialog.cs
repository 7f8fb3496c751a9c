/*
 * Shows the workbench's sheets in one list and the known sheet classes in the other. A class is
 * listed by its information provider's name, or by the type name when it has none. Create, or a
 * caller using SelectType and then CreateSelected, makes a sheet of the chosen class. The sheet is
 * added under the primary workbook, and the sheet list is rebuilt to show it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Dialogs
{
    /// <summary>
    /// The sheets of the workbench and the sheet classes the program found (by their [SheetInfoRetriever] or
    /// [SheetInformationProvider] attribute); a chosen class makes a new sheet in the main window.
    /// </summary>
    internal class ManageSheetsDialog : Form
    {
        private readonly ListBox _sheets = new ListBox { Dock = DockStyle.Fill };
        private readonly ListBox _types = new ListBox { Dock = DockStyle.Fill };

        public ManageSheetsDialog()
        {
            Text = "Manage sheets";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 320);
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_sheets);
            split.Panel2.Controls.Add(_types);
            var create = new Button { Text = "Create", Dock = DockStyle.Bottom };
            create.Click += (s, e) => CreateSelected();
            Controls.Add(split);
            Controls.Add(create);
            // The type list is filled once, when the dialog is built, while the sheet list is
            // refreshed after each creation.
            foreach (Type type in SheetManager.Instance.SheetTypes)
            {
                ISheetInformationProvider provider = SheetManager.GetInformationProvider(type);
                _types.Items.Add(new SheetTypeItem(type, provider == null ? type.Name : provider.Name));
            }
            RefreshSheets();
        }

        private void RefreshSheets()
        {
            _sheets.Items.Clear();
            foreach (ISheet sheet in SheetManager.Instance.Sheets)
                _sheets.Items.Add(sheet.UserName);
        }

        /// <summary>Makes a sheet of the chosen class, if its class may be made by hand, and shows it.</summary>
        internal ISheet CreateSelected()
        {
            var item = _types.SelectedItem as SheetTypeItem;
            if (item == null)
                return null;
            ManuallyCreateType createType = Misc.IsManuallyCreatableSheet(item.Type);
            // Classes marked MustNotCreate or AUTOMATIC_ONLY are refused, and the result is null,
            // as it is when nothing is selected.
            if (createType == ManuallyCreateType.MustNotCreate || createType == ManuallyCreateType.AUTOMATIC_ONLY)
                return null;
            ISheet sheet = SheetManager.Instance.Create(item.Type);
            // The primary workbook is passed through an 'as' cast, so it is null when it is not a
            // Workbook.
            var workbook = GlobalManager.Instance.InternalWorkbench.PrimaryWorkbook as Workbook;
            GlobalManager.Instance.InternalWorkbench.AddSheetToParent(workbook, sheet);
            // The list is refreshed so that the new sheet appears by its UserName.
            RefreshSheets();
            return sheet;
        }

        internal void SelectType(Type type)
        {
            // The loop does not stop at a match, so if several items share the type, the last one
            // is selected.
            foreach (SheetTypeItem item in _types.Items)
                if (item.Type == type)
                    _types.SelectedItem = item;
        }

        private class SheetTypeItem
        {
            public SheetTypeItem(Type type, string name)
            {
                Type = type;
                Name = name;
            }

            public Type Type { get; private set; }
            public string Name { get; private set; }

            /// <summary>
            /// ListBox shows items through ToString, so the list shows the provider or type name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }
}
