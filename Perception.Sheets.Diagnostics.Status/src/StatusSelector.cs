/*
 * Shows a side bar list of named hardware items, each drawn with a coloured lamp for its
 * diagnostics status, and passes the user's choice to the derived class. Derived selectors fill
 * the list through SetItems with entries that hold a name and a function that is read again at
 * each paint, so UpdateDiagnosticsStatus only needs a repaint to show new statuses. While SetItems
 * rebuilds the list, m_bSetting stays set, so the SelectedIndexChanged handler does not report
 * that rebuild as a choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Perception.Core.ExtensionMethods;

namespace Perception.Sheets.Diagnostics.Status
{
    /// <summary>
    /// A list of named hardware items in a side bar group, each with a lamp for its diagnostics status; choosing an
    /// item calls OnItemSelected.
    /// </summary>
    public abstract class StatusSelector : UserControl
    {
        /// <summary>
        /// Owner drawn with fixed 20-pixel rows, which List_DrawItem paints; IntegralHeight false
        /// lets the last row show partly instead of the list shrinking to whole rows.
        /// </summary>
        protected readonly ListBox List = new ListBox { Dock = DockStyle.Fill, DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = 20, BorderStyle = BorderStyle.None, IntegralHeight = false };

        protected StatusSelector(SideBar sideBar)
        {
            SideBar = sideBar;
            Height = 120;
            Controls.Add(List);
            List.DrawItem += List_DrawItem;
            // Ignored during SetItems, so the rebuild does not report the restored selection as a
            // new choice.
            List.SelectedIndexChanged += (sender, e) => { if (!m_bSetting) OnItemSelected(SelectedName); };
        }

        private bool m_bSetting;

        protected SideBar SideBar { get; private set; }

        /// <summary>The name of the chosen item, or empty.</summary>
        public string SelectedName
        {
            get { return List.SelectedIndex < 0 ? string.Empty : ((Entry)List.Items[List.SelectedIndex]).Name; }
        }

        /// <summary>The names listed, in order.</summary>
        public string[] Names
        {
            get
            {
                var names = new string[List.Items.Count];
                for (int i = 0; i < names.Length; i++)
                    names[i] = ((Entry)List.Items[i]).Name;
                return names;
            }
        }

        internal void UpdateDiagnosticsStatus()
        {
            // Only a repaint: each row calls its status function again in List_DrawItem.
            this.InvokeOnUI(List.Invalidate);
        }

        protected abstract void OnItemSelected(string name);

        /// <summary>Lists the items again, keeping the chosen one if it is still there.</summary>
        protected void SetItems(Entry[] entries)
        {
            string selected = SelectedName;
            m_bSetting = true;
            try
            {
                List.BeginUpdate();
                List.Items.Clear();
                List.Items.AddRange(entries);
                List.EndUpdate();
                // Restores the old choice by its position in the new list; IndexOf gives -1 when
                // that name is gone, which clears the selection.
                List.SelectedIndex = Array.IndexOf(Names, selected);
            }
            finally
            {
                m_bSetting = false;
            }
            // Runs after m_bSetting is cleared: if "A" was chosen and the new list lacks it, the
            // derived selector gets one call with an empty name.
            if (List.SelectedIndex < 0 && !string.IsNullOrEmpty(selected))
                OnItemSelected(string.Empty);
        }

        private void List_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
                return;
            var entry = (Entry)List.Items[e.Index];
            DiagnosticsStat status = entry.Status();
            // Any status other than OK and Warning, Critical included, draws red.
            Color lamp = status == DiagnosticsStat.OK ? BaseMeter.SELDAVIK_GREEN : status == DiagnosticsStat.Warning ? BaseMeter.SELDAVIK_YELLOW : BaseMeter.SELDAVIK_RED;
            // The lamp is inset 4 px from the row's top and bottom, so a 20 px row gives a 12 by
            // 12 circle starting 3 px from the left.
            var lampBounds = new Rectangle(e.Bounds.Left + 3, e.Bounds.Top + 4, e.Bounds.Height - 8, e.Bounds.Height - 8);
            using (var brush = new SolidBrush(lamp))
                e.Graphics.FillEllipse(brush, lampBounds);
            TextRenderer.DrawText(e.Graphics, entry.Name, e.Font, new Point(lampBounds.Right + 4, e.Bounds.Top + 2), e.ForeColor);
            e.DrawFocusRectangle();
        }

        /// <summary>A listed item: its name and where its status is read.</summary>
        protected class Entry
        {
            public Entry(string name, Func<DiagnosticsStat> status)
            {
                Name = name;
                Status = status;
            }

            public string Name { get; private set; }
            public Func<DiagnosticsStat> Status { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
