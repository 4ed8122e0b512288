/*
 * Adds typing to TypeSpecification by fixing the data type class DT and the value class VT.
 * DataValueType, IsConcrete and CreateDefault are derived from these, and Intersection works only
 * between specifications of the same DT and VT, mapping the intersected data type back to a
 * specification through the subclass's NetworkInstance.
 */
using System;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public abstract class TypeSpecification<DT, VT> : TypeSpecification
		where DT : DataType
		where VT : DataValue<VT>
	{
		protected TypeSpecification(DT type)
			: base(type)
		{
			// The null check runs after the base constructor has already stored the value, which
			// it does without dereferencing it.
			if (null == type)
			{
				throw new DSEException(@"Runtype cannot be null");
			}
		}

		public new DT DataType
		{
			// Returns null if the stored data type is not a DT.
			get { return base.DataType as DT; }
		}

		public override Type DataValueType
		{
			get { return typeof(VT); }
		}

		public override bool IsConcrete
		{
			get { return DataType.IsConcrete; }
		}

		public override IDataValue CreateDefault()
		{
			return CreateDefaultValue();
		}

		public abstract VT CreateDefaultValue();

		public override TypeSpecification Intersection(TypeSpecification other)
		{
			TypeSpecification result = null;
			// Any other pair of DT and VT fails this cast, so the result is null and the two are
			// treated as not intersecting.
			TypeSpecification<DT, VT> casted = other as TypeSpecification<DT, VT>;

			if (casted != null)
			{
				DT intersectedType = DataType.Intersection(casted.DataType) as DT;

				if (intersectedType != null)
				{
					// Null from DataType.Intersection means no common type, and the result stays
					// null.
					result = NetworkInstance(intersectedType);
				}
			}
			return result;
		}

		protected abstract TypeSpecification NetworkInstance(DT intersectedType);
	}
}
