/*
 * Adds a runtime-type constraint to a design-time port: each created runtime port must be an RType
 * or creation throws. The RuntimePort property hides the base one and returns RType. Under JIT
 * dependencies, a RuntimePortStub is converted by looking up RType's friendly name in
 * LinkPortDependencyTypeStore and invoking that name's registered constructor with the stub.
 */
using System.Diagnostics.CodeAnalysis;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public class DesigntimePort<RType> : DesigntimePort where RType : RuntimePort
	{
		public DesigntimePort
			(Node node, Direction initialDirection, string name, bool optional)
			: base(node, initialDirection, name, optional)
		{

		}

		public DesigntimePort(Node node, Direction initialDirection, string name)
			: this(node, initialDirection, name, false)
		{

		}

		protected override void ValidateRuntimePort(RuntimePort port)
		{
			base.ValidateRuntimePort(port);
			if (!(port is RType))
			{
				throw new DSEException(StringDecoder.Decode("ᒫᓊᓍᒉᓛᓞᓗᓝᓒᓖᓎᓙᓘᓛᓝᒉᓝᓢᓙᓎ"));
			}
		}
	    public new RType RuntimePort
	    {
	        get
	        {
				if (Owner.Owner.LoadedJITDependencies)
				{
					var port = base.RuntimePort;
					if (port is RuntimePortStub)
					{
						var stub = port as RuntimePortStub;
						var structName = LinkPortDependencyTypeStore.Instance.FriendlyNameFor(typeof(RType));
						return LinkPortDependencyTypeStore.Instance.ConstructorFor(structName).Invoke(stub) as RType;
					}
				}
                // Outside the stub case, the cast yields null if the runtime port is not an RType.
                return base.RuntimePort as RType;
	        }
	    }
	}

}
