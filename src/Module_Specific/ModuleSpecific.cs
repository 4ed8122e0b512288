/*
 * Merges every manifest resource embedded in the executing assembly, each parsed as XML, under one
 * root element and returns the result as a single XDocument.
 */
using System.Xml.Linq;
using System.Reflection;


namespace Module_Specific
{
    public static class ModuleSpecific
    {
        public static XDocument FetchXML()
        {
                            
            XElement ModuleSpecificElement = new XElement("ModuleSpecificElement");
            XDocument doc = new XDocument(ModuleSpecificElement);                        
            // The executing assembly is the one containing this code, so only resources compiled
            // into this module are read.
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] resourceNames = assembly.GetManifestResourceNames();
            foreach (string file in resourceNames)
            {
   	    	    // Each resource must be well-formed XML, because Load throws on anything else and
   	    	    // the whole fetch then fails.
   	    	    XElement xml = XElement.Load(assembly.GetManifestResourceStream(file));
                ModuleSpecificElement.Add(xml); 
            }

            return doc;
        }  
    }
}
