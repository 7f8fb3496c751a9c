using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Perception.Controls.Search
{
    /// <summary>
    /// A search box: the text typed is handed to the info provider, its results drop down below the box and the
    /// one picked is handed back to the provider.
    /// </summary>
    public class SearchControl : UserControl
    {
        private readonly ComboBox _box = new ComboBox();

        public SearchControl()
        {
            _box.Dock = DockStyle.Fill;
            _box.KeyDown += Box_KeyDown;
            _box.SelectionChangeCommitted += Box_SelectionChangeCommitted;
            Controls.Add(_box);
        }

        public ISearchControlInfoProvider SearchControlInfoProvider { get; set; }

        /// <summary>Separates a result's category from its text in the list; '\0' shows no category.</summary>
        public char CategorySeperator { get; set; }

        public string SearchText
        {
            get { return _box.Text; }
            set { _box.Text = value; }
        }

        public bool ShowDropDown { get; set; }

        /// <summary>Whether the results are listed sorted by their text.</summary>
        public bool SortContent { get; set; }

        /// <summary>Shows the text in the search box without searching.</summary>
        public void SetText(string text)
        {
            _box.Text = text ?? string.Empty;
        }

        /// <summary>The results of the search text, as listed.</summary>
        public List<ISearchControlResultObject> Search(string query)
        {
            _box.Items.Clear();
            List<ISearchControlResultObject> results = SearchControlInfoProvider == null ? new List<ISearchControlResultObject>() : SearchControlInfoProvider.GetObjects(query ?? string.Empty);
            if (SortContent)
                results.Sort((a, b) => string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase));
            foreach (ISearchControlResultObject result in results)
                _box.Items.Add(result);
            if (ShowDropDown && results.Count > 0 && _box.IsHandleCreated)
                _box.DroppedDown = true;
            return results;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _box.Format += Box_Format;
        }

        private void Box_Format(object sender, ListControlConvertEventArgs e)
        {
            var result = e.ListItem as ISearchControlResultObject;
            if (result != null && CategorySeperator != '\0' && !string.IsNullOrEmpty(result.Category))
                e.Value = result.Category + CategorySeperator + result;
        }

        private void Box_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;
            List<ISearchControlResultObject> results = Search(_box.Text);
            if (results.Count == 1 && SearchControlInfoProvider != null)
                SearchControlInfoProvider.SelectedObject = results[0];
        }

        private void Box_SelectionChangeCommitted(object sender, EventArgs e)
        {
            var result = _box.SelectedItem as ISearchControlResultObject;
            if (result != null && SearchControlInfoProvider != null)
                SearchControlInfoProvider.SelectedListObject = result;
        }
    }
}
