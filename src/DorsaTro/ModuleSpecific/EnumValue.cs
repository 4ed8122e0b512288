/*
 * Holds one immutable member of an enumerated list: an integer value, a description, canonical and
 * replacement values, and key, category and comma-separated feature strings. The shorter
 * constructors fill in defaults and chain down to the full one. Two instances are equal when both
 * Value and Description match. The interface members expose Description, Category and Value as the
 * list ID.
 */
using System;
using System.Linq;

namespace DorsaTro.ModuleSpecific
{
	public class EnumValue : IEnumeratedListMember
	{
		public readonly string          DescriptionKey ;
		public readonly int             Value ;
		public readonly string          Description ;
		public readonly int             CanonicalValue ;
		public readonly int             ReplaceValue ;
		public readonly string          Category ;
		public readonly string          Features ;

		public EnumValue( string descriptionKey, int value, string description, int canonicalValue, int replaceValue, string category, string features )
		{
			// Empty or null key, category and features are stored as empty strings, so these
			// fields are never null after construction.
			DescriptionKey = string.IsNullOrEmpty( descriptionKey ) ? string.Empty : descriptionKey ;
			Value = value ;
			Description = description ;
			CanonicalValue = canonicalValue ;
			ReplaceValue = replaceValue ;
			Category = string.IsNullOrEmpty( category ) ? string.Empty : category ;
			Features = string.IsNullOrEmpty( features ) ? string.Empty : features ;
		}

		/// <summary>
		/// ReplaceValue defaults to Value here, and every shorter constructor routes through this
		/// one.
		/// </summary>
		public EnumValue( string descriptionKey, int value, string description, int canonicalValue, string category, string features ) : this( descriptionKey, value, description, canonicalValue, value, category, features )
		{
		}

		public EnumValue( string descriptionKey, int value, string description, int canonicalValue, string category ) : this( descriptionKey, value, description, canonicalValue, string.Empty, category )
		{
		}

		public EnumValue( string descriptionKey, int value, string description, int canonicalValue ) : this( descriptionKey, value, description, canonicalValue, string.Empty, string.Empty )
		{
		}

		public EnumValue( string descriptionKey, int value, string description ) : this( descriptionKey, value, description, value, string.Empty, string.Empty )
		{
		}

		public EnumValue( int value, string description ) : this( null, value, description, value, string.Empty, string.Empty )
		{
		}

		public override bool Equals( object obj )
		{
			if ( obj == null ) return false ;
			if ( object.ReferenceEquals( this, obj ) ) return true ;
			var other = obj as EnumValue ;
			if ( other == null ) return false ;
			return this == other ;
		}

		public static bool operator == ( EnumValue lhs, EnumValue rhs )
		{
			// Casting to object avoids calling this operator again and recursing.
			if ( (object)lhs == null )
			{
				return (object)rhs == null ;
			}
			else if ( (object)rhs == null )
			{
				return false ;
			}

			return lhs._Is( rhs ) ;
		}

		public static bool operator != ( EnumValue lhs, EnumValue rhs )
		{
			return !( lhs == rhs ) ;
		}

		/// <summary>
		/// Hashing only Description stays consistent with equality, since equal instances always
		/// share a Description.
		/// </summary>
		public sealed override int GetHashCode()
		{
			return Description.GetHashCode() ;
		}

		private bool _Is( EnumValue rhs )
		{
			return Value == rhs.Value && Description == rhs.Description ;
		}

		string IEnumeratedListMember.Description
		{
			get
			{
				return Description ;
			}
		}

		string IEnumeratedListMember.Category
		{
			get
			{
				return Category ;
			}
		}

		public bool Enabled
		{
			get
			{
				return true ;
			}
		}

		int IEnumeratedListMember.ID
		{
			get 
			{
				return Value ;
			}
		}

		public bool FeaturesContains( string feature )
		{
			// Matching is exact and case-sensitive with no trimming: with Features "a, b", "b" is
			// not found because the entry is " b".
			return Features.Split( new[] { ',' }, StringSplitOptions.RemoveEmptyEntries ).ToList().Contains( feature ) ;
		}
	}
}
