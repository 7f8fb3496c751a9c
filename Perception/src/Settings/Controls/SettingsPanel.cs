/*
 * A base panel that stacks labelled editors down a scrolling area and files each one under a name.
 * Each Add method places its control at a running top offset and then moves that offset down by a
 * fixed height, so controls appear in call order. Derived pages then read and write values by name
 * through typed getters and setters, which cast the named editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Perception.Settings.Controls
{
    /// <summary>
    /// The editor of a preferences page: one labelled editor per value, stacked from the top; the page reads
    /// and writes the values by name.
    /// </summary>
    internal class SettingsPanel : UserControl
    {
        private readonly Dictionary<string, Control> _editors = new Dictionary<string, Control>();
        /// <summary>
        /// The next control's y position. It starts 8 pixels down and only grows.
        /// </summary>
        private int _top = 8;

        public SettingsPanel()
        {
            AutoScroll = true;
            Size = new Size(420, 320);
        }

        protected CheckBox AddCheck(string name, string text)
        {
            var check = new CheckBox { Name = name, Text = text, AutoSize = true, Location = new Point(8, _top) };
            return Add(name, check, 26);
        }

        protected NumericUpDown AddNumber(string name, string text, int minimum, int maximum)
        {
            // The label takes 20 pixels and the editor goes below it: from a top of 8, the label
            // sits at 8, the box at 28, and the next control starts at 58.
            AddLabel(text);
            var number = new NumericUpDown { Name = name, Minimum = minimum, Maximum = maximum, Location = new Point(8, _top), Width = 120 };
            return Add(name, number, 30);
        }

        protected TextBox AddText(string name, string text)
        {
            AddLabel(text);
            var box = new TextBox { Name = name, Location = new Point(8, _top), Width = 380 };
            return Add(name, box, 30);
        }

        protected ComboBox AddChoice(string name, string text)
        {
            AddLabel(text);
            var combo = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(8, _top), Width = 200 };
            return Add(name, combo, 30);
        }

        protected Button AddButton(string name, string text, EventHandler click)
        {
            var button = new Button { Name = name, Text = text, AutoSize = true, Location = new Point(8, _top) };
            button.Click += click;
            return Add(name, button, 32);
        }

        protected void AddLabel(string text)
        {
            Controls.Add(new Label { Text = text, AutoSize = true, Location = new Point(8, _top) });
            _top += 20;
        }

        private T Add<T>(string name, T control, int height) where T : Control
        {
            // A repeated name replaces the earlier editor in the lookup, but the earlier control
            // stays on the panel.
            _editors[name] = control;
            Controls.Add(control);
            _top += height;
            return control;
        }

        protected bool GetBool(string name)
        {
            // A name that was never added throws KeyNotFoundException, and a name that belongs to
            // another kind of control throws InvalidCastException.
            return ((CheckBox)_editors[name]).Checked;
        }

        protected void SetBool(string name, bool value)
        {
            ((CheckBox)_editors[name]).Checked = value;
        }

        protected int GetInt(string name)
        {
            return (int)((NumericUpDown)_editors[name]).Value;
        }

        protected void SetInt(string name, int value)
        {
            var number = (NumericUpDown)_editors[name];
            // NumericUpDown throws on values outside its range, so the value is clamped first: 500
            // into 0..100 becomes 100.
            number.Value = Math.Max(number.Minimum, Math.Min(number.Maximum, value));
        }

        protected string GetString(string name)
        {
            return _editors[name].Text;
        }

        protected void SetString(string name, string value)
        {
            _editors[name].Text = value ?? string.Empty;
        }
    }
}
