/*
 * A modal dialog that lays out one row per attribute in a scrolling panel: a caption label, or a
 * check box bound to IsSelected when built with withSelection, followed by the attribute's own
 * editing control. Each Edit call disposes the previous rows, builds new ones, sizes the form to
 * fit and shows it. The OK button does not close the form by itself. Its click handler asks each
 * attribute for EditedValueErrorString, shows the first error and keeps the dialog open, or else
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using DorsaTro.Common.Utils;

using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.ModuleSpecific;

namespace DorsaTro.CommonGui {
  public sealed class GenericAttributeEditor : DialogBase {
    /// <summary>
    /// Holds the controls built by the current Edit call, in pairs: the attribute's control first,
    /// then its caption control.
    /// </summary>
    List<Control> controls;

    IList<AttributeBase> attributes;
    bool lockControl = false;
    ToolTip ttTips;
    IContainer components = null;
    Panel panelMain;

    public GenericAttributeEditor() {
      controls = new List<Control>();
      Initialise();
      this.Shown += InitialEditControl;
      this.AutoSize = true;
      // With DialogResult None, pressing OK leaves the form open until appClose_Click has
      // validated the attributes and set OK itself.
      btnOK.DialogResult = DialogResult.None;
    }

    public GenericAttributeEditor(string caption, bool withSelection) : this(caption) {
      this.lockControl = withSelection;
    }

    public GenericAttributeEditor(string caption)
      : this() {
      this.Text = caption;
    }

    public IList<AttributeBase> Edit(bool noChange, IList<AttributeBase> attributes) {
      // Disposing the previous call's rows lets one dialog instance be reused for several Edit
      // calls.
      foreach(Control control in controls)
        control.Dispose();
      controls.Clear();

      this.attributes = attributes;

      // y is the top of the next row, and xDist and yDist are 5-pixel gaps.
      int y = 5;
      int xDist = 5;
      int yDist = 5;

      int width = this.Width;
      int height = this.Height;

      foreach(AttributeBase att in attributes) {
        // An attribute that returns no control gets no row at all.
        Control attControl = att.InitialisedControl();

        if(attControl != null) {
          Control descControl;
          if(this.lockControl) {
            PELRETOUltraCheckEditor check = new PELRETOUltraCheckEditor();
            check.Checked = att.IsSelected;
            // Toggling the check box writes straight to the attribute, so the change stays even
            // when the dialog is then cancelled.
            check.CheckedChanged += (sender, e) => { att.IsSelected = check.Checked; };
            descControl = check;
          } else
            descControl = new PELRETOUltraLabel();

          descControl.Parent = panelMain;
          descControl.Text = att.Caption;
          if(!string.IsNullOrEmpty(att.LongCaption)) {
            ttTips = new ToolTip();
            ttTips.SetToolTip(descControl, att.LongCaption);
          }
          
          descControl.Top = y;
          descControl.Left = 0;
          // The extra 50 pixels leave room for the check box glyph when a check box is used
          // instead of a label.
          descControl.Width = TextRenderer.MeasureText(descControl.Text, descControl.Font).Width + 
              50; // This is to account for the check instead of label.

          attControl.Parent = panelMain;
          // For example, if the caption text measures 60 pixels, the caption is 110 wide and the
          // control starts at 5 + 5 + 110 = 120.
          attControl.Left = xDist + yDist + descControl.Width;
          attControl.Top = y;

          // The next row starts 5 pixels below whichever of the two controls is taller.
          y = y + yDist + Math.Max(descControl.Height, attControl.Height);

          controls.Add(attControl);
          controls.Add(descControl);

          // The control is disabled when the whole dialog is read-only or the attribute itself is
          // not editable.
          attControl.Enabled = !noChange && att.IsEditable;

          // width and height start at the form's current size and grow to reach the right and
          // bottom edges of every control.
          width = Math.Max(width, attControl.Right);
          height = Math.Max(height, attControl.Bottom);
        } 
      }

      // The content size is capped at 800. The difference between the form and panel sizes, which
      // is the space around the panel, is added back, plus a 10-pixel margin.
      this.Width = Math.Min(width, 800) + (this.Width - panelMain.Width) + 10;
      this.Height = Math.Min(height, 800) + (this.Height - panelMain.Height) + 10;

      DialogResult res = ShowDialog();

      // On OK this returns the same list it was given, because the edited values live in the
      // attributes' controls. A read-only call or a cancel returns null.
      if(res == System.Windows.Forms.DialogResult.OK && !noChange)
        return attributes;

      return null;
    }

    public IList<AttributeBase> Edit(params AttributeBase[] attributes) {
      return Edit((IList<AttributeBase>) attributes);
    }

    public IList<AttributeBase> Edit(bool noChange, params AttributeBase[] attributes) {
      return Edit(noChange, (IList<AttributeBase>) attributes);
    }

    public IList<AttributeBase> Edit(IList<AttributeBase> attributes) {
      return Edit(false, attributes);
    }

    private void InitialEditControl(object sender, EventArgs e) {
      // controls[0] is the first attribute's editing control, so input starts there.
      if(controls.Count >0 )
        controls[0].Focus();
    }

    private void appClose_Click(object sender, EventArgs e) {
      // error stays true unless an attribute reports a non-empty error string. Only the first such
      // message is shown, and the dialog stays open.
      bool error = true;
      foreach(AttributeBase attr in attributes) {
        string errorString = attr.EditedValueErrorString;
        if(!string.IsNullOrEmpty(errorString)) {
          error = false;

          MessageBox.Show(errorString);
          break;
        }
      }

      if(error) {
        this.DialogResult = System.Windows.Forms.DialogResult.OK;
        Close();
      }
    }

    protected override void Dispose(bool disposing) {
      if(disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void Initialise() {
      this.panelMain = new System.Windows.Forms.Panel();
      this.SuspendLayout();

      this.btnOK.Location = new System.Drawing.Point(519, 9);
      this.btnOK.Click += new System.EventHandler(this.appClose_Click);

      this.panelMain.AutoScroll = true;
      this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelMain.Location = new System.Drawing.Point(0, 0);
      this.panelMain.Name = "panelMain";
      this.panelMain.Size = new System.Drawing.Size(684, 318);
      this.panelMain.TabIndex = 2;

      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(684, 362);
      this.Controls.Add(this.panelMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
      this.MaximumSize = new System.Drawing.Size(1000, 800);
      this.Name = "GenericAttributeEditor";
      this.Text = "GenericAttributeEditor";

      // Moving the panel to the front of the z-order makes WinForms dock it last. Its Fill dock
      // then takes only the space left after the other docked controls.
      this.Controls.SetChildIndex(this.panelMain, 0);
      this.ResumeLayout(false);
    }
  }
}
