/*
 * Holds a free-text attribute edited in a 250-pixel text editor. A null initial string becomes
 * empty. Until a control exists, the value is that string; after that, it is the editor's text.
 * Validation is delegated to EditedTextValidate: EditedValueErrorString raises the event with the
 * current text and returns whatever Error a handler set.
 */
using System;

using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.CommonGui {
  public sealed class StringAttribute : AttributeBase<PELRETOUltraTextEditor> {
    public class StringEventArgs : EventArgs {
      public readonly string EditedText;
      /// <summary>
      /// A handler sets Error to reject the text. Leaving it null or empty lets the dialog accept
      /// the value.
      /// </summary>
      public string Error;

      public StringEventArgs(string text) {
        this.EditedText = text;
      }
    }

    string str;
	
	public event EventHandler<StringEventArgs> EditedTextValidate;

    public StringAttribute(string caption, string longCaption, string str, bool editable)
      : base(caption, longCaption, editable) {
      this.str = str ?? string.Empty;
    }

    public StringAttribute(string caption, string longCaption, string str)
      : this(caption, longCaption, str, true) {
    }

    public StringAttribute(string caption, string longCaption)
      : this(caption, longCaption, string.Empty) {
    }

    public string StringValue {
      get {
        if(Control != null)
          return Control.Text;

        return str;
      }
    }

    public override string AttributeValue {
      get {
        return StringValue;
      }
    }

    public override string EditedValueErrorString {
      get {
        string error = null;

        // Without a control or a handler there is nothing to validate, and null means no error.
        if(Control != null && EditedTextValidate != null) {
          StringEventArgs arg = new StringEventArgs(Control.Text);
          EditedTextValidate(this, arg);
          error = arg.Error;
        }

        return error;
      }
    }

    protected override PELRETOUltraTextEditor ConstructControl() {
      PELRETOUltraTextEditor ret = new PELRETOUltraTextEditor();
      ret.Width = 250;
      ret.Text = str;
      return ret;
    }
  }
}
