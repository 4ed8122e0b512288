using System;

using System.Text;
using PELRETOResources = DorsaTro.Internationalization.Resources.PELRETOResources;

namespace DorsaTro.ModuleSpecific
{
    /// <summary>
    /// Describes a unit entry; Category falls back to the default category key given at
    /// construction when the category key has no resource entry.
    /// </summary>
    public class UnitInfo : IComparable<UnitInfo>
    {
        private string m_descriptionKey = string.Empty;

        private string m_categoryKey = string.Empty;

        private string m_defaultCategoryKey = string.Empty;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="UnitInfo"/> class.
        /// </summary>
        public UnitInfo()
        {
            this.m_descriptionKey = string.Empty;

            this.m_categoryKey = string.Empty;
            this.m_defaultCategoryKey = string.Empty;
        }


        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="UnitInfo"/> class.
        /// </summary>
        /// <param name="defaultCategoryKey">The default category key.</param>
        public UnitInfo(string defaultCategoryKey)
        {
            // Fields are reset first and the default category key then overwritten, so a null
            // argument leaves the default null rather than empty.
            this.m_descriptionKey = string.Empty;

            this.m_categoryKey = string.Empty;
            this.m_defaultCategoryKey = string.Empty;

            this.m_defaultCategoryKey = defaultCategoryKey;
        }

        private int m_index;
        private int m_canonical;
        private string m_features;
        private string m_replaces;
        private string m_description;
        private string m_category;

        private string m_unitName;
        private object m_tag;

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public int Index
        {
            get { return this.m_index; }
            set { this.m_index = value; }
        }


        /// <summary>
        /// Gets the canonical.
        /// </summary>
        /// <value>
        /// The canonical.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public int Canonical
        {
            get { return this.m_canonical; }
            set { this.m_canonical = value; }
        }

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <value>
        /// The features.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string Features
        {
            get { return this.m_features; }
            set { this.m_features = value; }
        }

        /// <summary>
        /// Gets the values this unit replaces, in the form "value,multiple;value,multiple".
        /// </summary>
        public string Replaces
        {
            get { return this.m_replaces; }
            set { this.m_replaces = value; }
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
            set {
                this.m_description = value;
            }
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
                // Setting the key overwrites any Description set directly, so when both are set,
                // the one set last wins.
                this.Description = PELRETOResources.ModuleSpecificResources.GetString(this.m_descriptionKey);
            }
        }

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

                // The fallback is the default category key itself, not a resource lookup of it;
                // with the parameterless constructor it is an empty string.
                this.Category = PELRETOResources.ModuleSpecificResources.GetString(value) ?? this.m_defaultCategoryKey;
            }
        }

        /// <summary>
        /// Gets the name of the unit.
        /// </summary>
        /// <value>
        /// The name of the unit.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public string UnitName
        {
            get { return this.m_unitName; }
            set { this.m_unitName = value; }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>
        /// The tag.
        /// </value>
        /// <remarks>
        /// Structured for INotationParsing
        /// </remarks>
        public object Tag
        {
            get { return this.m_tag; }
            set
            {
                this.m_tag = value;
            }
        }

        /// <summary>
        /// Compares to.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>Positive number following the usual convention</returns>
        public Int32 CompareTo(UnitInfo other)
        {
            // Returns 0 only when every compared field matches, and -1 otherwise in both
            // directions, so it tests equality and cannot be used for sorting.
            Int32 ret = -1;

            if (this.Index == other.Index &&
                this.Canonical == other.Canonical &&
                this.Description == other.Description &&
                this.UnitName == other.UnitName &&
                this.Category == other.Category &&
                this.Features == other.Features)
            {
                // Reference equality covers two null tags; otherwise Equals is called on this tag,
                // so a null tag against a non-null one stays -1.
                if ((this.Tag == other.Tag) ||
                    (this.Tag != null && this.Tag.Equals(other.Tag)))
                {
                    ret = 0;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns a String that represents the current object.
        /// </summary>
        /// <returns>
        /// A String that represents this object.
        /// </returns>
        public override string ToString()
        {
            return String.Format("{0}, {1}, {2}, {3}, {4}, {5}",
                this.Description, this.UnitName, this.Index, this.Canonical, this.Tag, this.Category);
        }
    }
}
