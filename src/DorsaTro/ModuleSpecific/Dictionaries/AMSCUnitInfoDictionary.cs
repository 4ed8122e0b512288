namespace DorsaTro.ModuleSpecific.Dictionaries {
    using System;
    using System.Xml.Linq;
    using System.Linq;
    using DorsaTro.Internationalization.Resources;

    public abstract class AMSCUnitInfoDictionary : DictionaryBase<UnitInfo> {
        
        //**********************
        // Constructors
        //**********************

        public AMSCUnitInfoDictionary(XElement category, string module, bool isMains, string defaultCategory, bool isSecondaryGroup) : base(category) {
            // Every component element below the category, at any depth, becomes a candidate entry.
            var items = from desc in category.Descendants(Strings.ComponentElement) select desc;

            foreach(XElement item in items) {
                bool displayItem = true;

                // Create the unit info
                UnitInfo info = new UnitInfo(defaultCategory);

                info.Canonical = (int)item.Attribute(Strings.CanonicalAttribute);
                // When there is no index attribute the canonical value is used as the dictionary
                // key.
                info.Index = (int?)item.Attribute(Strings.IndexAttribute) ?? info.Canonical;

                if(!isMains) {
                    // Non-mains modules take their text key from the display attribute; mains
                    // modules use the value attribute.
                    info.DescriptionKey = (string)item.Attribute(Strings.DisplayAttribute);

                    if(module == Strings.LegacyFirmwareModule && info.DescriptionKey == null) {
                        displayItem = false;       // Remove the legacy firmware enums from being displayed until their translatable text is updated.
                    }

                    // Only allow specific secondary group items to be shown.
                    if(isSecondaryGroup && displayItem) {
                        // A true flag hides the item, so only items without it, or with it set
                        // false, are shown for the secondary group.
                        string shouldDisplay = (string)item.Attribute(Strings.SecondaryGroupDisplay);               // If this is found, then a series of items exist that we should only display for a specific MSC device
                        bool displaySecondaryGroup;

                        // A flag that is missing or does not parse as a boolean leaves the item
                        // visible.
                        if(shouldDisplay != null && bool.TryParse(shouldDisplay, out displaySecondaryGroup)) {
                            displayItem = !displaySecondaryGroup;
                        }
                    }
                }
                else {
                    info.DescriptionKey = (string)item.Attribute(Strings.ValueAttribute);

                    if(module == Strings.LegacyFirmwareModule && info.DescriptionKey == null) {
                        displayItem = false;       // Remove the legacy firmware enums from being displayed until their translatable text is updated.
                    }
                }

                // This fallback runs after the legacy-firmware check, so a legacy item stays
                // hidden even when a description attribute supplies the key.
                if(info.DescriptionKey == null) {
                    info.DescriptionKey = (string)item.Attribute(Strings.DescriptionAttribute);
                }

                info.CategoryKey = (string)item.Attribute(Strings.CategoryAttribute);
                info.UnitName = (string)item.Attribute(Strings.NameAttribute);
                info.Features = (string)item.Attribute(Strings.SpecialFeaturesAttribute);

                // Hidden items are still fully parsed, so a bad canonical attribute throws even
                // for an item that will not be shown.
                if(displayItem) {
                    AddToDictionary(info.Index, info);
                    AddToTranslatableEnumDictionary(info.DescriptionKey, info.Index, info.Description, info.Canonical, info.Category, info.Features);
                }
            }

            // Runs once after all items are added, so it checks the completed dictionary.
            ValidateEnumDictionary();
        }
    }
}
