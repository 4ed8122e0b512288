using System;
using System.Collections.Generic;
using System.Text;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific
{
    /// <summary>
    /// Lookup entry for an output source, filled from one XML item; Description and Category are
    /// resolved from resource keys when the keys are set.
    /// </summary>
    public class OutputSourceLookup : IComparable<OutputSourceLookup>
    {
        private OutputSourceLookupType m_lookupType;
        private int m_canonicalValue;

        private int m_additionalID;
        private string m_features;
        private string m_additionalData;

        private string m_description;

        private string m_descriptionKey = string.Empty;

        public OutputSourceLookupType LookupType
        {
            get { return this.m_lookupType; }
            set { this.m_lookupType = value; }
        }

        public int CanonicalValue
        {
            get { return this.m_canonicalValue; }
            set { this.m_canonicalValue = value; }
        }

        public int AdditionalID
        {
            get { return this.m_additionalID; }
            set { this.m_additionalID = value; }
        }

        public string Features
        {
            get { return this.m_features; }
            set { this.m_features = value; }
        }

        public string AdditionalData
        {
            get { return this.m_additionalData; }
            set { this.m_additionalData = value; }
        }

        /// <summary>
        /// Gets the description
        /// </summary>
        /// <value>
        /// Description
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string Description
        {
            get { return this.m_description; }
            private set { this.m_description = value; }
        }

        /// <summary>
        /// Gets or sets the description key.
        /// </summary>
        /// <value>
        /// The description key.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string DescriptionKey
        {
            get { return this.m_descriptionKey; }
            set 
            {
                this.m_descriptionKey = value;
                // Description is re-resolved from the resources on every set, so it always follows
                // the current key; a key with no resource entry leaves whatever GetString returns
                // for it.
                this.Description = PELRETOResources.ModuleSpecificResources.GetString(this.m_descriptionKey);
            }
        }

        private string m_categoryKey = string.Empty;

        private string m_category;

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string Category
        {
            get { return this.m_category; }
            private set { this.m_category = value; }
        }

        /// <summary>
        /// Gets or sets the category key.
        /// </summary>
        /// <value>
        /// The category key.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string CategoryKey
        {
            get { return this.m_categoryKey; }
            set 
            {
                this.m_categoryKey = value;

                // Unlike Description, a missing resource gives an empty category rather than null,
                // so category comparisons and display never see null.
                this.Category = PELRETOResources.ModuleSpecificResources.GetString(value) ?? string.Empty;
            }
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// Positive number following the usual convention
        /// </returns>
        public Int32 CompareTo(OutputSourceLookup other)
        {
            // Entries are ordered field by field: LookupType, Description, CanonicalValue,
            // Category, Features, and finally AdditionalID.
            Int32 ret = Comparer<OutputSourceLookupType>.Default.Compare(this.LookupType, other.LookupType);

            if (ret == 0) ret = String.CompareOrdinal(this.Description, other.Description);
            if (ret == 0) ret = this.CanonicalValue.CompareTo(other.CanonicalValue);
            if (ret == 0) ret = String.CompareOrdinal(this.Category, other.Category);
            if (ret == 0) ret = String.CompareOrdinal(this.Features, other.Features);
            if (ret == 0)
            {
                // AdditionalData and the keys take no part in the comparison.
                ret = this.AdditionalID.CompareTo(other.AdditionalID);
            }

            return ret;
        }


        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="OutputSourceLookup"/> class.
        /// </summary>
        public OutputSourceLookup()
        {
        }

        /// <summary>
        /// Returns a String that represents the current object.
        /// </summary>
        /// <returns>
        /// A String that represents this object.
        /// </returns>
        public override string ToString()
        {
            // Features and AdditionalData are left out of this text.
            return String.Format("{0}, {1}, {2}, {3}, {4}",
                this.Description, this.LookupType, this.CanonicalValue, this.AdditionalID, this.Category);
        }
    }
}
