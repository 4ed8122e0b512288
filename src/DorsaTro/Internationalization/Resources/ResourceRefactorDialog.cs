using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using static DorsaTro.Internationalization.Resources.PELRETOResources;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.Misc;
using DorsaTro.Common.Dictionary;
namespace DorsaTro.Internationalization.Resources
{
    public partial class ResourceRefactorDialog : Form
    {
        #region Private Data Members

        /// <summary>
        /// Compiled up a new Regex matcher for validating input keys.
        /// </summary>
        private Regex _keyTest = new Regex( "^[a-zA-Z][a-zA-Z0-9]+$", RegexOptions.Compiled );
        
        /// <summary>
        /// Whether the dialog may create a new entry, which shows the
        /// panel for entering a new resource key.
        /// </summary>
        private readonly bool _newEntry;
        /// <summary>
        /// Points to the initial resource file to use for determining
        /// collisions as well as to select from.
        /// </summary>
        private readonly ResourceFile _resourceFile = new ResourceFile();

        #endregion // Private Data Members

        #region Public Properties

        /// <summary>
        /// Gets or Sets the current Dictionary Key that is either Matched or
        /// it stores the text that was added to the dialog for seeing if it
        /// already exists or not
        /// </summary>
        public string DictionaryKey { get; set; }
        /// <summary>
        /// Gets or Sets the current Dictionary Value that is under evaluation
        /// or selected from the <see cref="ResourceRefactorDialog"/>
        /// </summary>
        public string DictionaryValue { get; set; }

        #endregion // Public Properties

        #region Constructors (2)

        public ResourceRefactorDialog( bool newEntry, string tempKey, string tempValue )
        {
            InitializeComponent();
            this._newEntry = newEntry;
            DictionaryKey = tempKey;
            DictionaryValue = tempValue;
            this.Initialize();
        }

        private ResourceRefactorDialog()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Initialization Methods

        private void Initialize()
        {
            this.lowerMiscPanel.Visible = _newEntry;
            this._valueTxt.Text = DictionaryValue;
            // Set after the value because setting the value text runs UpdateGridForNewFilter,
            // which can overwrite the key; this keeps the caller's key.
            this._keyTxt.Text = DictionaryKey;
            this.matchView.BindData( _resourceFile, this.DictionaryValue );

            // Re-evaluates the OK button whenever the message queue goes idle, so no handler has
            // to update it itself.
            Application.Idle += new EventHandler( this.SetButtonsEnabled );
            // Callers show the dialog modally and do not dispose it, so closing it also unhooks.
            this.VisibleChanged += delegate { Application.Idle -= new EventHandler( this.SetButtonsEnabled ); if( this.Visible ) Application.Idle += new EventHandler( this.SetButtonsEnabled ); };
            this.Disposed += delegate { Application.Idle -= new EventHandler( this.SetButtonsEnabled ); };
        }

        #endregion // Initialization Methods

        #region Private Methods - User Input

        /// <summary>
        /// Makes the save button responsive to the current state of the dialog.
        /// It is enabled unless a new key is being created and that key
        /// currently has a validation error.
        /// </summary>
        private void SetButtonsEnabled( object sender, EventArgs e )
        {
            // OK is disabled only while creating a new key that carries an error; an empty error
            // string means none is set.
            _okBtn.Enabled = !matchCase.Checked || ( matchCase.Checked &&
                valTester.GetError( this._keyTxt ) == string.Empty );
        }

