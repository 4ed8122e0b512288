/*
 * Keeps one shared factory, reached through Instance, whose creation delegates are typed by
 * RuntimePortFactoryAttribute and build a RuntimePort from a RuntimePortStub; everything else
 * comes from FactoryBase.
 */
using DorsaTro.Attributes;
using DorsaTro.Common.Factories;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    internal class RuntimePortFactory : FactoryBase<RuntimePort, RuntimePortFactoryAttribute, RuntimePortFactory.CreationDelegate>
    {
        public delegate RuntimePort CreationDelegate(RuntimePortStub stub);

        #region Instance Management
        public static RuntimePortFactory Instance
        {
            get { return _instance; }
        }
        private static RuntimePortFactory _instance = new RuntimePortFactory();

        /// <summary>
        /// Passes null to the base, where TypeSpecificationFactory passes a parent factory, so this
        /// factory is built without a parent.
        /// </summary>
        internal RuntimePortFactory()
            : base(null)
        {
        }
        #endregion
    }
}
