// Stand-in for the Infragistics WinForms controls (a commercial library no registry serves):
// the shared Infragistics.Win types - enums, appearances, value list items and the draw,
// creation and tooltip filter interfaces that the Ultra controls hand their elements to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    /// <summary>GDI is the plain WinForms rendering; GDIPlus is its compatible text rendering.</summary>
    public enum TextRenderingMode
    {
        GDI,
        GDIPlus
    }

    public enum DropDownStyle
    {
        DropDown,
        DropDownList
    }

    public enum HAlign
    {
        Default,
        Left,
        Center,
        Right
    }

    public enum VAlign
    {
        Default,
        Top,
        Middle,
        Bottom
    }

    public enum TextTrimming
    {
        None,
        Character,
        EllipsisCharacter,
        EllipsisPath,
        EllipsisWord,
        Word
    }

    /// <summary>
    /// The points of an element's drawing at which a draw filter may step in. The control has
    /// already painted the element when these are offered.
    /// </summary>
    [Flags]
    public enum DrawPhase
    {
        None = 0,
        AfterDrawBorders = 1,
        AfterDrawElement = 2,
        BeforeDrawElement = 4,
        BeforeDrawText = 8,
        BeforeDrawFocus = 16
    }

    /// <summary>The order a value list keeps its items in: as added, or by display text.</summary>
    public enum ValueListSortStyle
    {
        None,
        Ascending
    }

    /// <summary>How a background blends from BackColor to BackColor2.</summary>
    public enum GradientStyle
    {
        None,
        Vertical
    }

    /// <summary>How opaque a colour is drawn.</summary>
    public enum Alpha
    {
        Default,
        Transparent
    }

    public enum UIElementBorderStyle
    {
        None,
        Dotted
    }

    /// <summary>When an editor shows its buttons, such as a numeric editor's spin buttons.</summary>
    public enum ButtonDisplayStyle
    {
        Always
    }

    /// <summary>
    /// Colours and text alignment of a control. A control that is given an appearance copies it
    /// onto its own properties, now and whenever the appearance changes.
    /// </summary>
    /// <summary>
    /// Font settings of an appearance.
    /// </summary>
    public class FontData
    {
        public string Name { get; set; }

        public float SizeInPoints { get; set; }

        public DefaultableBoolean Bold { get; set; }
    }

    public class Appearance
    {
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private HAlign textHAlign = HAlign.Default;
        private VAlign textVAlign = VAlign.Default;
        private HAlign imageHAlign = HAlign.Default;
        private TextTrimming textTrimming = TextTrimming.None;
        private object image;
        private Color backColor2 = Color.Empty;
        private Color backColorDisabled = Color.Empty;
        private GradientStyle backGradientStyle = GradientStyle.None;
        private Alpha borderAlpha = Alpha.Default;

        internal event EventHandler Changed;

        private readonly FontData fontData = new FontData();

        /// <summary>
        /// The font settings a form's resources apply.
        /// </summary>
        public FontData FontData
        {
            get { return fontData; }
        }

        /// <summary>
        /// Kept as the form's resources give it.
        /// </summary>
        public string ForceApplyResources { get; set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        public HAlign TextHAlign
        {
            get { return textHAlign; }
            set { textHAlign = value; OnChanged(); }
        }

        public VAlign TextVAlign
        {
            get { return textVAlign; }
            set { textVAlign = value; OnChanged(); }
        }

        /// <summary>The colour a gradient background blends to.</summary>
        public Color BackColor2
        {
            get { return backColor2; }
            set { backColor2 = value; OnChanged(); }
        }

        public Color BackColorDisabled
        {
            get { return backColorDisabled; }
            set { backColorDisabled = value; OnChanged(); }
        }

        public GradientStyle BackGradientStyle
        {
            get { return backGradientStyle; }
            set { backGradientStyle = value; OnChanged(); }
        }

        public Alpha BorderAlpha
        {
            get { return borderAlpha; }
            set { borderAlpha = value; OnChanged(); }
        }

        /// <summary>The image shown with the text, as a form's resources give it (an Image).</summary>
        public object Image
        {
            get { return image; }
            set { image = value; OnChanged(); }
        }

        public HAlign ImageHAlign
        {
            get { return imageHAlign; }
            set { imageHAlign = value; OnChanged(); }
        }

        /// <summary>How text too long for its space is cut.</summary>
        public TextTrimming TextTrimming
        {
            get { return textTrimming; }
            set { textTrimming = value; OnChanged(); }
        }

        /// <summary>TextHAlign by name, as the designer and resource files write it.</summary>
        public string TextHAlignAsString
        {
            get { return textHAlign.ToString(); }
            set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); }
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }

        /// <summary>Gives the label alignment that these text alignments make.</summary>
        internal ContentAlignment ToContentAlignment()
        {
            int column = textHAlign == HAlign.Center ? 1 : textHAlign == HAlign.Right ? 2 : 0;
            int row = textVAlign == VAlign.Middle ? 1 : textVAlign == VAlign.Bottom ? 2 : 0;
            return (ContentAlignment)(1 << (row * 4 + column));
        }
    }

    /// <summary>
    /// The appearance a control keeps: made and followed when first read, and a new one put in
    /// its place followed and shown at once. The control's handler takes each change.
    /// </summary>
    internal sealed class AppearanceSlot
    {
        private Appearance appearance;

        /// <summary>The appearance, or null while none has been read or set.</summary>
        internal Appearance Current
        {
            get { return appearance; }
        }

        internal Appearance Get(EventHandler changed)
        {
            if (appearance == null)
            {
                appearance = new Appearance();
                appearance.Changed += changed;
            }
            return appearance;
        }

        internal void Set(Appearance value, EventHandler changed)
        {
            if (appearance != null) appearance.Changed -= changed;
            appearance = value ?? new Appearance();
            appearance.Changed += changed;
            changed(appearance, EventArgs.Empty);
        }
    }

    /// <summary>The resolved appearance an element is drawn with.</summary>
    public struct AppearanceData
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }
        public TextTrimming TextTrimming { get; set; }

        /// <summary>Reads the colours of a control and the text alignment it draws with.</summary>
        internal static AppearanceData FromControl(Control control, ContentAlignment alignment)
        {
            AppearanceData data = new AppearanceData();
            data.BackColor = control.BackColor;
            data.ForeColor = control.Enabled ? control.ForeColor : SystemColors.GrayText;
            int bit = (int)alignment;
            int column = (bit & 0x111) != 0 ? 0 : (bit & 0x222) != 0 ? 1 : 2;
            int row = (bit & 0x7) != 0 ? 0 : (bit & 0x70) != 0 ? 1 : 2;
            data.TextHAlign = column == 0 ? HAlign.Left : column == 1 ? HAlign.Center : HAlign.Right;
            data.TextVAlign = row == 0 ? VAlign.Top : row == 1 ? VAlign.Middle : VAlign.Bottom;
            return data;
        }
    }

    /// <summary>An entry of a combo or option set: the value it stands for and the text shown.</summary>
    public class ValueListItem
    {
        private string displayText;

        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            this.displayText = displayText;
        }

        public object DataValue { get; set; }

        /// <summary>The text shown for the item; without one, the data value's text is shown.</summary>
        public string DisplayText
        {
            get
            {
                if (displayText != null) return displayText;
                return DataValue == null ? string.Empty : DataValue.ToString();
            }
            set { displayText = value; }
        }

        /// <summary>Written by designer code after it applies the item's resources.</summary>
        public string ForceApplyResources { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    /// <summary>
    /// The items of a combo or option set, in order. A combo passes its own item list as the
    /// mirror, which is kept holding the same items; other owners listen to Changed.
    /// </summary>
    public class ValueListItemsCollection
    {
        private readonly List<ValueListItem> items = new List<ValueListItem>();
        private readonly IList mirror;
        private ValueListSortStyle sortStyle = ValueListSortStyle.None;

        internal event EventHandler Changed;

        internal ValueListItemsCollection(IList mirror)
        {
            this.mirror = mirror;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ValueListItem this[int index]
        {
            get { return items[index]; }
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            return Insert(items.Count, dataValue, displayText);
        }

        /// <summary>Adds an item for the value, shown by the value's text.</summary>
        public ValueListItem Add(object dataValue)
        {
            return Insert(items.Count, new ValueListItem(dataValue, null));
        }

        public ValueListItem Add(ValueListItem item)
        {
            return Insert(items.Count, item);
        }

        public void AddRange(ValueListItem[] newItems)
        {
            foreach (ValueListItem item in newItems)
            {
                Insert(items.Count, item);
            }
        }

        public ValueListItem Insert(int index, object dataValue, string displayText)
        {
            return Insert(index, new ValueListItem(dataValue, displayText));
        }

        public void Clear()
        {
            items.Clear();
            if (mirror != null) mirror.Clear();
            OnChanged();
        }

        internal int IndexOf(ValueListItem item)
        {
            return items.IndexOf(item);
        }

        /// <summary>
        /// With Ascending the items are put in display text order now, and each added item goes to
        /// its place in that order whatever index it is given.
        /// </summary>
        internal ValueListSortStyle SortStyle
        {
            get { return sortStyle; }
            set
            {
                sortStyle = value;
                if (value != ValueListSortStyle.Ascending) return;
                items.Sort((a, b) => string.Compare(a.DisplayText, b.DisplayText, StringComparison.CurrentCulture));
                if (mirror != null)
                {
                    mirror.Clear();
                    foreach (ValueListItem item in items) mirror.Add(item);
                }
                OnChanged();
            }
        }

        private ValueListItem Insert(int index, ValueListItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            if (sortStyle == ValueListSortStyle.Ascending)
            {
                index = 0;
                while (index < items.Count && string.Compare(items[index].DisplayText, item.DisplayText, StringComparison.CurrentCulture) <= 0) index++;
            }
            items.Insert(index, item);
            if (mirror != null) mirror.Insert(index, item);
            OnChanged();
            return item;
        }

        private void OnChanged()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>Lets a control's owner step into the drawing of its elements.</summary>
    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);

        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }

    /// <summary>Lets a control's owner change the child elements an element gets.</summary>
    public interface IUIElementCreationFilter
    {
        /// <summary>Returning true stops the element's own children from being created.</summary>
        bool BeforeCreateChildElements(UIElement parent);

        void AfterCreateChildElements(UIElement parent);
    }

    /// <summary>Gives the tooltip shown while the mouse is over an element.</summary>
    public interface IToolTipItem
    {
        ToolTipInfo GetToolTipInfo(Point mousePosition, UIElement mouseOverElement, UIElement previousElement, ToolTipInfo suggestedToolTipInfo);
    }

    /// <summary>The text of a tooltip and where on the screen it shows.</summary>
    public class ToolTipInfo
    {
        public string ToolTipText { get; set; }

        public Point Location { get; set; }
    }
}
