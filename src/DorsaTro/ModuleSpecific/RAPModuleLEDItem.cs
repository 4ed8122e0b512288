/*
 * Holds one LED dictionary entry: its canonical value, its index, its description key and the
 * translated description, which is refreshed each time the key is set. Instances sort by
 * description, then canonical value, then index.
 */
namespace DorsaTro.ModuleSpecific {
    using DorsaTro.Internationalization.Resources;
    using System;

    /// <summary>
    /// An item that stores a RAP LED configuration dictionary item.
    /// </summary>

    public class RAPModuleLEDItem : IComparable<RAPModuleLEDItem> {
        private int canonicalValue;
        private int index;
        private string description;
        /// <summary>
        /// Description stays null until DescriptionKey is assigned, because only the key setter
        /// fills it.
        /// </summary>
        private string descriptionKey = string.Empty;
        
        //**********************
        // Properties
        //**********************

        public Int32 CanonicalValue {
            get { return canonicalValue; }
            set { canonicalValue = value; }
        }

        public Int32 Index {
            get { return index; }
            set { index = value; }
        }

        public string Description {
            get { return description; }
            private set { description = value; }
        }

        public string DescriptionKey {
            get { return descriptionKey; }
            set {
                descriptionKey = value;

                Description = PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }

        //**********************
        // Public Methods
        //**********************

        public int CompareTo(RAPModuleLEDItem other) {
            // Orders by Description, then CanonicalValue, then Index; returns 0 only when all three
            // are equal.
            int result = string.CompareOrdinal(this.Description, other.Description);

            if(result == 0) {
                result = this.CanonicalValue.CompareTo(other.CanonicalValue);
            }
            if(result == 0) {
                result = this.Index.CompareTo(other.Index);
            }

            return result;
        }

        public override string ToString() {
            // Returns the description, canonical value and index separated by tabs.
            return string.Format("{0}\t{1}\t{2}", Description, CanonicalValue, Index);
        }
    }
}
