// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win embeddable editors - the editor object through which an Ultra combo works its
// text and list, here a view onto the WinForms combo box itself.
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>What hosts an editor's editing, such as a grid or a standalone control.</summary>
    public abstract class EmbeddableEditorOwnerBase
    {
    }

    /// <summary>The editor of a control that edits text.</summary>
    public class EditorWithText
    {
        private readonly Control control;

        internal EditorWithText(Control control)
        {
            this.control = control;
        }

        internal Control Control
        {
            get { return control; }
        }

        /// <summary>The text box the text is edited in, or null when the control has none.</summary>
        public TextBox TextBox
        {
            get { return control as TextBox; }
        }
    }

    /// <summary>How typed text completes against the list; a filtered drop-down lists only matching items.</summary>
    public class AutoCompleteModeInfo
    {
        private readonly ComboBox combo;

        internal AutoCompleteModeInfo(ComboBox combo)
        {
            this.combo = combo;
        }

        /// <summary>True while the list is down and suggesting items for typed text.</summary>
        public bool IsFilteredDropDownVisible
        {
            get
            {
                return combo.DroppedDown && (combo.AutoCompleteMode & AutoCompleteMode.Suggest) != 0 && combo.Text.Length > 0;
            }
        }
    }

    /// <summary>The editor of a combo: its text and its list.</summary>
    public class EditorWithCombo : EditorWithText
    {
        private readonly ComboBox combo;

        internal EditorWithCombo(ComboBox combo)
            : base(combo)
        {
            this.combo = combo;
            AutoCompleteModeInfo = new AutoCompleteModeInfo(combo);
        }

        public AutoCompleteModeInfo AutoCompleteModeInfo { get; private set; }

        /// <summary>The index of the selected list item, -1 when none is.</summary>
        public int SelectedIndex
        {
            get { return combo.SelectedIndex; }
        }
    }
}
