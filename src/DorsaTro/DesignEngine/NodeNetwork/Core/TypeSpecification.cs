/*
 * Defines the common base for type specifications, each wrapping one DataType and able to create
 * default values and runtime ports for it. MakeConcrete and Intersection both reduce their work to
 * the DataType and then ask the subclass for a specification matching the resulting data type.
 * Friendly names come from the owning network's type specification factory.
 */
using System;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public abstract class TypeSpecification
	{
		/* Data members */
		private readonly DataType dataType;

		/* Construction & Destruction */
		protected TypeSpecification(DataType dataType)
		{
			this.dataType = dataType;
		}

		/* Operations */
		public DataType DataType
		{
			get { return dataType; }
		}

		/// <summary>
		/// Returns this when the data type is already concrete or when DataType.MakeConcrete gives
		/// back the same object; only a different data type goes through MakeInstance.
		/// </summary>
		public virtual TypeSpecification MakeConcrete(Network network)
		{
			DataType subDataType = dataType;

			if (!subDataType.IsConcrete)
			{
				subDataType = subDataType.MakeConcrete();
			}
			return (!ReferenceEquals(subDataType, dataType)) ? MakeInstance(subDataType) : this;
		}

		public Boolean IntersectsWith(TypeSpecification other)
		{
			return Intersection(other) != null;
		}

		public Boolean IntersectsWithAny(System.Collections.Generic.IEnumerable<TypeSpecification> types)
		{
			
			Boolean intersects = false;

			// An empty sequence returns false.
			foreach (TypeSpecification type in types)
			{
				// Both directions are tried because a subclass's Intersection may accept only its
				// own kind of specification, so one direction can return null where the other does
				// not.
				if ((IntersectsWith(type)) || (type.IntersectsWith(this)))
				{
					intersects = true;
					break;
				}
			}

			return intersects;
		}

		public abstract System.Type DataValueType { get; }
		public abstract bool IsConcrete { get; }
		protected abstract TypeSpecification MakeInstance(DataType subDataType);
		public abstract TypeSpecification Intersection(TypeSpecification other);
		public abstract IDataValue CreateDefault();
		/// <summary>
		/// Used to build the runtime counterpart of a design-time port with this specification's
		/// value type.
		/// </summary>
		protected internal abstract RuntimePort CreatePort(DesigntimePort port, Direction InDirection, Connectivity Connectivity);

		public string FriendlyName
		{
			// Needs the data type to belong to a network, since the lookup goes through that
			// network's factory.
			get { return dataType.Network.TypeSpecFactory.FriendlyNameFor(this); }
		}
	}
}
