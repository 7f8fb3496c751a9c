using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DataSrcManager;
using Perception.Components;
using Perception.Core.FormulaParser;
using Perception.FormulaDatabase.Support;

namespace Perception.UserKeys
{
    /// <summary>User key group lookup and text form. Display values, formula values and key defaults for the keys.</summary>
    public static class Helper
    {
        public static IUserKeyGroup GetUserKeyGroupByName(string name)
        {
            foreach (IUserKeyGroup group in UserKeyManager.Instance.UserKeyGroups)
                if (string.Equals(group.Name, name, StringComparison.Ordinal))
                    return group;
            return null;
        }

        /// <summary>Reads "group;key;key;..." into a group; null for empty text.</summary>
        public static IUserKeyGroup ReadUserKeyGroupFromString(string text, out string groupName)
        {
            groupName = null;
            if (string.IsNullOrEmpty(text))
                return null;
            string[] parts = text.Split(';');
            groupName = parts[0];
            var group = new UserKeyGroup(groupName, string.Empty);
            for (int i = 1; i < parts.Length; i++)
                if (parts[i].Length > 0)
                    group.AddUserKey(new UserKey(parts[i]));
            return group;
        }
            /// <summary>One value of the display ("Cursor1.XPosition", ...) and its unit; NaN without a display.</summary>
        public static double GetDisplayDSValue(Display display, string valueName, out string unit)
        {
            unit = string.Empty;
            if (display == null)
                display = DisplayHelper.GetActiveDisplay();
            if (display == null)
                return double.NaN;
            return display.TimeDisplay.GetDisplayValue(valueName, out unit);
        }

        /// <summary>
        /// The value of a formula text: a number, the value of the data pool entry it names, or the value of a formula
        /// over numbers, texts and pool variables (+ - * / and brackets), parsed by the program's formula parser.
        /// On a success the message holds the unit (of a pool entry); on a failure the result is null and the message
        /// says why.
        /// </summary>
        public static object GetObjValue(string formula, out string errorMessage)
        {
            errorMessage = string.Empty;
            string text = (formula ?? string.Empty).Trim();
            double number;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            PoolEntry entry = text.Length == 0 ? null : new DataManagerClass().PoolEntries[text];
            if (entry != null && entry.DataSource != null)
            {
                errorMessage = entry.DataSource.YUnit;
                return FormulaValueFactory.ToValue(entry.DataSource.Value);
            }
            FormulaParseStack parser = new FormulaParseStack(new FormulaValueFactory());
            parser.SetFormula(text);
            ErrorInfos errors = parser.DoParse();
            FormulaValueFactory.Item result = parser.TopOfStack as FormulaValueFactory.Item;
            if (result != null && result.Value != null && !errors.ContainsError())
                return result.Value;
            errorMessage = string.Format("Cannot evaluate '{0}': {1}", text, errors);
            return null;
        }

        /// <summary>Sets every property of the category to the value of its DefaultValue attribute.</summary>
        public static void ResetToDefaults(string category, Type type, object target)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(type))
            {
                if (property.IsReadOnly || property.Category != category)
                    continue;
                var defaultValue = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (defaultValue != null)
                    property.SetValue(target, defaultValue.Value);
            }
        }

        /// <summary>The deepest child of the control under the mouse pointer.</summary>
        public static Control FindControlAtCursor(Control parent)
        {
            Control found = parent;
            while (found != null)
            {
                Control child = found.GetChildAtPoint(found.PointToClient(Cursor.Position));
                if (child == null)
                    break;
                found = child;
            }
            return found;
        }
    }
}
