/*
 * Three buttons, Add, Edit and Remove, sit in one row of a grid-bag panel at columns 0, 1 and 2,
 * each with a preferred size of 90 by 23. Each button's Click handler raises ButtonClicked with an
 * EditButtonClickedEventArgs naming that button. The owner chooses which buttons show or respond
 * by setting VisibleButtons and EnabledButtons to combined EditButton flags. The getters rebuild
 * those flags from the buttons' current Visible and Enabled states. Button texts and layout come
 * from the resource set loaded in InitializeComponent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DorsaTro.CommonGui.Properties;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.Internationalization.Resources;
using Infragistics.Win.Misc;
using Infragistics.Win.Layout;

namespace DorsaTro.CommonGui.Dialogs
{
    /// <summary>
    /// Add/Edit/Remove strip that reports clicks through ButtonClicked.
    /// </summary>
    public class EditButtons : PELRETOUserControlBase
    {
        public EditButtons()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised once per click and carries the single button pressed. It is not raised when no
        /// handler is attached.
        /// </summary>
        public event EventHandler<EditButtonClickedEventArgs> ButtonClicked;

        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            if (ButtonClicked != null)
                ButtonClicked(this, new EditButtonClickedEventArgs(EditButton.Add));
        }

        private void btnEdit_Click(object sender, System.EventArgs e)
        {
            if (ButtonClicked != null)
                ButtonClicked(this, new EditButtonClickedEventArgs(EditButton.Edit));
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            if (ButtonClicked != null)
                ButtonClicked(this, new EditButtonClickedEventArgs(EditButton.Remove));
        }

        /// <summary>
        /// EditButton is tested as bit flags, so its values must be distinct bits. Setting None
        /// also hides the whole strip.
        /// </summary>
        public EditButton VisibleButtons
        {
            set
            {
                // For example, Add | Remove shows btnAdd and btnRemove, hides btnEdit, and leaves
                // the strip visible because the value is not None.
                btnAdd.Visible = ((value & EditButton.Add) == EditButton.Add);
                btnEdit.Visible = ((value & EditButton.Edit) == EditButton.Edit);
                btnRemove.Visible = ((value & EditButton.Remove) == EditButton.Remove);
                Visible = value != EditButton.None;
            }
            // Control.Visible reads false while any parent is hidden. This getter can therefore
            // return None before the strip is shown.
            get
            {
                // The order of the checks does not matter, because each found button ORs in its
                // own flag.
                EditButton ret = EditButton.None;
                if (btnEdit.Visible)
                    ret |= EditButton.Edit;
                if (btnAdd.Visible)
                    ret |= EditButton.Add;
                if (btnRemove.Visible)
                    ret |= EditButton.Remove;

                return ret;
            }
        }
        /// <summary>
        /// Unlike VisibleButtons, this never changes the strip's own visibility.
        /// </summary>
        public EditButton EnabledButtons
        {
            set
            {
                // Each flag is tested on its own. For example, Edit alone enables btnEdit and
                // disables btnAdd and btnRemove.
                btnAdd.Enabled = ((value & EditButton.Add) == EditButton.Add);
                btnEdit.Enabled = ((value & EditButton.Edit) == EditButton.Edit);
                btnRemove.Enabled = ((value & EditButton.Remove) == EditButton.Remove);
            }
            // Control.Enabled reads false while a parent is disabled, so this can return None even
            // though the flags were set.
            get
            {
                EditButton ret = EditButton.None;
                if (btnEdit.Enabled)
                    ret |= EditButton.Edit;
                if (btnAdd.Enabled)
                    ret |= EditButton.Add;
                if (btnRemove.Enabled)
                    ret |= EditButton.Remove;

                return ret;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each button's OriginX sets its column and OriginY keeps all three in row 0. The Click
        /// wiring here is what connects the buttons to the handlers that raise ButtonClicked.
        /// </summary>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = PELRETOResources.Resources(typeof(EditButtons), "DorsaTro.CommonGui.UIObjects.EditButtons").Manager;
            GridBagConstraint removeConstraint = new GridBagConstraint();
            GridBagConstraint editConstraint = new GridBagConstraint();
            GridBagConstraint addConstraint = new GridBagConstraint();
            this.layoutPanel = new UltraGridBagLayoutPanel();
            this.btnRemove = new PELRETOUltraButton();
            this.btnEdit = new PELRETOUltraButton();
            this.btnAdd = new PELRETOUltraButton();
            ((global::System.ComponentModel.ISupportInitialize)(this.layoutPanel)).BeginInit();
            this.layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // layoutPanel
            // 
            this.layoutPanel.BackColor = Color.FromArgb(216, 228, 248);
            this.layoutPanel.Controls.Add(this.btnRemove);
            this.layoutPanel.Controls.Add(this.btnEdit);
            this.layoutPanel.Controls.Add(this.btnAdd);
            resources.ApplyResources(this.layoutPanel, "layoutPanel");
            this.layoutPanel.Name = "layoutPanel";
            // 
            // btnRemove
            // 
            removeConstraint.OriginX = 2;
            removeConstraint.OriginY = 0;
            this.layoutPanel.SetGridBagConstraint(this.btnRemove, removeConstraint);
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.layoutPanel.SetPreferredSize(this.btnRemove, new Size(90, 23));
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnEdit
            // 
            editConstraint.OriginX = 1;
            editConstraint.OriginY = 0;
            this.layoutPanel.SetGridBagConstraint(this.btnEdit, editConstraint);
            resources.ApplyResources(this.btnEdit, "btnEdit");
            this.btnEdit.Name = "btnEdit";
            this.layoutPanel.SetPreferredSize(this.btnEdit, new Size(90, 23));
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnAdd
            // 
            addConstraint.OriginX = 0;
            addConstraint.OriginY = 0;
            this.layoutPanel.SetGridBagConstraint(this.btnAdd, addConstraint);
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.layoutPanel.SetPreferredSize(this.btnAdd, new Size(90, 23));
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // EditButtons
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.layoutPanel);
            this.Name = "EditButtons";
            this.ResourceSetName = "DorsaTro.CommonGui.UIObjects.EditButtons";
            ((global::System.ComponentModel.ISupportInitialize)(this.layoutPanel)).EndInit();
            this.layoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private UltraGridBagLayoutPanel layoutPanel;
        private PELRETOUltraButton btnAdd;
        private PELRETOUltraButton btnEdit;
        private PELRETOUltraButton btnRemove;
        private global::System.ComponentModel.IContainer components;
    }

    public class EditButtonClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor to the single button that was clicked.
        /// </summary>
        public readonly EditButton ButtonClicked;
        public EditButtonClickedEventArgs(EditButton button)
        {
            ButtonClicked = button;
        }
    }
}
