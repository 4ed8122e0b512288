/*
 * Two static factory methods, registered through DataTypeFactory attributes, build ordinary
 * numeric and enumerated data types by handing their arguments to the existing Numeric and
 * Enumeration factories. The abstract base overrides every DataType member shown to throw
 * NotSupportedException, so any member called on an instance of these classes throws; only the
 * static factories do work.
 */
using System;

using DorsaTro.Attributes;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.Exceptions;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public abstract class ModuleSpecificTypeBase : DorsaTro.DesignEngine.DataTypes.DataType
    {
        protected ModuleSpecificTypeBase() { }

        public override DorsaTro.Common.Persistence.AttributeList FetchAttributeList() { throw new NotSupportedException(); }

        public override string Alias { get { throw new NotSupportedException(); } }

        public override void EditAttributes() { throw new NotSupportedException(); }

        public override string FriendlyTypeName { get { throw new NotSupportedException(); } }

        public override DorsaTro.DesignEngine.DataTypes.DataType Intersection(DorsaTro.DesignEngine.DataTypes.DataType other) { throw new NotSupportedException(); }

        public override bool IsConcrete { get { throw new NotSupportedException(); } }

        public override DorsaTro.DesignEngine.DataTypes.DataType MakeConcrete() { throw new NotSupportedException(); }

        public override string Name { get { throw new NotSupportedException(); } }

        public override DorsaTro.DesignEngine.NodeNetwork.Core.Network Network { get { throw new NotSupportedException(); } }
    }

    public class ModuleSpecificTypes_Numeric : ModuleSpecificTypeBase
    {
        /// <summary>
        /// makeEmbedded is ignored: Numeric.FactoryConstruct always receives true for it, whatever
        /// the caller passed.
        /// </summary>
        [DataTypeFactory("**ModuleSpecific_Numeric")]
        public static DataType FactoryConstructMS(Network network, string alias, AttributeList attributes, bool makeEmbedded)
        {
            return Numeric.FactoryConstruct(network, alias, attributes, true);
        }
    }

    public class ModuleSpecificTypes_Enumeration : ModuleSpecificTypeBase
    {
        [DataTypeFactory("**ModuleSpecific_Enumerated")]
        public static DataType FactoryConstructMS(Network network, string alias, AttributeList attributes, bool makeEmbedded)
        {
            // As with the numeric factory, the caller's makeEmbedded is dropped and true is passed
            // on.
            return Enumeration.FactoryConstruct(network, alias, attributes, true);
        }
    }
}
