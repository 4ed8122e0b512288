// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// Infragistics.Win.UltraWinListView - a list view on ListView. Its items stand for values shown
// in a details view with one main column, may be grouped, disabled (shown greyed) and renamed in
// place; the shown item texts are text elements offered to its draw filter.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    public enum UltraListViewStyle
    {
        Details
    }

    public enum AutoFitColumns
    {
        None,
        ResizeAllColumns
    }

    /// <summary>The column that shows the items' values; its text is the column heading.</summary>
    public class UltraListViewMainColumn
    {
        private readonly ColumnHeader header;

        internal UltraListViewMainColumn(ColumnHeader header)
        {
            this.header = header;
        }

        public string Text
        {
            get { return header.Text; }
            set { header.Text = value; }
        }

        /// <summary>The type of the values the column shows.</summary>
        public Type DataType { get; set; }
    }

    public class UltraListViewItemSettings
    {
        private readonly UltraListView owner;

        internal UltraListViewItemSettings(UltraListView owner)
        {
            this.owner = owner;
        }

        /// <summary>Whether an item's text can be edited in place.</summary>
        public DefaultableBoolean AllowEdit
        {
            get { return owner.LabelEdit ? DefaultableBoolean.True : DefaultableBoolean.False; }
            set { owner.LabelEdit = value == DefaultableBoolean.True; }
        }
    }

    public class UltraListViewDetailsSettings
    {
        private readonly UltraListView owner;
        private AutoFitColumns autoFitColumns = AutoFitColumns.None;

        internal UltraListViewDetailsSettings(UltraListView owner)
        {
            this.owner = owner;
        }

        /// <summary>With ResizeAllColumns the main column fills the view's width.</summary>
        public AutoFitColumns AutoFitColumns
        {
            get { return autoFitColumns; }
            set { autoFitColumns = value; owner.FitColumns(); }
        }

        /// <summary>The appearance of the column heading, which WinForms draws in its own colours.</summary>
        public Appearance ColumnHeaderAppearance { get; set; }

        public UIElementBorderStyle ColumnHeaderBorderStyle { get; set; }

        public Size ColumnHeaderImageSize { get; set; }

        public bool ColumnsShowSortIndicators { get; set; }

        public bool FullRowSelect
        {
            get { return owner.FullRowSelect; }
            set { owner.FullRowSelect = value; }
        }

        public Size ImageSize { get; set; }
    }

    /// <summary>A group items can be shown under, headed by its text.</summary>
    public class UltraListViewGroup
    {
        internal readonly ListViewGroup Group = new ListViewGroup();

        public string Key
        {
            get { return Group.Name; }
            set { Group.Name = value; }
        }

        public string Text
        {
            get { return Group.Header; }
            set { Group.Header = value; }
        }
    }

    public class UltraListViewGroupsCollection : IEnumerable<UltraListViewGroup>
    {
        private readonly List<UltraListViewGroup> groups = new List<UltraListViewGroup>();
        private readonly ListView owner;

        internal UltraListViewGroupsCollection(ListView owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return groups.Count; }
        }

        public UltraListViewGroup Add(UltraListViewGroup group)
        {
            groups.Add(group);
            owner.Groups.Add(group.Group);
            return group;
        }

        public void Clear()
        {
            groups.Clear();
            owner.Groups.Clear();
        }

        public IEnumerator<UltraListViewGroup> GetEnumerator()
        {
            return groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>An item standing for a value; its text is the value's text.</summary>
    public class UltraListViewItem
    {
        internal readonly ListViewItem Item = new ListViewItem();
        private object value;
        private bool enabled = true;
        private UltraListViewGroup group;

        public UltraListViewItem()
        {
            Item.Tag = this;
        }

        public string Key
        {
            get { return Item.Name; }
            set { Item.Name = value; }
        }

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value;
                Item.Text = value == null ? string.Empty : value.ToString();
            }
        }

        public string Text
        {
            get { return Item.Text; }
        }

        public object Tag { get; set; }

        /// <summary>A disabled item is shown greyed.</summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                Item.ForeColor = value ? Color.Empty : SystemColors.GrayText;
            }
        }

        public UltraListViewGroup Group
        {
            get { return group; }
            set
            {
                group = value;
                Item.Group = value == null ? null : value.Group;
            }
        }
    }

    public class UltraListViewItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly List<UltraListViewItem> items = new List<UltraListViewItem>();
        private readonly ListView owner;

        internal UltraListViewItemsCollection(ListView owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return items[index]; }
        }

        public UltraListViewItem Add(UltraListViewItem item)
        {
            items.Add(item);
            owner.Items.Add(item.Item);
            return item;
        }

        public void Clear()
        {
            items.Clear();
            owner.Items.Clear();
        }

        public IEnumerator<UltraListViewItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The selected items, in the order they are shown.</summary>
    public class UltraListViewSelectedItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly List<UltraListViewItem> items = new List<UltraListViewItem>();

        internal UltraListViewSelectedItemsCollection(ListView owner)
        {
            foreach (ListViewItem item in owner.SelectedItems)
            {
                UltraListViewItem ultraItem = item.Tag as UltraListViewItem;
                if (ultraItem != null) items.Add(ultraItem);
            }
        }

        public int Count
        {
            get { return items.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator<UltraListViewItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        internal ItemSelectionChangedEventArgs(UltraListViewSelectedItemsCollection selectedItems)
        {
            SelectedItems = selectedItems;
        }

        public UltraListViewSelectedItemsCollection SelectedItems { get; private set; }
    }

    public class ItemDoubleClickEventArgs : EventArgs
    {
        internal ItemDoubleClickEventArgs(UltraListViewItem item)
        {
            Item = item;
        }

        public UltraListViewItem Item { get; private set; }
    }

    public class ItemEnteredEditModeEventArgs : EventArgs
    {
        internal ItemEnteredEditModeEventArgs(UltraListViewItem item)
        {
            Item = item;
        }

        public UltraListViewItem Item { get; private set; }
    }

    public class ItemExitedEditModeEventArgs : EventArgs
    {
        internal ItemExitedEditModeEventArgs(UltraListViewItem item)
        {
            Item = item;
        }

        public UltraListViewItem Item { get; private set; }
    }

    public class UltraListView : ListView, IUltraControl, ISupportInitialize
    {
        private readonly ColumnHeader mainHeader = new ColumnHeader();
        private readonly UltraListViewItemsCollection items;
        private readonly UltraListViewGroupsCollection groups;
        private readonly AppearanceSlot appearance = new AppearanceSlot();
        private UIElement uiElement;
        private IUIElementDrawFilter drawFilter;

        public UltraListView()
        {
            items = new UltraListViewItemsCollection(this);
            groups = new UltraListViewGroupsCollection(this);
            MainColumn = new UltraListViewMainColumn(mainHeader);
            ItemSettings = new UltraListViewItemSettings(this);
            ViewSettingsDetails = new UltraListViewDetailsSettings(this);
            Columns.Add(mainHeader);
            HideSelection = false;
        }

        public event EventHandler<ItemSelectionChangedEventArgs> ItemSelectionChanged;

        public event EventHandler<ItemDoubleClickEventArgs> ItemDoubleClick;

        public event EventHandler<ItemEnteredEditModeEventArgs> ItemEnteredEditMode;

        public event EventHandler<ItemExitedEditModeEventArgs> ItemExitedEditMode;

        public UltraListViewMainColumn MainColumn { get; private set; }

        public UltraListViewItemSettings ItemSettings { get; private set; }

        public UltraListViewDetailsSettings ViewSettingsDetails { get; private set; }

        public new UltraListViewItemsCollection Items
        {
            get { return items; }
        }

        public new UltraListViewGroupsCollection Groups
        {
            get { return groups; }
        }

        public new UltraListViewSelectedItemsCollection SelectedItems
        {
            get { return new UltraListViewSelectedItemsCollection(this); }
        }

        public new UltraListViewStyle View
        {
            get { return UltraListViewStyle.Details; }
            set { base.View = System.Windows.Forms.View.Details; }
        }

        /// <summary>The list's background colour; changes to it show at once.</summary>
        public Appearance Appearance
        {
            get { return appearance.Current ?? (Appearance = new Appearance()); }
            set { appearance.Set(value, Appearance_Changed); }
        }

        /// <summary>The appearance of group headings, which WinForms draws in its own colours.</summary>
        public Appearance GroupAppearance { get; set; }

        public IUIElementDrawFilter DrawFilter
        {
            get { return drawFilter; }
            set { drawFilter = value; Invalidate(); }
        }

        public UIElement UIElement
        {
            get { return uiElement ?? (uiElement = new ControlUIElement(this)); }
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
            FitColumns();
        }

        internal void FitColumns()
        {
            if (ViewSettingsDetails != null && ViewSettingsDetails.AutoFitColumns == AutoFitColumns.ResizeAllColumns)
            {
                mainHeader.Width = Math.Max(0, ClientSize.Width);
            }
        }

        private void Appearance_Changed(object sender, EventArgs e)
        {
            if (!Appearance.BackColor.IsEmpty && Appearance.BackColor.A == 255) BackColor = Appearance.BackColor;
            if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            FitColumns();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (ItemSelectionChanged != null) ItemSelectionChanged(this, new ItemSelectionChangedEventArgs(SelectedItems));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ListViewItem hit = GetItemAt(e.X, e.Y);
            UltraListViewItem item = hit == null ? null : hit.Tag as UltraListViewItem;
            if (item != null && ItemDoubleClick != null) ItemDoubleClick(this, new ItemDoubleClickEventArgs(item));
        }

        protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            UltraListViewItem item = base.Items[e.Item].Tag as UltraListViewItem;
            if (!e.CancelEdit && item != null && ItemEnteredEditMode != null) ItemEnteredEditMode(this, new ItemEnteredEditModeEventArgs(item));
        }

        /// <summary>An accepted edit becomes the item's value before ItemExitedEditMode is raised.</summary>
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            UltraListViewItem item = base.Items[e.Item].Tag as UltraListViewItem;
            if (item == null) return;
            if (!e.CancelEdit && e.Label != null)
            {
                e.CancelEdit = true;
                item.Value = e.Label;
            }
            if (ItemExitedEditMode != null) ItemExitedEditMode(this, new ItemExitedEditModeEventArgs(item));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            UIElement.DrawFiltered(e.Graphics, drawFilter);
        }

        IUIElementCreationFilter IUltraControl.CreationFilter
        {
            get { return null; }
        }

        void IUltraControl.CreateChildElements(UIElement parent)
        {
            if (parent != uiElement) return;
            foreach (ListViewItem item in base.Items)
            {
                Rectangle rect = GetItemRect(item.Index, ItemBoundsPortion.Label);
                if (rect.IntersectsWith(ClientRectangle)) parent.ChildElements.Add(new TextUIElement(parent, rect, item.Text));
            }
        }

        AppearanceData IUltraControl.ResolveAppearance(UIElement element)
        {
            return AppearanceData.FromControl(this, ContentAlignment.MiddleLeft);
        }
    }
}
