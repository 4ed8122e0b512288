/*
 * Holds an integer attribute with an allowed range and edits it through a numeric spin editor.
 * Until a control exists, IntValue returns the constructor value. After that, it returns the
 * editor's value. Every change in the editor raises ValueChanged with the current IntValue.
 * SetMinMax lets subclasses change the range later and clamps the shown value into it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinGrid;

namespace DorsaTro.CommonGui {
  public class IntAttribute : AttributeBase<UltraNumericEditor> {
      int intVal;
      int minVal;
      int maxVal;

      public event EventHandler<IntAttributeChangedArgs> ValueChanged;

      public IntAttribute(string caption, string longCaption, int val, int minVal, int maxVal, bool isSelected)
        : base(caption, longCaption, isSelected) {
        this.intVal = val;
        this.minVal = minVal;
        this.maxVal = maxVal;
      }

      public IntAttribute(string caption, string longCaption, int val, int minVal, int maxVal)
        : this(caption, longCaption, val, minVal, maxVal, true) {
      }

      /// <summary>
      /// Defaults to the value 0, the range 0 to 1000, and selected.
      /// </summary>
      public IntAttribute(string caption, string longCaption)
        : this(caption, longCaption, 0, 0, 1000) {
      }

      public int IntValue {
        [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails",
          Justification="Not needed")]
        get {
          int ret = intVal;
          if(Control != null)
            ret = (int) Control.Value;

          return ret;
        }
      }

      public override string AttributeValue {
        get {
          return IntValue.ToString();
        }
      }

      protected override UltraNumericEditor ConstructControl() {
        UltraNumericEditor ret = new UltraNumericEditor();
        ret.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
        ret.MinValue = minVal;
        ret.MaxValue = maxVal;
        ret.Value = intVal;
        // The handler is attached only to the editor built here, so ValueChanged can fire only
        // once a control has been constructed.
        ret.ValueChanged += new EventHandler(ValueChangedCB);
        return ret;
      }

      private void ValueChangedCB(object sender, EventArgs e) {
        // IntValue reads the editor at this point, so handlers receive the value the editor holds
        // after the change.
        EventSource.TriggerSync(ValueChanged, this, new IntAttributeChangedArgs((IntValue)));
      }

      protected void SetMinMax(int minVal, int maxVal) {
        this.minVal = minVal;
        this.maxVal = maxVal;

        if(Control != null) {
          // The value is clamped into the new range before the bounds change. With a value of -3
          // and a new range of 0 to 5, Max(-3, 0) gives 0 and Min(0, 5) gives 0.
          int val = Math.Min(Math.Max((int)(Control.Value), minVal), maxVal);

          Control.MinValue = minVal;
          Control.MaxValue = maxVal;
          Control.Value = val;
        }
      }
    }
  }
