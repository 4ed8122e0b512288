/*
 * Concrete attribute kinds for the attribute editor: a bool shown as a check box, a translatable
 * string whose key is changed through a resource dialog, a file name with a browse button and
 * compile toggle, and a read-only legacy string without a control. Each typed attribute reports
 * the value from its editor once that editor exists, and its stored value before then.
 * LegacyAttributes holds a list of names. SetAttributes picks out those present in an
 * AttributeList, and FetchEditableAttributes appends the picked ones to a caller's list, so
 * SetAttributes must run first.
 */
#region includes
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DorsaTro.Common.Persistence;
using DorsaTro.Internationalization;
using DorsaTro.Internationalization.Resources;
using DorsaTro.Common.Utils;
using DorsaTro.CommonGui.Util;
using System.IO;
using DorsaTro.PELRETOInfragisticsControls;
using Infragistics.Win.UltraWinEditors;
#endregion

namespace DorsaTro.CommonGui
{
	#region BoolAttribute
	public sealed class BoolAttribute : AttributeBase<PELRETOUltraCheckEditor>
	{

		public BoolAttribute(string caption, string attributeName, bool defaultValue, bool persistToXML) : base(caption, attributeName, persistToXML)
		{
			this.boolValue = defaultValue;
		}

		public BoolAttribute(string caption, string attributeName, bool defaultValue) :
			this(caption, attributeName, defaultValue, true)
		{
		}

		/// <summary>
		/// Defaults the value to true.
		/// </summary>
		public BoolAttribute(string caption, string attributeName) :
			this(caption, attributeName, true)
		{
		}

		public bool BoolValue
		{
			get
			{
				// The stored default is never updated from the check box; once the control exists
				// it alone holds the current value.
				if (this.Control != null)
					return this.Control.Checked;
				else
					return this.boolValue;
			}
		}

		public override string AttributeValue
		{
			get
			{
				// Gives "True" or "False".
				return this.BoolValue.ToString();
			}
		}

		#region implementation of AttributeBase
		protected override PELRETOUltraCheckEditor ConstructControl()
		{
			return new PELRETOUltraCheckEditor() { Checked = boolValue};
		}
		#endregion

		#region private class fields
		bool boolValue;
		#endregion
	}
	#endregion

	#region TranslatableStringAttribute
	public sealed class TranslatableStringAttribute : AttributeBase<ButtonTextControl>
	{
		public TranslatableStringAttribute(string caption, string attributeName, TranslatableString stringValue) : base(caption, attributeName, true)
		{
			// Substituting an empty TranslatableString lets StringValue and ConstructControl use
			// Key and Value without null checks.
			this.stringValue = stringValue == null ? new TranslatableString() : stringValue;
		}

        public string StringValue
		{
			get
			{
				// Reports the resource key, while the control displays the key's Value text.
				return this.stringValue.Key;
			}
		}
		public override string AttributeValue
		{
			get
			{
				return this.StringValue;
			}
		}

		#region implementation of AttributeBase
		protected override ButtonTextControl ConstructControl()
		{
			// Read-only, so the text changes only through the button's dialog.
			ButtonTextControl tc = new ButtonTextControl() { Width = 280, Text = stringValue.Value, ReadOnly = true};
			tc.ButtonClick += new ButtonTextControl.ButtonClickedEventHandler(this.ButtonClicked);
			return tc;
		}

		void ButtonClicked(PELRETOUltraTextEditor tb)
		{
			ResourceRefactorDialog dlg = new ResourceRefactorDialog(true, stringValue.Key, tb.Text);
			// On OK the object passed to the constructor is changed in place and the box shows the
			// new text; on cancel nothing changes.
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				stringValue.Key = dlg.DictionaryKey;
				stringValue.Value = dlg.DictionaryValue;
				tb.Text = stringValue.Value;
			}
		}
		#endregion

