/*
 * Creates nodes for a network from constructor delegates registered by factory name, each tagged
 * with a NodeFactoryAttribute. Rebuild and CreateNewNode both look up the delegate and its
 * attribute by name and call the delegate with the owning network. They then raise the static
 * ObsoleteNodeCreated event synchronously when the attribute is marked Obsolete. They differ only
 * in the attribute list they pass to the delegate.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	[AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
	public sealed class NodeFactoryAttribute : DorsaTro.Attributes.FactoryAttribute
	{
		private bool _noInitialAttributeDialog = false;
		public NodeFactoryAttribute(string friendlyName) : base(friendlyName)
		{
		}

		public bool NoInitialAttributeDialog
		{
			get { return _noInitialAttributeDialog; }
			set { _noInitialAttributeDialog = value; }
		}

        public override string ToString()
        {
            return FactoryFriendlyName;
        }

		private bool _obsolete;

		public bool Obsolete
		{
			get { return _obsolete; }
			set { _obsolete = value; }
		}
	}

	public class NodeFactory : FactoryBase<Node, NodeFactoryAttribute, NodeFactory.NodeConstructor>
	{
		/// <summary>
		/// Every registered constructor receives the owning network, the node's name and its
		/// attribute list, which may be null.
		/// </summary>
		public delegate Node NodeConstructor(Network owner, string name, AttributeList attributes);

		private Network _owner;

		/// <summary>
		/// Static, so a handler hears about obsolete nodes from every factory instance; the sender
		/// is the newly built node.
		/// </summary>
		public static event EventHandler<EventArgs> ObsoleteNodeCreated;

		public NodeFactory(Network owner, NodeFactory parent)
			: base(parent)
		{
			_owner = owner;
		}

		internal Node Rebuild(string name, string factoryName, AttributeList attributes)
		{
			NodeConstructor nc = ConstructorFor(factoryName);
			NodeFactoryAttribute attr = AttributeFor(factoryName);

			// A null list becomes an empty one, so a rebuilt node's constructor never receives
			// null.
			if (attributes == null)
			{
				attributes = new AttributeList();
			}

			Node n = nc(_owner, name, attributes);

            //Check whether the node is marked as obsolete.

			if (attr.Obsolete)
			{
				EventSource.TriggerSync<EventArgs>(ObsoleteNodeCreated, n, EventArgs.Empty);
			}

			return n;
		}

		public IEnumerable<string> RegisteredNodeAttributeNames
		{
			get { return ConstructorFriendlyNames; }
		}

		public Node CreateNewNode(string name, string constructorName)
		{
			NodeConstructor nc = ConstructorFor(constructorName);
			AttributeList al = null;
			NodeFactoryAttribute nfa = AttributeFor(constructorName);

			// The constructor receives null unless NoInitialAttributeDialog is set, in which case
			// it receives an empty list.
			if (nfa.NoInitialAttributeDialog)
			{
				al = new AttributeList();
			}

			Node n = nc(_owner, name, al);

            //Check whether the node is marked as obsolete.

			if (nfa.Obsolete)
			{
				EventSource.TriggerSync<EventArgs>(ObsoleteNodeCreated, n, EventArgs.Empty);
			}

			return n;
		}
	}
}
