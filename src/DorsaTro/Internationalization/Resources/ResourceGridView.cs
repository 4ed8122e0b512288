using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Lists the resources of a <see cref="ResourceFile"/> whose text contains a filter, one row
    /// per resource with its name and text, and selects the row whose text equals the filter.
    /// </summary>
    public class ResourceGridView : DataGridView
    {
        private readonly DataGridViewTextBoxColumn _nameColumn;
        private readonly DataGridViewTextBoxColumn _textColumn;
        private string _filter;

        public ResourceGridView()
        {
            _nameColumn = new DataGridViewTextBoxColumn();
            _nameColumn.Name = "ResourceName";
            _nameColumn.HeaderText = "Key";
            _nameColumn.FillWeight = 40;
            _textColumn = new DataGridViewTextBoxColumn();
            _textColumn.Name = "ResourceText";
            _textColumn.HeaderText = "Value";
            _textColumn.FillWeight = 60;
            Columns.AddRange(new DataGridViewColumn[] { _nameColumn, _textColumn });
        }

        /// <summary>
        /// Shows the resources whose text contains the filter, ignoring case; an empty filter
        /// shows them all.
        /// </summary>
        public void BindData(ResourceFile resourceFile, string filter)
        {
            _filter = filter ?? string.Empty;
            Rows.Clear();

            DataGridViewRow exactMatch = null;
            foreach (KeyValuePair<string, string> entry in resourceFile.Entries)
            {
                if (_filter.Length == 0 || entry.Value.IndexOf(_filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    DataGridViewRow row = Rows[Rows.Add(entry.Key, entry.Value)];
                    if (exactMatch == null && entry.Value == _filter)
                    {
                        exactMatch = row;
                    }
                }
            }

            ClearSelection();
            if (exactMatch != null)
            {
                CurrentCell = exactMatch.Cells[0];
                exactMatch.Selected = true;
            }
        }

        /// <summary>
        /// The name of the selected resource, or null.
        /// </summary>
        public string SelectedResourceName
        {
            get { return SelectedCellText(_nameColumn); }
        }

        /// <summary>
        /// The text of the selected resource, or null.
        /// </summary>
        public string SelectedResourceText
        {
            get { return SelectedCellText(_textColumn); }
        }

        /// <summary>
        /// Whether the selected resource's text equals the last filter.
        /// </summary>
        public bool ExactMatchSelected
        {
            get
            {
                string text = SelectedResourceText;
                return text != null && text == _filter;
            }
        }

        private string SelectedCellText(DataGridViewColumn column)
        {
            if (SelectedRows.Count == 0)
            {
                return null;
            }
            return SelectedRows[0].Cells[column.Index].Value as string;
        }
    }
}