        /// <summary>
        /// Sets the <see cref="DictionaryValue"/> and <see cref="DictionaryKey"/> 
        /// to the current selection in the dialog.
        /// </summary>
        /// <param name="sender">The calling object.</param>
        /// <param name="e">Information about the event as arguments.</param>
        private void SetValue( object sender, EventArgs e )
        {
            // The user cleared text that came in with a value. OK returns an empty key and value;
            // Cancel leaves the dialog open.
            if( DictionaryValue != String.Empty && _valueTxt.Text == String.Empty )
            {
                var change = MessageBox.Show( "Do you want to turn that text into a sentence?",
                                              "No longer a sentence",
                                              MessageBoxButtons.OKCancel );
                if( change == DialogResult.OK )
                {
                    DictionaryValue = String.Empty;
                    DictionaryKey = String.Empty;
                    DialogResult = DialogResult.OK;
                }
            }
            else if( this.InputCheck() )
            {
                if( matchCase.Checked )
                {
                    GroupAssigner assign = new GroupAssigner( _valueTxt.Text );
                    // Cancelling the group dialog returns without adding a resource and leaves
                    // this dialog open.
                    if( assign.ShowDialog() == DialogResult.OK )
                    {
                        DSEDictionaryEntry entry =
                            new DSEDictionaryEntry
                                (
                                NetworkResources.BaseName,
                                this._keyTxt.Text,
                                this._valueTxt.Text
                                );
                        entry.Group1 = assign.Group1;
                        entry.Group2 = assign.Group2;
                        entry.Comment = assign.Comment;
                        // The entry is added under the typed key before Generate regenerates the
                        // shared store.
                        NetworkResources.AddResource( this._keyTxt.Text, entry );
                        NetworkResources.Generate();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    string sel = this.matchView.SelectedResourceText;
                    // A row is selected but the text was edited away from it, so the dialog stays
                    // open without a message. With no selection, free text is accepted.
                    if( !String.IsNullOrEmpty( sel ) &&
                        this._valueTxt.Text != sel )
                    {
                        return;
                    }

                }
                DictionaryValue = this._valueTxt.Text;
                DictionaryKey = this._keyTxt.Text;
                DialogResult = DialogResult.OK;
            }
        }

        private void ChosenByUser( object sender, EventArgs e )
        {
            // Double-click is ignored while creating a key, so the typed key is not replaced.
            if( !this.matchCase.Checked )
            {
                this._keyTxt.Text = this.matchView.SelectedResourceName;
                this._valueTxt.Text = this.matchView.SelectedResourceText;
            }
        }

        private void UpdateGridForNewFilter( object sender, EventArgs e )
        {
            // Only strict matching rebinds the grid on each keystroke.
            if( this.strictMatch.Checked )
            {
                this.matchView.BindData( this._resourceFile, this._valueTxt.Text );
                if( !this.matchCase.Checked )
                {
                    // The key follows an exact match or is cleared, so a key from an earlier match
                    // is not returned.
                    this._keyTxt.Text = this.matchView.ExactMatchSelected
                        ? this.matchView.SelectedResourceName
                        : string.Empty;
                }
            }
        }

        /// <summary>
        /// Verifies that the text that is trying to be saved is not null.
        /// </summary>
        /// <returns>True if the text box is not empty</returns>
        private bool ValueCheck()
        {
            // Whitespace-only text counts as empty.
            if( this._valueTxt.Text.Trim().Length == 0 )
            {
                valTester.SetError( this._valueTxt,
                    "You must enter text that needs to be replaced" );
                return false;
            }
            else
            {
                valTester.SetError( this._valueTxt, String.Empty );
                return true;
            }
        }

        private void MatchCheckedChanged( object sender, EventArgs e )
        {
            // Both check boxes share this handler. The key is editable only while creating.
            this._keyTxt.Enabled = this.matchCase.Checked;
            if( this.matchCase.Checked )
            {
                // A key is generated only when the field is empty, so a typed key is kept.
                if( this._keyTxt.Text == string.Empty )
                {
                    this._keyTxt.Text = StringToFieldName( this._valueTxt.Text );
                }
                this.ValidateChildren();
            }
            else
            {
                // Leaving creation mode drops the key and all error icons, which re-enables OK.
                this._keyTxt.Text = string.Empty;
                valTester.Clear();
            }
        }

        /// <summary>
        /// Creates a field name from a data item text. 
        /// </summary>
        /// <param name="dataItem">The text of the data item.</param>
        /// <returns>A field name suitable for a C# class.</returns>
        private static string StringToFieldName( string dataItem )
        {
            // Example: "12 apples, please" gives "ApplesPlease". The leading "12 " is skipped,
            // and each non-alphanumeric run starts a new capitalised word.
            StringBuilder builder = new StringBuilder( dataItem.Length );

            // Ensure that we start off with a capital letter per a general 
            // naming convention.
            bool upperNext = true;
            // The name must always start with a letter. This switch is used 
            // to skip any leading characters that are not letters.
            bool fieldName = true;
            foreach( char nextChar in dataItem )
            {
                // Leading digits and symbols are skipped until the first letter.
                if( fieldName && Char.IsLetter( nextChar ) == false )
                    continue;

                fieldName = false;

                if( Char.IsLetterOrDigit( nextChar ) )
                {
                    if( upperNext )
                    {
                        // Checked only before a new word starts. A word already begun is finished,
                        // so the result can exceed 51 characters.
                        if( builder.Length > 50 )
                            break;
                        builder.Append( Char.ToUpper( nextChar,
                        Thread.CurrentThread.CurrentUICulture ) );
                    }
                    else
                    {
                        builder.Append( nextChar );
                    }
                    upperNext = false;
                }
                else
                {
                    upperNext = true;
                }
            }

            return builder.ToString();
        }

        private void ChangeGrid( object sender, EventArgs e )
        {
            // Runs on every key edit so the error icon, and so the OK button, follow the key.
            ResourceCheck();
        }

        /// <summary>
        /// Checks both the key and the text entered in the dialog.
        /// </summary>
        /// <returns>True if both are valid</returns>
        private bool InputCheck()
        {
            // The key is checked first. If it fails, the value is not checked and its error icon
            // is left as it was.
            return this.ResourceCheck() && this.ValueCheck();
        }

        /// <summary>
        /// Checks the key entered for a new resource.
        /// </summary>
        /// <returns>False if the key is malformed or already in use</returns>
        private bool ResourceCheck()
        {
            string field = _keyTxt.Text;

            if( matchCase.Checked )
            {
                // Requires an ASCII letter followed by at least one letter or digit, so "A" fails
                // and "A1" passes.
                if( _keyTest.IsMatch( field ) == false )
                {
                    valTester.SetError( this._keyTxt, String.Format(
    @"Keys must begin with a letter and only contain letters and digits. 
NOTE: AUTOGENERATED KEYS ARE SANITIZED AND SHOULD NOT 
CONTAIN SPECIAL CHARACTERS. CLEAR THIS FIELD AND START 
OVER IF YOU SEE THIS MESSAGE - '{0}'", _keyTest ) );
                    return false;
                }
                if( _resourceFile.Contains( field ) )
                {
                    valTester.SetError( this._keyTxt, "The key entered in this dialog "
                        + "already exists. Please retype the key or clear it to generate a new one" );
                    return false;
                }
            }

            // In selection mode the key is never flagged.
            valTester.SetError( this._keyTxt, String.Empty );
            return true;
        }

        #endregion // Private Methods - User Input
    }
}
