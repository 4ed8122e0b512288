/*
 * A base UserControl with the same dictionary behaviour as PELRETOFormBase, for controls rather
 * than forms. When the control loads outside the designer, it replaces common resources and
 * assigns hotkeys. Inside the designer, setting Site hooks IComponentChangeService, and removals,
 * renames and localizable string edits of Controls are written to DSEDictionary under
 * ResourceSetName after a writability check. Unlike the form, it has no Text override, and the
 * default resource set comes from a field initializer. ResourcesCodeDomSerializer reads
 * ResourceSetName from it when generating code.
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
    /// Base userControl for dictionary supported userControls to derive from 
    /// </summary>
    /// <remarks>
    /// <para><b>This generic component is a base userControl for dictionary supported UserControls
    ///to derive from.  The use of this generic component to derive from will
    ///implement a solution for dictionary administration and development efforts.</b>
    /// </para>
    /// </remarks>

    [DesignerSerializer(typeof(ResourcesCodeDomSerializer), typeof(TypeCodeDomSerializer))]
    public class PELRETOUserControlBase : UserControl
    {
        /// <summary>
        /// Holds the service found through the current site. HookService subscribes to it and
        /// RemoveService unsubscribes from it.
        /// </summary>
        private IComponentChangeService _changeService;
        private IContainer components;
        /// <summary>
        /// The default section name is assigned by the field initializer before the constructor
        /// body runs. A designer-set value replaces it through ResourceSetName.
        /// </summary>
        private string _resourceSetName = StringDecoder.Decode("ᒾᓗᓌᓕᓊᓜᓜᓒᓏᓒᓎᓍᒻᓎᓜᓘᓞᓛᓌᓎᒼᓎᓝᒷᓊᓖᓎ");

        #region Constructors

        /// <summary>
        /// constructor for the usercontrolbase
        /// </summary>
        public PELRETOUserControlBase()
        {
            // Applies the designer-style setup, including wiring Load to OnControlLoaded.
            InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Exposes the ResourceSetName property
        /// </summary>
        [Browsable(true)]
        public string ResourceSetName
        {
            // Every DSEDictionary call in this class and the generated resource lookup use this
            // value as the section name.
            get { return _resourceSetName; }
            set { _resourceSetName = value; }
        }

        /// <summary>
        /// Hytches this controls event to the method on OnControlLoaded(object sender, EventArgs e)
        /// </summary>
        private void OnControlLoaded(object sender, EventArgs e)
        {
            // This is skipped in the designer so the design surface keeps the control's own
            // strings and hotkeys.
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
            // Handlers are detached only when disposing explicitly, so the change service no
            // longer calls into this disposed control.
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
        /// Detaches handlers through the current site, swaps the site, then attaches them to the
        /// new site's service. A null site leaves nothing hooked.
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
            // The service is re-fetched through the current site. Without a site, GetService
            // returns null and no handler is removed.
            _changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (_changeService != null)
            {

                // These delegates equal the ones added in HookService because they share the
                // target and the method, so each -= removes the matching subscription.
                _changeService.ComponentAdded -= new ComponentEventHandler(OnComponentAdded);
                _changeService.ComponentRemoved -= new ComponentEventHandler(OnComponentRemoved);
                _changeService.ComponentRename -= new ComponentRenameEventHandler(OnComponentRename);
                _changeService.ComponentChanged -= new ComponentChangedEventHandler(OnComponentChanged);

            }
        }

        /// <summary>
        /// Called only from the Site setter after _changeService is set, so each handler is added
        /// once per site.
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
            // Adding a control writes nothing here. Its keys are added by OnComponentChanged when
            // a localizable string is first given a non-default value.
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
        /// Deletes the dictionary entries of a Control removed in the designer. Events raised while
        /// the host is loading are ignored.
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
                    // The root control uses a fixed decoded key instead of its Name, the same
                    // prefix OnComponentChanged gives the root's properties.
                    if (e.Component == this)
                    {
                            componentName = StringDecoder.Decode("ᒍᓝᓑᓒᓜ");
                    }
                    else
                    {
                            componentName = ((Control)e.Component).Name;
                    }

                    // A failed removal is reported in a message box and not rethrown, so the
                    // designer's own removal goes ahead.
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
            // Keeps dictionary keys following a Control's name changes, except while the host is
            // loading.
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null)
            {
                if (host.Loading)
                {
                    //designer is loaded at run time
                }
                else if (e.Component is Control)
                {
                    // With no old name there is no key built from it in the dictionary, so the
                    // rename is skipped.
                    if (string.IsNullOrEmpty(e.OldName)) { return; }

                    //designer is loaded at design time
                    if (ReportIfDictionaryIsNotWriteable()) { return; }

                    try
                    {
                        // Passes old and new control names; the dictionary keys start with the
                        // control name, as built in OnComponentChanged.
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
                    // When the whole component is reported as changed, e.Member is null, prop is
                    // null and the event is rejected below.
                    PropertyDescriptor prop = e.Member as PropertyDescriptor;
                    Control component = e.Component as Control;
                    // Only Localizable string properties of Controls pass. For example, a Label's
                    // Text qualifies and its Location does not.
                    if (component != null
                        && (prop != null && prop.IsLocalizable) //process only localizable string properties
                        && prop.PropertyType == typeof(string)
                        && e.OldValue != e.NewValue)
                    {
                        if (ReportIfDictionaryIsNotWriteable()) { return; }
                        // The key is the owner name, a decoded separator and the property name. A
                        // label named titleLabel with a changed Text gives "titleLabel", the
                        // separator, then "Text".
                        string controlId = (component == this ? StringDecoder.Decode("ᒍᓝᓑᓒᓜ") : component.Name) + StringDecoder.Decode("ᒗ") + prop.Name;
                        string newVal = (String)e.NewValue;

                        // A non-default, valid value is stored. Any other value removes the key,
                        // so the dictionary keeps only values that differ from the control's own.
                        if (!DictionaryUtilities.IsDefaultPropertyValue(component, newVal)
                            && DictionaryUtilities.IsValidDictionaryValue(newVal))
                        {
                            // A null result from Find means no entry exists yet, so the value is
                            // added; otherwise the existing value is changed.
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
                            // For example, clearing a property back to its default removes its
                            // key.
                            try
                            {
                                DSEDictionary.RemoveProperty(ResourceSetName, controlId);
                            }
                            catch(Exception x)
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
            // Shows a message and returns true when the dictionary is read-only. Callers return on
            // true before any write.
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
        /// Designer-style setup that names the control and hooks Load to OnControlLoaded for every
        /// derived control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = StringDecoder.Decode("ᒭᒼᒮᒾᓜᓎᓛᒬᓘᓗᓝᓛᓘᓕᒫᓊᓜᓎ");
            this.Load += new EventHandler(OnControlLoaded);
            this.ResumeLayout(false);
        }
    }
}
