/*
 * Builds the MSC control message dictionary through UnitInfoDictionary, passing it a true flag and
 * a default category read from the module-specific resources.
 */
namespace DorsaTro.ModuleSpecific.Dictionaries {
    using DorsaTro.Internationalization.Resources;
    using System.Xml.Linq;

    /// <summary>
    /// The default category is initialized before the base call reads it.
    /// </summary>
    public class MSCControlMessageDictionary : UnitInfoDictionary {
        //**********************
        // Constructors
        //**********************

        public MSCControlMessageDictionary(XElement category) : base(category, true, defaultCategory) {
        }
		
        //**********************
        // Fields
        //**********************
        private static readonly string defaultCategory = PELRETOResources.ModuleSpecificResources.GetString(Strings.MSCControlMessagesDefaultCategory);
    }
}
