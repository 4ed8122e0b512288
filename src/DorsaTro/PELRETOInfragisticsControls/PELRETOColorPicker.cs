using System;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// A color picker control that pops up a standard color selection dialog.
    /// </summary>
    public class PELRETOColorPicker : UltraCombo
    {
        #region Private Fields

        private System.Drawing.Color mcurrentColor;

        #endregion // Private Fields

        #region Public Fields
        public EventHandler ColorChanged;
        #endregion // Public Fields


        #region Constructor

        public PELRETOColorPicker()
        {
            // Starting colour until a dialog choice or CurrentColor assignment replaces it.
            mcurrentColor = System.Drawing.Color.DarkOrange;
            this.DropDownStyle = UltraComboStyle.DropDownList;
            // The dropdown is always cancelled in this handler, so the colour dialog takes the
            // place of the list.
            this.BeforeDropDown += new System.ComponentModel.CancelEventHandler(ColorPicker_BeforeDropDown);

            // PELRETO apply new ctreation filter
            this.CreationFilter = new CreatingTextUIElement();
        }
        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// Get/Set the currently selected color
        /// </summary>
        public System.Drawing.Color CurrentColor
        {
            get
            {
                return this.mcurrentColor;
            }
            set
            {
                // always make the passed in color opaque (255 alpha)
                //
                System.Drawing.Color newColor = System.Drawing.Color.FromArgb(255, value);

                this.mcurrentColor = newColor;

                // Update the combo's backcolor to reflect the change
                //
                this.Appearance.BackColor = newColor;
            }
        }
        #endregion // Public Properties

        #region ColorPicker_BeforeDropDown

        private void ColorPicker_BeforeDropDown(object sender, CancelEventArgs e)
        {
            // Create and initialize a color dialog with the current color
            //
            using (ColorDialog colorDialog = new ColorDialog())
            {
                colorDialog.Color = this.CurrentColor;

                // ColorChanged is raised only when the user confirms, even if the same colour was
                // chosen again; on cancel nothing changes.
                if (DialogResult.OK == colorDialog.ShowDialog())
                {
                    this.CurrentColor = colorDialog.Color;
                    if (this.ColorChanged != null) this.ColorChanged(this, EventArgs.Empty);
                }
            }

            // Cancel the dropdown of the combo
            //
            e.Cancel = true;
        }
        #endregion // ColorPicker_BeforeDropDown


    }

    public class CreatingTextUIElement : IUIElementCreationFilter
    {
        #region IUIElementCreationFilter Members

        /// <summary>
        /// Removes the text children of the editor part inside a combo element, so the picker shows
        /// only its back colour and the dropdown button.
        /// </summary>
        public void AfterCreateChildElements(UIElement parent)
        {
            // PELRETO fixed: Display only arrow within the combobutton
            EditorWithTextUIElement etue = parent as EditorWithTextUIElement;
            // This is an exact type match, so subclasses of EditorWithComboUIElement are not
            // cleared.
            if (etue != null && etue.Parent.GetType() == typeof(EditorWithComboUIElement))
            {
                etue.ChildElements.Clear();
            }
        }

        public bool BeforeCreateChildElements(UIElement parent)
        {
            // Returning false lets the default child creation run before AfterCreateChildElements
            // trims it.
            return false;
        }

        #endregion
    }

}
