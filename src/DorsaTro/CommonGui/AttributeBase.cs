/*
 * Holds the caption, name and flags of one editable attribute and supplies a WinForms editor
 * control for it. The generic subclass builds that control through ConstructControl on the first
 * InitialisedControl call and caches it, so later calls return the same instance. Until that first
 * call the protected Control property is null, so subclasses must fall back to their stored values
 * whenever it is null.
 */
#region includes
using System;
#endregion

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// Base of all editable attributes
	/// </summary>
	public abstract class AttributeBase
	{
		/// <summary>
		/// Stores the values as given; the readonly flags cannot change after construction.
		/// </summary>
		protected AttributeBase(string caption, string attributeName, bool isEditable, bool persistToXML)
		{
			this.caption = caption;
			this.attributeName = attributeName;
			this.isEditable = isEditable;
			this.persistToXML = persistToXML;
		}

		/// <summary>
		/// Shorthand that sets persistToXML to true.
		/// </summary>
		protected AttributeBase(string caption, string attributeName, bool isEditable) :
			this(caption, attributeName, isEditable, true)
		{
		}

		internal abstract System.Windows.Forms.Control InitialisedControl();

		#region public properties
		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				this.caption = value;
				// Clearing LongCaption here keeps a long caption set for the old caption from
				// outliving a caption change.
				this.longCaption = null;
			}
		}

		public string LongCaption
		{
			get
			{
				return this.longCaption;
			}
			set
			{
				this.longCaption = value;
			}
		}

		public string AttributeName
		{
			get
			{
				return this.attributeName;
			}
			set
			{
				this.attributeName = value;
			}
		}

		public bool IsEditable
		{
			get
			{
				return this.isEditable;
			}
		}

		public bool PersistToXML
		{
			get
			{
				return this.persistToXML;
			}
		}

		public virtual string EditedValueErrorString
		{
			get
			{
				// No edit error by default; a subclass that validates input can override this.
				return null;
			}
		}

		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			set
			{
				this.isSelected = value;
			}
		}

		public virtual string AttributeValue
		{
			// Every subclass in this document overrides this getter to report its own stored or
			// edited value.
			get
			{
				return this.attributeValue;
			}
		}
		#endregion

		#region private class fields
		string caption;
		string longCaption;
		string attributeName;
		string attributeValue;
		readonly bool isEditable;
		readonly bool persistToXML;
		bool isSelected;
		#endregion
	}

	/// <summary>
	/// Attribute whose editor control is created on first use
	/// </summary>
	public abstract class AttributeBase<ControlType> : AttributeBase where ControlType : System.Windows.Forms.Control
	{
		protected AttributeBase(string caption, string attributeName, bool isEditable, bool persistToXML) :
			base(caption, attributeName, isEditable, persistToXML)
		{
		}

		protected AttributeBase(string caption, string attributeName, bool isEditable) :
			this(caption, attributeName, isEditable, true)
		{
		}

		protected abstract ControlType ConstructControl();

		/// <summary>
		/// Sealed so every subclass shares the same create-once caching; subclasses only supply
		/// ConstructControl.
		/// </summary>
		internal sealed override System.Windows.Forms.Control InitialisedControl()
		{
			if (this.control == null)
				this.control = ConstructControl();
			return this.control;
		}

		protected ControlType Control
		{
			get
			{
				// Null until InitialisedControl has run once.
				return this.control;
			}
		}

		#region private class fields
		ControlType control;
		#endregion
	}
}
