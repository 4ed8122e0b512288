/*
 * Edits an enumeration's integer values and descriptions in a grid dialog. Populate fills the grid
 * from a dictionary of members, and SetAttributes or SetEnumMembers read the rows back out,
 * skipping rows whose value cell is empty. The constructor wires validation, error clearing and
 * numeric sorting to the grid. The edit-button column opens ResourceRefactorDialog to change a
 * row's description and key pair. Column positions matter: the handlers test index 0 for the value
 * and index 2 for the button, which matches the order Populate builds cells in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using DorsaTro.Common.Persistence;
using DorsaTro.Attributes;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.ModuleSpecific;
using DorsaTro.Internationalization.Resources;
using DorsaTro.CommonGui.Properties;

namespace DorsaTro.DesignEngine.DataTypes.Dialog
{   
    public partial class dlgEnumerationType : Form
    {
        /// <summary>
        /// The title gets an "Enum: " prefix unless it already contains that text anywhere, so
        /// "Color" becomes "Enum: Color" while "Enum: Color" is kept as is.
        /// </summary>
        public dlgEnumerationType(string title, bool readOnly)
        {
            InitializeComponent();

            if (title.Contains("Enum: "))
            {
                this.Text = title;
            }
            else
            {
                this.Text = "Enum: " + title;
            }

            // CellValidating rejects bad values and keeps the cell in edit mode, and CellEndEdit
            // clears the row error once the grid leaves edit mode.
            enumEntries.CellValidating += new DataGridViewCellValidatingEventHandler(enumEntries_CellValidating);
            enumEntries.CellEndEdit += new DataGridViewCellEventHandler(enumEntries_CellEndEdit);

            enumEntries.ReadOnly = readOnly;

            // Replaces the text sort on the value column with a numeric one, so "10" sorts after
            // "9" rather than before it.
            enumEntries.SortCompare += new DataGridViewSortCompareEventHandler(enumEntries_SortCompare);

            // In read-only mode the whole grid rejects edits, and the column named by
            // DataTypeConst.ColumnEditName is hidden.
            enumEntries.Columns[DataTypeConst.ColumnEditName].Visible = !readOnly;
        }

        /// <summary>
        /// Compares value-column cells as integers, other columns use the default sort; text that
        /// fails to parse sorts as 0, so for example "abc" and "0" compare equal.
        /// </summary>
        private void enumEntries_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column.Index != 0)
            {
                return;
            }

            int first;
            int.TryParse(Convert.ToString(e.CellValue1), out first);

            int second;
            int.TryParse(Convert.ToString(e.CellValue2), out second);

            if (first == second)
            {
                e.SortResult = 0;
            }
            else if (first > second)
            {
                e.SortResult = 1;
            }
            else
            {
                e.SortResult = -1;
            }

            // Handled makes the grid use SortResult instead of its own comparison.
            e.Handled = true;
        }

        /// <summary>
        /// This only runs once editing ends, and validation cancels invalid edits, so the error
        /// text stays visible until the value passes.
        /// </summary>
        private void enumEntries_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            enumEntries.Rows[e.RowIndex].ErrorText = string.Empty;
        }
         
        private void enumEntries_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Only the value column is checked. The last row is skipped because the grid keeps it
            // as the empty new-row placeholder, since AllowUserToAddRows is left at its default.
            if (e.ColumnIndex == 0 && e.RowIndex != enumEntries.Rows.Count - 1)
            {              
                DataGridViewRow current = enumEntries.Rows[e.RowIndex];
                DataGridViewCell cell = current.Cells[e.ColumnIndex];

                // int.Parse with the default integer style allows surrounding spaces and a sign,
                // so " -4 " passes, while "1.5" or "1,000" throw and land in the catch.
                try
                {
                    // Accepts only invariant-culture integers, as the message asks.
                    int.Parse(cell.EditedFormattedValue.ToString(), CultureInfo.InvariantCulture.NumberFormat);
                }
                catch
                {
                    // Setting Cancel keeps the cell in edit mode, so the user cannot leave it
                    // until the value is fixed.
                    current.ErrorText = "An enumeration must have an integer value.";
                    e.Cancel = true;
                    return;
                }

                // The edited text is compared with the stored Value of every other row that has a
                // value, with both parsed as doubles. For example, editing a cell to "3" fails
                // when another row already holds "3". A value that fails to parse counts as 0.
                foreach (DataGridViewRow r in enumEntries.Rows)
                {
                    if (r.Cells[0].Value != null)
                    {
                        double rVal = 0.0;
                        double currVal = double.MaxValue;

                        double.TryParse(r.Cells[0].Value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out currVal);

                        // The current row is skipped because its stored Value is still the old
                        // value of the cell being edited.
                        if (r != current)
                        {                           
                            double.TryParse(cell.EditedFormattedValue.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out rVal);

                            if (rVal == currVal)
                            {
                                current.ErrorText = "Enumerated integers cannot have the same values.";
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes the rows in grid order as numbered attribute pairs, followed by a count. With
        /// rows "1" and "5" it adds Enumnumerated+"0"="1", DescriptionKey+"0",
        /// Enumnumerated+"1"="5", DescriptionKey+"1" and EnumCount="2". A row with no value does
        /// not use up an index, so the numbering stays contiguous.
        /// </summary>
        public void SetAttributes(AttributeList attributes)
        {
            int enumCount = 0;

            foreach (DataGridViewRow row in enumEntries.Rows)
            {
                if (row.Cells[DataTypeConst.ColumnValue].Value != null)
                {
                    attributes.Add(DataTypeConst.Enumnumerated + enumCount.ToString(), row.Cells[DataTypeConst.ColumnValue].Value.ToString());

                    // A missing key cell is written as an empty string, so each value keeps a
                    // matching description entry.
                    string descriptionKey = row.Cells[DataTypeConst.ColumnKey].Value != null ? row.Cells[DataTypeConst.ColumnKey].Value.ToString() : "";

                    attributes.Add(DataTypeConst.DescriptionKey + enumCount.ToString(), descriptionKey);
                    enumCount++;
                }
            }

            attributes.Add(DataTypeConst.EnumCount, enumCount.ToString());
        }

        /// <summary>
        /// Replaces the caller's dictionary contents with the grid rows, keyed by integer value. A
        /// row is included only if it has both a value and a ColumnKey cell. int.Parse throws on a
        /// non-integer value, and Dictionary.Add throws if two rows share a value.
        /// </summary>
        public void SetEnumMembers(Dictionary<int,EnumValue> members)
        {
            members.Clear();

            foreach (DataGridViewRow row in enumEntries.Rows)
            {
                if (row.Cells[DataTypeConst.ColumnValue].Value != null && row.Cells[DataTypeConst.ColumnKey].Value != null)
                {              
                    int value = int.Parse(row.Cells[DataTypeConst.ColumnValue].Value.ToString());
                    string dictionaryKey = row.Cells[DataTypeConst.ColumnDescriptionShow].Value != null ? row.Cells[DataTypeConst.ColumnDescriptionShow].Value.ToString() : "";
                    string displayDescription = row.Cells[DataTypeConst.ColumnKey].Value.ToString();

                    members.Add(value, new EnumValue(displayDescription, value, dictionaryKey));
                }
            }
        }
                
        /// <summary>
        /// Rebuilds the grid with one row per member and the cells in column order: value,
        /// description, edit button, description key.
        /// </summary>
        public void Populate(Dictionary<int, EnumValue> members)
        {
            // We need to clear all previous data.
            enumEntries.Rows.Clear();
            
            foreach (KeyValuePair<int, EnumValue> p in members)
            {
                // If any member's CanonicalValue differs from its Value, the load stops with a
                // message and the rows already added are cleared, which leaves the grid empty.
                if (p.Value.CanonicalValue != p.Value.Value) 
                {
                    MessageBox.Show("Configuration-file dictionary has been edited to allow translated enumerations... Cannot support this in the UI, sorry.");
                    enumEntries.Rows.Clear();
                    return;
                }

                DataGridViewRow nextRow = new DataGridViewRow();

                DataGridViewTextBoxCell cellIntegerValue = new DataGridViewTextBoxCell();
                DataGridViewTextBoxCell cellDescription  = new DataGridViewTextBoxCell();
                DataGridViewButtonCell  cellEditButton   = new DataGridViewButtonCell();
                DataGridViewTextBoxCell cellDictionaryKey = new DataGridViewTextBoxCell();

                // The dictionary key, not the entry's Value, is shown as the integer.
                cellIntegerValue.Value  = p.Key.ToString();
                cellDescription.Value   = p.Value.Description;
                cellDictionaryKey.Value = p.Value.DescriptionKey;

                nextRow.Cells.Add(cellIntegerValue);
                nextRow.Cells.Add(cellDescription);
                nextRow.Cells.Add(cellEditButton);
                nextRow.Cells.Add(cellDictionaryKey);

                enumEntries.Rows.Add(nextRow);
            }
        }

        /// <summary>
        /// Only clicks in column 2, the edit-button column, open the resource dialog. On OK, both
        /// the ColumnKey cell and the description cell are overwritten; on cancel, the row is
        /// unchanged.
        /// </summary>
        private void enumEntries_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            bool editButtonClick = e.ColumnIndex == 2;

            if (editButtonClick)
            {
                DataGridViewRow row = enumEntries.Rows[e.RowIndex];

                // Empty cells are passed to the dialog as empty strings.
                string english = row.Cells[DataTypeConst.ColumnKey].Value == null ? "" : row.Cells[DataTypeConst.ColumnKey].Value.ToString();
                string french  = row.Cells[DataTypeConst.ColumnDescriptionShow].Value == null ? "" : row.Cells[DataTypeConst.ColumnDescriptionShow].Value.ToString();

                ResourceRefactorDialog resDialog = new ResourceRefactorDialog(true, english, french);

                if (resDialog.ShowDialog() == DialogResult.OK)
                {
                    row.Cells[DataTypeConst.ColumnKey].Value     = resDialog.DictionaryKey;
                    row.Cells[DataTypeConst.ColumnDescriptionShow].Value = resDialog.DictionaryValue;
                }
            }
        }
    }
}
