/*
 * A base Form that keeps an external dictionary store in step with edits made in the designer, and
 * prepares the form when it loads at run time. When the form loads outside the designer,
 * OnControlLoaded calls CommonResources.ReplaceCommonResources and HotKeyAssignment.AssignHotKeys.
 * Inside the designer, setting Site subscribes four handlers to the site's
 * IComponentChangeService. Removing a control, renaming it or changing one of its localizable
 * string properties is then written to DSEDictionary under ResourceSetName, and any failure is
 * shown in a message box. Each write is preceded by ReportIfDictionaryIsNotWriteable, and
 * ResourcesCodeDomSerializer reads ResourceSetName when it generates the form's code.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using DorsaTro.Common.Dictionary;
using DorsaTro.Internationalization.Utilities;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Base form for dictionary supported forms to derive from 
    /// </summary>
    /// <remarks>
    /// <para><b>This generic component is a base form for dictionary supported forms
    ///to derive from.  The use of this generic component to derive from will
    ///implement a solution for dictionary administration and development efforts.</b>
    /// </para>
    /// </remarks>

    [DesignerSerializer(typeof(ResourcesCodeDomSerializer), typeof(TypeCodeDomSerializer))]
    public class PELRETOFormBase : Form
    {
        /// <summary>
        /// Names the dictionary section used by every DSEDictionary call in this class.
        /// ResourcesCodeDomSerializer also embeds it into generated code through ResourceSetName.
        /// </summary>
        private string _resourceSetName;
        private IComponentChangeService _changeService;
        /// <summary>
        /// Holds Text exactly as it was assigned. base.Text holds the bidirectionally corrected
        /// copy that the caption displays.
        /// </summary>
        private string _text;
        private IContainer components;

        #region Constructors

        /// <summary>
        /// constructor for the base form
        /// </summary>
        public PELRETOFormBase()
        {
            // This is the default resource set. A value set in the designer replaces it through
            // ResourceSetName after construction.
            _resourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");
            // Starting _text at empty means the Text getter never returns null before
            // InitializeComponent assigns a caption.
            _text = "";
            InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Text property override
        /// </summary>
        public override string Text
        {
            // Returns the uncorrected value rather than base.Text, so the designer and callers
            // read back exactly what they assigned, and a second assignment does not correct the
            // text twice.
            get { return _text; }
            set 
            {
                // The corrected string goes to the window caption, and the raw value is kept in
                // _text.
                base.Text = DorsaTro.PELRETOInfragisticsControls.Utilities.CorrectForBiDirectionalCharacters(value);
                _text = value; 
            }
        }

        /// <summary>
        /// Exposes the ResourceSetName property
        /// </summary>
        [Browsable(true)]
        public string ResourceSetName
        {
            get { return _resourceSetName; }
            set 
            {
                _resourceSetName = value;
            }
        }

        /// <summary>
        /// Hytches this controls event to the method on OnControlLoaded(object sender, EventArgs e)
        /// </summary>
        private void OnControlLoaded(object sender, EventArgs e)
        {
            // Replacement and hotkey assignment run only outside the designer, so the design
            // surface shows and edits the form's own values.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                CommonResources.ReplaceCommonResources(this);
                HotKeyAssignment.AssignHotKeys(this);
            }
        }

        /// <summary>
        /// Dispose override
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on an explicit dispose, so the change service stops
            // calling into a disposed form.
            if (disposing)
            {
                RemoveService();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion 

        #region Design Time Area

        /// <summary>
        /// The designer assigns a site when the form is placed on the design surface. Handlers are
        /// detached from the service reachable through the current site before the swap and
        /// attached to the new site's service afterwards. A null site makes GetService return null,
        /// so nothing is hooked.
        /// </summary>
        public override ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                RemoveService();
                base.Site = value;
                // Stores the service and attaches the handlers through HookService.
                _changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
                HookService();
            }
        }

        /// <summary>
        /// Removes the services for design time tracking
        /// </summary>
        private void RemoveService()
        {
            // The service is looked up again through the current Site rather than taken from the
            // stored field. With no site, GetService yields null and nothing is detached.
            _changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (_changeService != null)
            {

                // Each new delegate equals the one added in HookService because it has the same
                // target instance and method, so -= matches it.
                _changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);
                _changeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                _changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
                _changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);

            }
        }

        /// <summary>
        /// Called only from the Site setter, right after _changeService is fetched, so each handler
        /// is attached once per site.
        /// </summary>
        private void HookService()
        {
            if (_changeService != null)
            {
                _changeService.ComponentAdded += new ComponentEventHandler(OnComponentAdded);
                _changeService.ComponentRemoved += new ComponentEventHandler(OnComponentRemoved);
                _changeService.ComponentRename += new ComponentRenameEventHandler(OnComponentRename);
                _changeService.ComponentChanged += new ComponentChangedEventHandler(OnComponentChanged);
            }
        }

        /// <summary>
        /// Reports when a component is added in design time
        /// </summary>
        private void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            // Dictionary entries for a newly added control are created later, when
            // OnComponentChanged first sees one of its localizable strings set.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                if (host.Loading)
                {
                    //designer is loaded at run time
                }
                else
                {
                    //designer is loaded at design time
                }
            }
        }

        /// <summary>
        /// Clears the dictionary entries of a removed Control. The host.Loading branch ignores
        /// removals raised while the designer is still building the surface.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                if (host.Loading)
                {
                    //designer is loaded at run time
                }
                else if (e.Component is Control)
                {
                    //designer is loaded at design time
                    if (ReportIfDictionaryIsNotWriteable()) { return; }

                    string componentName;
                    // The root form is stored under a fixed decoded key rather than its Name,
                    // which matches the prefix OnComponentChanged uses for the root, so its
                    // entries do not depend on the form's name.
                    if (e.Component == this)
                    {
                            componentName = StringDecoder.Decode("ᒍᓝᓑᓒᓜ");
                    }
                    else
                    {
                            componentName = ((Control)e.Component).Name;
                    }

                    // A failure is reported and swallowed, so the designer still completes the
                    // removal even if the dictionary does not.
                    try
                    {
                        DSEDictionary.RemoveComponent(_resourceSetName, componentName);
                    }
                    catch(Exception x)
                    {
                        MessageBox.Show(string.Format(StringDecoder.Decode("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓛᓎᓖᓘᓟᓎᒉᓝᓑᓎᒉᓌᓘᓗᓝᓛᓘᓕᒉᓏᓛᓘᓖᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᑳᑳᓤᒙᓦ"), x.Message));
                    }
                }
            }
        }

        /// <summary>
        /// reports when a component's name is changed and renames it in the dictionary
        /// </summary>
        private void OnComponentRename(object sender, ComponentRenameEventArgs e)
        {
            // Renames a Control's dictionary entries to follow a name change in the designer,
            // except while the host is loading.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                if (host.Loading)
                {
                    //designer is loaded at run time
                }
                else if (e.Component is Control)
                {
                    // An empty old name means the control had no earlier name, so no dictionary
                    // key was ever built from it and there is nothing to rename.
                    if (string.IsNullOrEmpty(e.OldName)) { return; }

                    //designer is loaded at design time
                    if (ReportIfDictionaryIsNotWriteable()) { return; }

                    try
                    {
                        // Passes the old and new control names. Keys are built in
                        // OnComponentChanged as the control name, a separator and the property
                        // name.
                        DSEDictionary.RenameComponent(_resourceSetName, e.OldName, e.NewName);
                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(string.Format(StringDecoder.Decode("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓛᓎᓗᓊᓖᓎᒉᓝᓑᓎᒉᓌᓘᓗᓝᓛᓘᓕᒉᓒᓗᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᑳᑳᓤᒙᓦ"), x.Message));
                    }
                }
            }
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                if (host.Loading)
                {
                    //designer is loaded at run time
                }
                else
                {
                    // e.Member can be null when a whole component is reported as changed. prop is
                    // then null and the test below rejects the event.
                    PropertyDescriptor prop = e.Member as PropertyDescriptor;
                    Control component = e.Component as Control;
                    // Only string properties marked Localizable on Controls are tracked. For
                    // example, a Button's Text passes this test and its Size does not.
                    if (component != null
                        && (prop != null && prop.IsLocalizable) //process only localizable string properties
                        && prop.PropertyType == typeof(string)
                        && e.OldValue != e.NewValue)
                    {
                        if (ReportIfDictionaryIsNotWriteable()) { return; }
                        // Builds the key from the owner name, a decoded separator and the property
                        // name. For a button named okButton whose Text changed, the key is
                        // "okButton", the separator, then "Text".
                        string controlId = (component == this ? StringDecoder.Decode("ᒍᓝᓑᓒᓜ") : component.Name) + StringDecoder.Decode("ᒗ") + prop.Name;
                        string newVal = (string)e.NewValue;
                        
                        // A non-default, valid value is added or updated in the dictionary. A
                        // default or invalid value instead removes the key, so the dictionary
                        // holds only values that differ from the control's own.
                        if (!DictionaryUtilities.IsDefaultPropertyValue(component, newVal)
                            && DictionaryUtilities.IsValidDictionaryValue(newVal))
                        {
                            // Find returns null when the key has no entry, so the first
                            // non-default value adds the entry and later values change it.
                            if (DSEDictionary.Find("", ResourceSetName, controlId) == null)
                            { 
                                try
                                {
                                    DSEDictionary.AddComponent(ResourceSetName, controlId, newVal);
                                }
                                catch (Exception x)
                                {
                                    MessageBox.Show(string.Format(StringDecoder.Decode("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓊᓍᓍᒉᓝᓑᓎᒉᓌᓘᓖᓙᓘᓗᓎᓗᓝᒉᓝᓘᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᑳᑳᓤᒙᓦ"), x.Message));
                                }
                            }
                            else
                            {
                                try
                                {
                                    DSEDictionary.ChangePropertyValue(ResourceSetName, controlId, newVal);

                                }
                                catch (Exception x)
                                {
                                    MessageBox.Show(string.Format(StringDecoder.Decode("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓛᓎᓗᓊᓖᓎᒉᓝᓑᓎᒉᓙᓛᓘᓙᓎᓛᓝᓢᒉᓒᓗᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᑳᑳᓤᒙᓦ"), x.Message));
                                }
                            }
                        }
                        else
                        {
                            // For example, resetting a label's Text to its default deletes its key
                            // from the dictionary.
                            try
                            {
                                DSEDictionary.RemoveProperty(ResourceSetName, controlId);
                            }
                            catch (Exception x)
                            {
                                MessageBox.Show(string.Format(StringDecoder.Decode("ᒾᓗᓊᓋᓕᓎᒉᓝᓘᒉᓛᓎᓖᓘᓟᓎᒉᓝᓑᓎᒉᓌᓘᓗᓝᓛᓘᓕᒉᓏᓛᓘᓖᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᑳᑳᓤᒙᓦ"), x.Message));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// reports in the event the dictionary database is not writable
        /// </summary>
        private bool ReportIfDictionaryIsNotWriteable()
        {
            // Returns true after showing a message when the dictionary cannot be written. Every
            // caller returns at once on true, so no write is attempted.
            bool rValue = false;

            if (!DSEDictionary.DictionaryIsWriteable(""))
            {
                MessageBox.Show(StringDecoder.Decode("ᒽᓑᓎᒉᒭᒼᒮᒉᒭᓒᓌᓝᓒᓘᓗᓊᓛᓢᒉᓒᓜᒉᓛᓎᓊᓍᒉᓘᓗᓕᓢᑳᑳᒬᓑᓎᓌᓔᒉᓘᓞᓝᒉᓝᓑᓎᒉᓍᓒᓌᓝᓒᓘᓗᓊᓛᓢᒕᒉᓞᓗᓍᓘᒉᓝᓑᓎᒉᓌᓑᓊᓗᓐᓎᒉᓊᓗᓍᒉᓝᓑᓎᓗᒉᓝᓛᓢᒉᓊᓐᓊᓒᓗ"));
                rValue = true;
            }

            return rValue;
        }

        #endregion

        /// <summary>
        /// Sets up the form in designer style. Text is assigned through the override, so the
        /// caption is corrected. OnControlLoaded is wired to Load here, which is why it runs for
        /// each derived form.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 262);
            this.Name = StringDecoder.Decode("ᒭᒼᒮᒯᓘᓛᓖᒫᓊᓜᓎ");
            this.Text = StringDecoder.Decode("ᒭᒼᒮᒯᓘᓛᓖᒫᓊᓜᓎ");
            this.Load += new EventHandler(OnControlLoaded);
            this.ResumeLayout(false);
        }
    }
}
