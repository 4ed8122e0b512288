/*
 * Holds a double-valued attribute with an allowed range and edits it through a numeric spin
 * editor. While Control is null, DoubleValue returns the value given to the constructor. Once
 * ConstructControl has built the editor, DoubleValue reads the editor's current value instead.
 * SetMinMax lets subclasses change the range later and pulls the shown value back inside it.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinListView;
using Infragistics.Win.UltraWinGrid;

namespace DorsaTro.CommonGui {
  public class DoubleAttribute : AttributeBase<UltraNumericEditor> {
    double doubleVal;
    double minVal;
    double maxVal;

    public DoubleAttribute(string caption, string longCaption, double val, double minVal, double maxVal, bool isSelected)
      : base(caption, longCaption, isSelected) {
      this.doubleVal = val;
      this.minVal = minVal;
      this.maxVal = maxVal;
    }

    public DoubleAttribute(string caption, string longCaption, double val, double minVal, double maxVal)
      : this(caption, longCaption, val, minVal, maxVal, true) {
    }

    /// <summary>
    /// Defaults to the value 0.0, the range 0.0 to 1000.0, and selected.
    /// </summary>
    public DoubleAttribute(string caption, string longCaption)
      : this(caption, longCaption, 0.0, 0.0, 1000.0) {
    }

    public double DoubleValue {
      [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails", 
        Justification="Not needed")]
      get {
        double ret = doubleVal;
        // ConstructControl sets the editor's NumericType to Double, so its boxed Value is unboxed
        // here as a double.
        if(Control != null)
          ret = (double) Control.Value;

        return ret;
      }
    }

    public override string AttributeValue {
      get {
        // The invariant culture keeps the text independent of the user's locale, so 2.5 becomes
        // "2.5" and never "2,5".
        return DoubleValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
      }
    }

    protected override UltraNumericEditor ConstructControl() {
      UltraNumericEditor ret = new UltraNumericEditor();
      ret.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
      ret.MinValue = minVal;
      ret.MaxValue = maxVal;
      ret.NumericType = NumericType.Double;
      ret.Value = doubleVal;
      return ret;
    }

    protected void SetMinMax(double minVal, double maxVal) {
      this.minVal = minVal;
      this.maxVal = maxVal;

      if(Control != null) {
        // The value is clamped into the new range before the bounds change. With a value of 12 and
        // a new range of 0 to 10, Max(12, 0) gives 12 and Min(12, 10) gives 10.
        double val = Math.Min(Math.Max((double)(Control.Value), minVal), maxVal);

        Control.MinValue = minVal;
        Control.MaxValue = maxVal;
        Control.Value = val;
      }
    }
  }
}
