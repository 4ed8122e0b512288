/*
 * Builds the AMSC coil list dictionary through the shared AMSCUnitInfoDictionary parsing and
 * supplies a default category text read from the module-specific resources.
 */
namespace DorsaTro.ModuleSpecific.Dictionaries {
    using DorsaTro.Internationalization.Resources;
    using System.Xml.Linq;

    /// <summary>
    /// The static default category is read once per type, before any constructor's base call uses
    /// it.
    /// </summary>
    public class AMSCCoilListDictionary : AMSCUnitInfoDictionary {
        //**********************
        // Constructors
        //**********************

        public AMSCCoilListDictionary(XElement category, string module, bool isMains, bool isSecondaryGroup) : base(category, module, isMains, defaultCategory, isSecondaryGroup) {
        }
		
        //**********************
        // Fields
        //**********************
        private static readonly string defaultCategory = PELRETOResources.ModuleSpecificResources.GetString(Strings.AMSCCoilListDefaultCategory);
    }
}
