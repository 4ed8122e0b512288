/*
 * Builds TypeSpecification objects from a network and a type name through creation delegates typed
 * by TypeSpecFactoryAttribute; each instance belongs to one network and may be chained beneath a
 * parent factory.
 */
using DorsaTro.Attributes;
using DorsaTro.Common.Factories;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    internal class TypeSpecificationFactory : FactoryBase<TypeSpecification, TypeSpecFactoryAttribute, TypeSpecificationFactory.CreationDelegate>
    {
        public delegate TypeSpecification CreationDelegate(Network network, string typeName);

        private readonly Network m_network;

        #region Construcion

        /// <summary>
        /// The parent factory goes straight to the base constructor, and null is allowed there, as
        /// RuntimePortFactory shows.
        /// </summary>
        internal TypeSpecificationFactory(Network network, 
            TypeSpecificationFactory parentFactory
            ) : base(parentFactory)
        {
            m_network = network;
        }
        #endregion
    }
}
