using System.ComponentModel;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// Concrete class representing an input or output of a node.
	/// </summary>
	public abstract class Port : IPort
	{
		/// <summary>
		/// Fixed at construction; a runtime port may later change its current direction, but this
		/// value stays.
		/// </summary>
		private readonly Direction _initialDirection;
		private readonly Node _owner;

        /// <summary>
        /// Returns the initial direction from which the port was created.
        /// </summary>       
		public Direction InitialDirection
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return _initialDirection; }
		}

		/// <summary>
		/// The owner is stored as given and never changes for the life of the port.
		/// </summary>
		protected Port(Node owner, Direction initialDirection)
		{
			_initialDirection = initialDirection;
			_owner = owner;
		}

		/// <summary>
		/// The node that contains (owns) the port.
		/// </summary>
		[Browsable(false)]
		public Node Owner
		{
			get { return _owner; }
		}
	}
}
