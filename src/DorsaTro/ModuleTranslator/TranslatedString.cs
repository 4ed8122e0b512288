/*
 * Holds one translated text together with a resource set name and a name, and gives value equality
 * over all three strings.
 */
namespace DorsaTro.ModuleTranslator
{
    public class TranslatedString
    {
        string resourceSetName;
        string name;
        string translation;

        public string ResourceSetName
        {
            get { return resourceSetName; }
            set { resourceSetName = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Translation
        {
            get { return translation; }
            set { translation = value; }
        }
        
        /// <summary>
        /// The resource set name and the name are both filled with LocalizedStrings.L(); the
        /// loaders in ModuleTranslatedStrings build every entry this way.
        /// </summary>
        public TranslatedString(string translation)
            : this(LocalizedStrings.L(), LocalizedStrings.L(), translation)
        {
        }

        public TranslatedString(string resourceSetName, string name, string translation)
        {
            ResourceSetName = resourceSetName;
            Name = name;
            Translation = translation;
        }

        /// <summary>
        /// Equality compares ResourceSetName, Name and Translation with string ==, so it is ordinal
        /// and case-sensitive; null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool ret = false;
            var o = obj as TranslatedString;
            if (o != null)
            {
                ret = (ResourceSetName == o.ResourceSetName) && (Translation == o.Translation) && (Name == o.Name);
            }
            return ret;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
