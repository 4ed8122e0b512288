/*
 * Edits an enum-typed attribute through a combo box that lists every named value of the enum,
 * sorted ascending and limited to that list. Until a control exists, EnumValue returns the value
 * passed in. After that, it returns the data value of the combo's selected item. AttributeValue is
 * that value's ToString.
 */
using System;
using System.Linq;

using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.CommonGui {
  public sealed class EnumAttribute<EnumType> : AttributeBase<PELRETOUltraComboEditor> {
    /// <summary>
    /// This is static per closed generic type, so each enum type used gets its own cached Type.
    /// </summary>
    static Type EnumTypeType = typeof(EnumType);
    EnumType selected;

    public EnumAttribute(string caption, string longCaption, EnumType selected, bool isSelected)
      : base(caption, longCaption, isSelected) {
      // Nothing in the declaration restricts EnumType, so this runtime check is what rejects a
      // non-enum type argument with a DSEException.
      if(!typeof(Enum).IsAssignableFrom(typeof(EnumType)))
        throw new DSEException("EnumType has to be a static type deriving from Enum");

      this.selected = selected;
    }

    public EnumType EnumValue {
      get {
        EnumType ret = selected;
        if(Control != null)
          ret = (EnumType) (Control.SelectedItem.DataValue);

        return ret;
      }
    }

    public override string AttributeValue {
      get {
        return EnumValue.ToString();
      }
    }

    protected override PELRETOUltraComboEditor ConstructControl() {
      PELRETOUltraComboEditor combo = new PELRETOUltraComboEditor();
      combo.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      combo.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      combo.LimitToList = true;

      // Each item stores the boxed enum value as its data and the value's name as its display
      // text.
      foreach(Object val in Enum.GetValues(EnumTypeType)) {
        string name = Enum.GetName(EnumTypeType, val);
        combo.Items.Add(val, name);
      }

      ConstructControl(combo, selected);
      return combo;
    }

    private void ConstructControl(PELRETOUltraComboEditor combo, EnumType selected) {
      // A value with no declared name, such as an integer cast to the enum, cannot be shown by
      // name. In that case the first item is selected.
      if(Enum.IsDefined(EnumTypeType, selected))
        combo.Text = Enum.GetName(EnumTypeType, selected);
      else
        combo.SelectedIndex = 0;
    }
  }
}
