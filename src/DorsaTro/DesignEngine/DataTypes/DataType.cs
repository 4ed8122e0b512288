using System;
using DorsaTro.CommonGui;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Factories;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.DataTypes
{
    /*!
     * \brief
     * Base class for all user data types.
     * 
     * \remarks
     * Data types are funky in dynamic instantiation -- to make this
     * easier on inheritors and the programmer as a whole, they only
     * need override the un-implementated <c>FactoryConstruct</c> method
     * in each of their classes and it should all work. The structure of
     * this method is defined in the <c>DataType.FactoryClassType</c>
     * delegate.
     * 
     * This class and its descndants are immutable, with the exception of
     * the underlying Network. The underlying network can be replaced with
     * the method <c>UpdateNetwork</c>. An important part of making overall
     * functionality work when moved to a new network is to call
     * <c>FactoryConstruct</c> on the new network with the parameter
     * <c>alias</c> equal to the result of <c>Name</c> on the old network.
     */
	public abstract class DataType: IDynamicFactoryObject
    {

        #region Common Usage
        public delegate DataType FactoryClassType(Network network, string alias, AttributeList attributes, bool canSave);
		#endregion

		#region Abstract Members
		public abstract AttributeList FetchAttributeList ();
		public abstract string FriendlyTypeName { get; }
        public abstract bool IsConcrete { get; }
        public abstract DataType MakeConcrete ();
        public abstract DataType Intersection (DataType dataType);
        public abstract Network Network { get; }
        public abstract string Name { get; }
        public abstract string Alias { get; }
        public abstract void EditAttributes ();
        #endregion

        #region Change Management
        public event EventHandler<EventArgs> Changed;

        /// <summary>
        /// Handlers run synchronously through EventSource before this returns.
        /// </summary>
        protected void OnChanged ()
        {
            EventSource.TriggerSync<EventArgs> (Changed, this, EventArgs.Empty);
        }
        #endregion

        protected DataType ()
        {
        }
    }

    /*!
     * \brief
     * Implements the static interface of the class,
     * that is, the interface of objects of a single
     * type throughout all possible networks.
     */
    public abstract class DataType<Derived>: DataType
        where Derived : DataType<Derived>
    {
        #region Construction
        /// <summary>
        /// The alias must be non-empty for derived types, but this check runs only after the base
        /// constructor has already registered the instance. isInternal takes its value from
        /// canSave.
        /// </summary>
        protected DataType (string alias, Network network, bool hidden, bool canSave)
            : this (network, alias, hidden, canSave)
        {
			isInternal = canSave;
            if (string.IsNullOrEmpty (alias))
            {
                throw new DSEException ("Attempting to construct a "+
                    "data type with no alias.");
            }
        }
        /// <summary>
        /// Used by singleton types, which have an empty alias and are registered under the bare
        /// type name.
        /// </summary>
        internal DataType (Network network) : this (network, string.Empty, false, true)
            // The type should store itself
        {}
        DataType (Network network, string alias, bool hidden, bool canSave)
        {
            if (network == null) 
            {
                throw new DSEException ("Attempting to construct a data type"+
                    " with a null network object ... construction failed.");
            }
            theNetwork = network;
            theAlias = alias == null ? string.Empty : alias;

            // Registration must hand back this same object. If another instance already holds the
            // name, construction fails instead of making two types with one name.
            if (!hidden)
            {
                if (network.DataTypeFactory.RegisterDynamicInstance (
                        theAlias, this, canSave) != this)
                {
                    throw new DSEException ("An attempt"+
                        " to construct an {0} was made but a different"+
                        " instance with the same name already exists.",Name);
                }
            }
        }
        #endregion

        #region Type Management
        /// <summary>
        /// The default test compares attribute lists exactly, so attributes with the same values
        /// but a different count or value count as incompatible.
        /// </summary>
        protected virtual bool IsCompatibleWith (AttributeList attributes)
        {
            return AttributeList.AreIdentical (FetchAttributeList (), attributes);
        }
        public static Derived FindAndCheckExisting (Network network, string alias, AttributeList attributes)
        {
            Derived returnable = FindExisting (network, alias);

            if (returnable != null)
            {
                if (!returnable.IsCompatibleWith (attributes))
                {
                    throw new DSEException (
                        "An attempt was made to construct a type with alias {0}"
                            + ", but the existing type was found to be different than"
                            + " the proposed construction.", alias);
                }
            }

            return returnable;
        }
        /// <summary>
        /// The lookup is limited to the Derived type's friendly name, so aliases in different data
        /// types do not collide.
        /// </summary>
        public static Derived FindExisting(Network network, string alias)
        {
            string typeName = ((IObjectFactory<DataType>)network.DataTypeFactory).FriendlyNameFor(typeof(Derived));
            return network.DataTypeFactory.FindDynamicInstance(alias, typeName) as Derived;
        }
        #endregion

        #region Query Functions
        public bool IsInternalInstance
        {
            get
            {
                return isInternal;
            }
        }
        public sealed override string FriendlyTypeName
        {
            get
            {
                return FriendlyNetworkTypeName (Network);
            }
        }
        public static string FriendlyNetworkTypeName (Network network)
        {
            return ((IObjectFactory<DataType>)network.DataTypeFactory).FriendlyNameFor(typeof(Derived));
        }
        public sealed override string Alias
        {
            get
            {
                return theAlias;
            }
        }
        public sealed override Network Network
        {
            get
            {
                return theNetwork;
            }
        }
        public sealed override string Name
        {
            get
            {
                return CompoundName (Network, theAlias);
            }

        }
        /// <summary>
        /// For example, type name "Numeric" with alias "Range-1" gives "Numeric", then the
        /// splitter, then "Range-1". An empty alias gives just the type name.
        /// </summary>
        public static string CompoundName(Network network, string alias)
        {
            // First, get the type name
            string s = FriendlyNetworkTypeName(network);

            // Next, add the underlying alias
            if (!string.IsNullOrEmpty(alias))
            {
                s += DataTypeFactory.AliasSplitter + alias;
            }

            return s;
        }
        #endregion

        #region Dynamic Instantiation
        public static bool IsRegistered (Network network, string alias, NameType nameType)
        {
            return FindDynamicInstance (network, alias, nameType) != null;
        }

        public static Derived FindDynamicInstance(Network network, string alias, string friendlyTypeName)
        {
            return network.DataTypeFactory.FindDynamicInstance(alias, friendlyTypeName) as Derived;
        }

        /// <summary>
        /// AliasOnly qualifies the alias with this type's name. CompoundName expects the full name,
        /// as Name produces it.
        /// </summary>
        public static Derived FindDynamicInstance (Network network, string alias, NameType nameType)
        {
            switch (nameType)
            {
                case NameType.AliasOnly:
                    return network.DataTypeFactory.FindDynamicInstance (alias,
                        FriendlyNetworkTypeName (network)) as Derived;
                case NameType.CompoundName:
                    return network.DataTypeFactory.FindDynamicInstance (alias) as Derived;
                default:
                    throw new DSEException ("Unimplmenented name type.");
            }
        }
        #endregion

        #region Instance Data
        private readonly Network theNetwork;
        private readonly string theAlias;
        private readonly bool isInternal;
        #endregion
    }
}
