/*
 * Holds an attribute chosen from a list of ValueListItems, given directly or built from strings
 * where each item's data and text are the same string. Normally AttributeValue is the display text
 * of the chosen item. When the attribute is built from a selected index, otherSelected is set and
 * AttributeValue becomes the item's int data value as invariant text, or empty when no item
 * matches. The list is copied into a field and rebuilt into the combo whenever a control exists.
 * SetItemList lets subclasses replace it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.PELRETOInfragisticsControls;

using Infragistics.Win.UltraWinEditors;

namespace DorsaTro.CommonGui {
public class StringComboAttribute : AttributeBase<PELRETOUltraComboEditor> {
    /// <summary>
    /// This is the attribute's own copy of the items, which is refilled into the combo each time
    /// the list is rebuilt.
    /// </summary>
    List<Infragistics.Win.ValueListItem> selectableStrings;
    string selected;

    /// <summary>
    /// Only the index-based constructor sets this, and it switches AttributeValue to report the
    /// item's int data value.
    /// </summary>
    bool otherSelected;

    public StringComboAttribute(string caption, string longCaption, IList<Infragistics.Win.ValueListItem> selectableStrings,
        string selected, bool editable, bool isSelected)
      : base(caption, longCaption, editable, isSelected) {
      // A null selection is stored as an empty string.
      SetItemList(selectableStrings, selected==null ? string.Empty : selected);
    }

    public StringComboAttribute(string caption, string longCaption, IList<Infragistics.Win.ValueListItem> selectableStrings,
      string selected, bool editable)
      : this(caption, longCaption, selectableStrings, selected, editable, true){
    }

    public StringComboAttribute(string caption, string longCaption, IList<Infragistics.Win.ValueListItem> selectableStrings, string selected)
      : this(caption, longCaption, selectableStrings, selected, true, true) {
    }

    public StringComboAttribute(string caption, string longCaption, IList<Infragistics.Win.ValueListItem> selectableStrings)
      : this(caption, longCaption, selectableStrings, string.Empty) {
    }

    /// <summary>
    /// This constructor starts with no items, so a subclass supplies them later through
    /// SetItemList.
    /// </summary>
    protected StringComboAttribute(string caption, string longCaption, bool editable)
      : this(caption, longCaption, (IList<Infragistics.Win.ValueListItem>)null, string.Empty, editable) {
    }

    public StringComboAttribute(string caption, string longCaption, IEnumerable<string> selectableStrings,
        string selected, bool editable, bool isSelected)
      : this(caption, longCaption, strListToValListRet(selectableStrings), selected, editable, isSelected) {
    }

    public StringComboAttribute(string caption, string longCaption, IEnumerable<string> selectableStrings,
      string selected, bool editable)
      : this(caption, longCaption, strListToValListRet(selectableStrings), selected, editable, true) {
    }

    public StringComboAttribute(string caption, string longCaption,
      IList<Infragistics.Win.ValueListItem> selectableStrings, int selectedIndex)
      : base(caption, longCaption, true, true) {
        ConstructStringList(selectableStrings, selectedIndex);
    }

	/// <summary>
	/// Each string becomes an item whose data and display text are both that string. A null
	/// sequence throws when the foreach starts.
	/// </summary>
	private static IList<Infragistics.Win.ValueListItem> strListToValListRet(IEnumerable<string> selectableStrings) {
      List<Infragistics.Win.ValueListItem> selectableLog = new List<Infragistics.Win.ValueListItem>();
      foreach(string str in selectableStrings)
        selectableLog.Add(new Infragistics.Win.ValueListItem(str, str));
      return selectableLog;
    }

    public string StringValue {
      get {
        if(Control!=null)
          return Control.Text;
        else
          return selected;
      }
    }

    protected override PELRETOUltraComboEditor ConstructControl() {
      PELRETOUltraComboEditor ret = new PELRETOUltraComboEditor();
      ret.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
      ret.SortStyle = Infragistics.Win.ValueListSortStyle.Ascending;
      // LimitToList restricts typed text to the listed items, and ascending sort orders them by
      // display text.
      ret.LimitToList = true;
      ret.Width = 400;

      ConstructStringList(ret);
      return ret;
    }

    public override string AttributeValue {
      get {
        if(otherSelected) {
          int usePreConstructedStringIndex = -1;
          // In this mode the selected item's data is unboxed as an int, so the items must carry
          // int data values.
          if(Control != null && Control.SelectedItem != null)
            usePreConstructedStringIndex = (int)Control.SelectedItem.DataValue;
          else
            usePreConstructedStringIndex = PreConstructedStringIndex(selected);

          if(usePreConstructedStringIndex == -1)
            return "";
          else
            return usePreConstructedStringIndex.ToString(CultureInfo.InvariantCulture);
        }

        if(Control != null && Control.SelectedItem != null)
          return Control.SelectedItem.DisplayText;
        else
          return selected;
      }
    }

    private int PreConstructedStringIndex(string str) {
      int usePreConstructedStringIndex = -1;
      // This finds the first item whose display text equals str exactly. For items (1, "Alpha")
      // and (2, "Beta"), "Beta" gives 2, while "beta" gives -1.
      foreach(Infragistics.Win.ValueListItem selectable in selectableStrings)
        if(selectable.DisplayText == str) {
          usePreConstructedStringIndex = (int)selectable.DataValue;
          break;
        }

      return usePreConstructedStringIndex;
    }

    protected Infragistics.Win.ValueListItem Selected {
      get {
        if(Control != null)
          return Control.SelectedItem;

        return null;
      }
    }

    private void ConstructStringList(IList<Infragistics.Win.ValueListItem> selectableStrings, int selectedIndex) {
      otherSelected = true;

      string seltd = "";
      // An out-of-range index leaves the selection empty. For example, index 5 with three items
      // selects "".
      if(selectedIndex>=0 && selectedIndex<selectableStrings.Count)
        seltd = selectableStrings[selectedIndex].DisplayText;

      SetItemList(selectableStrings, seltd);
    }

    protected void SetItemList(IList<Infragistics.Win.ValueListItem> selectableStrings, string selected) {
      // A null list becomes an empty one, so later code can iterate the field without a null
      // check.
      if(selectableStrings == null)
        this.selectableStrings = new List<Infragistics.Win.ValueListItem>();
      else {
        this.selectableStrings = new List<Infragistics.Win.ValueListItem>(
          selectableStrings);

        if(!string.IsNullOrEmpty(selected) && selected.Contains("&&&"))
            selectableStrings.Add(new Infragistics.Win.ValueListItem(selected, selected));
      }

      this.selected = selected;

      // When the editor already exists it is refilled now. Otherwise ConstructControl fills it
      // when the editor is built.
      if(Control != null) 
        ConstructStringList(Control);
    }

    private void ConstructStringList(PELRETOUltraComboEditor combo) {
      // Clearing first keeps repeated SetItemList calls from duplicating items.
      combo.Items.Clear();
      if(selectableStrings != null) {
        foreach(Infragistics.Win.ValueListItem selectable in this.selectableStrings)
          combo.Items.Add(selectable);

        // A selection containing "&&&" is also added to the combo as its own item after the copied
        // list.
        if(!string.IsNullOrEmpty(selected) && selected.Contains("&&&"))
            combo.Items.Add(new Infragistics.Win.ValueListItem(selected, selected));
      }

      // The stored selection becomes the combo's text, so the combo shows the chosen entry.
      combo.Text = selected;
    }
  }
}
