using System.ComponentModel;
using System.Windows.Forms;

namespace Perception.SensorImporter
{
    /// <summary>
    /// A combo box whose entries each carry an object beside their text.
    /// </summary>
    public class ExComboBox : ComboBox
    {
        private sealed class Item
        {
            public string Text;
            public object Object;

            public override string ToString()
            {
                return Text;
            }
        }

        public ExComboBox()
        {
        }

        public ExComboBox(IContainer container)
        {
            container?.Add(this);
        }

        public void ClearItems()
        {
            Items.Clear();
        }

        public void AddItem(string text, object obj)
        {
            Items.Add(new Item { Text = text, Object = obj });
        }

        /// <summary>The object of the selected entry; null when none is selected.</summary>
        public object GetSelectedObject()
        {
            var item = SelectedItem as Item;
            return item?.Object;
        }

        /// <summary>Selects the first entry whose object equals obj (as text); no selection when none does.</summary>
        public void SetSelectedObject(object obj)
        {
            string wanted = obj?.ToString();
            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i] as Item;
                if (item != null && item.Object != null && item.Object.ToString() == wanted)
                {
                    SelectedIndex = i;
                    return;
                }
            }
            SelectedIndex = -1;
        }
    }
}
