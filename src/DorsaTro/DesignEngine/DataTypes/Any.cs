/*
 * Defines a non-concrete data type that is neutral under intersection: intersecting it with any
 * other type yields that other type. InstanceForNetwork forwards to the base class's Instance, and
 * the attributed FactoryConstruct builds a new Any only when PreConstructionCheck returns null.
 */
using DorsaTro.CommonGui;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.DataTypes
{
    /*!
     * \brief
     * Represent any type whatsoever.
     * 
     * \remarks
     * Singleton type to allow any type to be assigned to any data store,
     * amongst other things.
     */
    public sealed class Any : SingletonDataType<Any> 
	{
		#region Construction
		Any (Network network) : base (network)
		{
		}
        #endregion

        #region DataType Implementation
        public override DataType Intersection (DataType otherType)
		{
			// Returning the argument unchanged lets DataTypeList intersections keep the other type
			// as it is; a null argument comes back as null.
			return otherType;
		}
        public override bool IsConcrete
        {
            get
            {
                return false;
            }
        }
        #endregion

        protected override Any InstanceForNetwork(Network network)
        {
            return Instance(network);
        }

        #region Dynamic Factory Support
        [Attributes.DataTypeFactoryAttribute("Any")]
        public static DataType FactoryConstruct(Network network, string alias, AttributeList attributes, bool canSave)
        {
            DataType returnable = PreConstructionCheck(network, alias, attributes, canSave);

            if (returnable == null)
            {
                returnable = new Any(network);
            }

            return returnable;
        }
        #endregion
    }
}