		#region private class fields
		readonly TranslatableString stringValue;
		#endregion
	}
	#endregion

	#region FilenameAttribute
    public sealed class FilenameAttribute : AttributeBase<FilenameAttribute.FilenameEditor>
	{
        public FilenameAttribute(string caption, string attributeName, string defaultExt, string value, bool persistToXML)
            : base(caption, attributeName, persistToXML)
        {
            // Null becomes empty so the editor and StringValue never see null.
            this.value = value == null ? string.Empty : value;
            this.defaultExt = defaultExt;
        }

        public FilenameAttribute(string caption, string attributeName, string defaultExt, string value) :
            this(caption, attributeName, defaultExt, value, true)
		{
		}

		public string StringValue
		{
			get
			{
				// Once the editor exists, its live text is returned instead of the constructor
				// value.
				if (this.Control != null)
					return this.Control.Text;
				else
					return value;
			}
		}
		public override string AttributeValue
		{
			get
			{
				return this.StringValue;
			}
		}

		#region implementation of AttributeBase
		protected override FilenameEditor ConstructControl()
		{
            return new FilenameEditor(this.value, this.defaultExt);
		}
		#endregion
		#region FilenameEditor
		/// <summary>
		/// Composite editor laid out left to right: a 350-pixel text box, then the Compile check
		/// box 10 pixels later, then the browse button 10 pixels after that.
		/// </summary>
		public class FilenameEditor : System.Windows.Forms.Control
		{
			public FilenameEditor(string value, string defaultExt)
			{
				//
				// textbox
				//
				this.textbox = new PELRETOUltraTextEditor();
				this.textbox.Parent = this;
				this.textbox.Width = 350;
				this.textbox.Text = value;
				//
				//Build/Compile checkbox
				//
				checkCompile = new UltraCheckEditor();
				this.checkCompile.Parent = this;
				this.checkCompile.Left = this.textbox.Right + 10;
				this.checkCompile.Text = "Compile";
				// Set before the handler is attached below, so the initial state does not clear
				// the text.
				this.checkCompile.Checked = NetworkFile.IsCompiled(value);
				this.checkCompile.CheckedValueChanged += new EventHandler(this.checkCompile_Changed);
				//
				// button
                //
                this.btnBrowse = new PELRETOUltraButton();
                this.btnBrowse.Parent = this;
                this.btnBrowse.Left = this.checkCompile.Right + 10;
                this.btnBrowse.Text = "...";
                this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
				// Sized to the taller child and ending at the button's right edge.
				this.Height = Math.Max(this.textbox.Height, this.btnBrowse.Height);
				this.Width = this.btnBrowse.Right;
                // init
                this.defaultExt = defaultExt;

				this.Controls.Add(textbox);
				this.Controls.Add(btnBrowse);
			}

			#region private event handlers
			void checkCompile_Changed(object sender, EventArgs e)
			{
				// Toggling Compile changes the root that browsing resolves against, so the old
				// path is cleared.
				this.textbox.Text = string.Empty;
			}
			void btnBrowse_Click(object sender, EventArgs e)
			{
				OpenFileDialog dlg = new OpenFileDialog();

				// The default root is c:\ followed by defaultExt; with Compile checked it is
				// replaced by the folder that ProjectRoot.FindUnderRoot returns.
				Uri ProjectRoot = new Uri(@"c:\" + this.defaultExt + @"\");

                if (checkCompile.Checked)
                {
                    string DatSubfolder = DorsaTro.Common.Utils.ProjectRoot.FindUnderRoot(@"XSl\Build\");
                    ProjectRoot = new Uri(@"c:\" + DatSubfolder + @"\");
                }

				Uri Selection = new Uri(ProjectRoot, this.Text);
				Uri RelativePath = ProjectRoot.MakeRelativeUri(Selection);
				// Resolves the current text against the root to get an absolute local path for the
				// dialog's starting folder and file name.
				string InitialPath = new Uri(ProjectRoot, RelativePath).LocalPath;
                try
                {
					dlg.InitialDirectory = System.IO.Path.GetDirectoryName(InitialPath);
					dlg.FileName = System.IO.Path.GetFileName(InitialPath);
				}
                catch (Exception) { }

                // Hard-code these filters
                if (checkCompile.Checked)
                {
                    dlg.DefaultExt = "xsl";
                    dlg.Filter = Properties.Network_CommonGUI_Resources.FileFilter_Xsl + "|*.xsl|" + Properties.Network_CommonGUI_Resources.FileFilter_All + "|*.*";
                }
                else
                {
                    dlg.DefaultExt = "xml";
                    dlg.Filter = Properties.Network_CommonGUI_Resources.FileFilter_Xml + "|*.xml|" + Properties.Network_CommonGUI_Resources.FileFilter_All + "|*.*"; ;
                }
                if (dlg.ShowDialog() == DialogResult.OK)
				{
					Selection = new Uri(ProjectRoot, dlg.FileName);
					// Stored relative to the root. With root c:\abc\ and c:\abc\sub\x.xml chosen,
					// the text becomes "sub/x.xml"; files outside the root get "../" segments.
					RelativePath = ProjectRoot.MakeRelativeUri(Selection);
					this.textbox.Text = RelativePath.ToString();
				}
				// Also reached on cancel, so the dialog is released either way.
				dlg.Dispose();
			}
			#endregion

			#region private class fields
			PELRETOUltraTextEditor textbox;
            PELRETOUltraButton btnBrowse;
			UltraCheckEditor checkCompile;
            string defaultExt;
            #endregion

			#region public class properties
			public override string Text
			{
				get
				{
					return this.textbox.Text;
				}
				set
				{
					this.textbox.Text = value;
				}
			}
			#endregion
		}
		#endregion

		#region private class fields
		string value;
        string defaultExt;
		#endregion
	}

    #endregion

	#region LegacyAttribute
	/// <summary>
	/// For editing any attribute as a string, we simply convert it into this legacy attribute
	/// </summary>
	public sealed class LegacyAttribute : AttributeBase
	{
		/// <summary>
		/// No caption and not editable; the value is shown only as a string.
		/// </summary>
		public LegacyAttribute(string attributeName, string value) : base(string.Empty, attributeName, false)
		{
			this.value = value;
		}
		public override string AttributeValue
		{
			get
			{
				return this.value;
			}
		}

		#region implementation of AttributeBase
        internal override System.Windows.Forms.Control InitialisedControl()
		{
			// Has no editor control; callers receive null.
			return null;
		}

		#endregion

		#region private class fields
		string value;
		#endregion
	}
	#endregion


	public class LegacyAttributes
	{
		public LegacyAttributes(params string[] legacyAttributes)
		{
			// Copies the names, so later changes to the passed array are not seen.
			this.legacyAttributes = new List<string>(legacyAttributes);
		}

        public void FetchEditableAttributes(IList<AttributeBase> attributes)
		{
			// Appends whatever the last SetAttributes call selected; before any such call nothing
			// is added.
			foreach (LegacyAttribute attr in this.legacyAttributesToShow)
				attributes.Add(attr);
		}

		public void SetAttributes(AttributeList attributes)
		{
			// Clearing first keeps repeated calls from piling up entries; names missing from the
			// list are skipped, and the order follows the constructor's names.
			this.legacyAttributesToShow.Clear();
			foreach (string legacyAttr in this.legacyAttributes)
			{
				DorsaTro.Common.Persistence.Attr value;
				if (attributes.TryGetAttribute(legacyAttr, out value))
					this.legacyAttributesToShow.Add(new LegacyAttribute(legacyAttr, value.Value));
			}
		}

		#region private class fields
		List<string> legacyAttributes;
		List<LegacyAttribute> legacyAttributesToShow = new List<LegacyAttribute>();
		#endregion
	}
}
