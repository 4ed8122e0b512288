/*
 * Shows an optionally grouped list in a dialog and maps the Add, Edit and Remove buttons,
 * double-click and in-place rename onto abstract hooks a subclass implements. Every change goes
 * through BindData, which empties the items and groups and asks OnBindData to refill them through
 * AddItem, so the view is rebuilt rather than patched. Two OnViewBindData overloads share a name:
 * the EventArgs one, wired to Load, rebuilds the list; the ItemSelectionChangedEventArgs one,
 * chosen for selection changes and for calls passing null, only decides which buttons are enabled.
 */
using System;
using DorsaTro.Common.Utils;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.PELRETOInfragisticsControls;
using DorsaTro.Internationalization.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinListView;

namespace DorsaTro.GuiComponents.BaseComponents.Dialogs
{
    public abstract partial class CollectionManagerBase : PELRETOFormBase
    {
        private string listItemText;
        
        protected CollectionManagerBase()
        {
            InitializeComponent();

            DebugFlag.WriteLine("Before subscribing, visible buttons: " + editButtons.VisibleButtons);

            // Passing null resolves to the selection overload, so this enables only Add; it does
            // not bind any data.
            OnViewBindData(this, null);

            ultraListViewMain.ItemEnteredEditMode += EditBegin;
            ultraListViewMain.ItemExitedEditMode += EditEnd;
            ultraListViewMain.ItemSelectionChanged += OnViewBindData;
            ultraListViewMain.ItemDoubleClick += ultraListViewMain_ItemDoubleClick;

            editButtons.ButtonClicked += editButtons_ButtonClicked;

            DebugFlag.WriteLine("After subscribing, visible buttons: " + editButtons.VisibleButtons);
            editButtons.VisibleButtons = EditButton.Add | EditButton.Edit | EditButton.Remove;
            DebugFlag.WriteLine("After subscribing, visible buttons: " + editButtons.VisibleButtons);
        }

        protected string ListHeading
        {
            get { return ultraListViewMain.MainColumn.Text; }
            set { ultraListViewMain.MainColumn.Text = value; }
        }

        public EditButton VisibleButtons
        {
            get { return editButtons.VisibleButtons; }
            set { editButtons.VisibleButtons = value; }
        }

        public void BindData()
        {
            ultraListViewMain.Items.Clear();
            ultraListViewMain.Groups.Clear();
            OnBindData();
        }

        /// <summary>
        /// Groups are matched by text; an empty or null groupText leaves the item ungrouped, and a
        /// group keyed and titled by the text is created the first time a name appears. Example:
        /// items with groups "A", "B", "A" produce two groups.
        /// </summary>
        protected void AddItem(string key, string text, object tag, string groupText, bool enabled)
        {
            UltraListViewGroup group = null;

            if(!string.IsNullOrEmpty(groupText))
            {
                foreach(UltraListViewGroup g in ultraListViewMain.Groups)
                {
                    if(g.Text == groupText)
                    {
                        group = g;
                    }
                }
                
                if (group == null)
                {
                    group       = new UltraListViewGroup();
                    group.Key   = groupText;
                    group.Text  = groupText;
                    ultraListViewMain.Groups.Add(group);
                }
            }

            UltraListViewItem  item = new UltraListViewItem();
            item.Key                = key;
            item.Value              = text;
            item.Tag                = tag;
            item.Enabled            = enabled;
            ultraListViewMain.Items.Add(item);
            item.Group              = group;
        }

        /// <summary>
        /// Only the first matching flag in the order Add, Edit, Remove is handled. Edit reads
        /// SelectedItems[0] and relies on the Edit button being enabled only when exactly one
        /// enabled item is selected.
        /// </summary>
        private void editButtons_ButtonClicked(object sender, EditButtonClickedEventArgs e)
        {
            if((e.ButtonClicked & EditButton.Add) == EditButton.Add)
            {
                OnAdd();
                BindData();
            }
            else if((e.ButtonClicked & EditButton.Edit) == EditButton.Edit)
            {
                OnEdit(ultraListViewMain.SelectedItems[0].Tag);
                BindData();
            }
            else if((e.ButtonClicked & EditButton.Remove) == EditButton.Remove)
            {
                foreach(UltraListViewItem item in ultraListViewMain.SelectedItems)
                {
                    OnRemove(item.Tag);
                }
                BindData();
            }
            
            // Resets the buttons to the no-selection state, leaving only Add enabled.
            OnViewBindData(this, null);
        }

        /// <summary>
        /// Example: selecting two enabled items enables Add and Remove; selecting one enabled item
        /// adds Edit as well; if any selected item is disabled, only Add stays enabled.
        /// </summary>
        private void OnViewBindData(object sender, ItemSelectionChangedEventArgs e)
        {
            EditButton enabledButtons = EditButton.Add;
            if(e != null && e.SelectedItems.Count > 0)
            {
                bool allItemsEnabled = true;
                foreach(UltraListViewItem item in e.SelectedItems)
                {
                    if(!item.Enabled)
                    {
                        allItemsEnabled = false;
                        break;
                    }
                }
                if(allItemsEnabled)
                {
                    enabledButtons |= EditButton.Remove;
                }
            }
            if(e != null && e.SelectedItems.Count == 1 && e.SelectedItems[0].Enabled)
            {
                enabledButtons |= EditButton.Edit;
            }
            editButtons.EnabledButtons = enabledButtons;
        }

        private void ultraListViewMain_ItemDoubleClick(object sender, ItemDoubleClickEventArgs e)
        {
            OnActivate(e.Item.Tag);
        }

        /// <summary>
        /// listItemText holds the text saved by EditBegin, so OnRename and a rebind happen only
        /// when the text actually changed.
        /// </summary>
        private void EditEnd(object sender, ItemExitedEditModeEventArgs e)
        {
            if(e.Item.Text != listItemText)
            {
                // An item was renamed
                OnRename(e.Item.Tag, e.Item.Text);
                BindData();
            }
        }

        private void EditBegin(object sender, ItemEnteredEditModeEventArgs e)
        {
            // Store previous name
            listItemText = e.Item.Text;
        }
        
        private void OnViewBindData(object sender, EventArgs e)
        {
            BindData();
        }

        protected abstract void OnActivate(object tag);

        protected abstract void OnAdd();

        protected abstract void OnBindData();

        protected abstract void OnEdit(object tag);

        protected abstract void OnRemove(object tag);

        protected abstract void OnRename(object tag, string value);      
    }
}
