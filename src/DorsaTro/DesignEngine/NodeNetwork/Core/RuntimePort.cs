/*
 * Base for ports used at run time, exposing a type specification, a connectivity and the
 * design-time port it is linked to. Values are set and read only through abstract members that
 * subclasses implement. The current direction can change only through SetDirection.
 */
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public abstract class RuntimePort : Port
	{
		private Direction _currentDirection;
		private readonly TypeSpecification _typeSpec;
		private readonly Connectivity _connectivity;
		private readonly DesigntimePort _designPort;

		public bool IgnoreRecursiveValueChange;

		public virtual TypeSpecification TypeSpec
		{
			get { return _typeSpec; }
		}

		public abstract IDataValue CurrentValue { get; }

		public Direction CurrentDirection
		{
			get { return _currentDirection; }
		}

		public Connectivity Connectivity
		{
			get { return _connectivity; }
		}

		public DesigntimePort DesignPort
		{
			get { return _designPort; }
		}

		public abstract void SetInitialValue(IDataValue dataValue);

		public abstract bool SetValueFromNode(DataValues.IDataValue dataValue);

		public abstract bool SetValue(DataValues.IDataValue dataValue, bool isUserEntered);

		/// <summary>
		/// Setting the current direction again does nothing, even on a Fixed port. An actual change
		/// on a Fixed port throws a DSEException naming the design port and its owning node.
		/// </summary>
		protected void SetDirection(Direction currentDirection)
		{
			if (currentDirection == CurrentDirection)
			{
				return;
			}

			if (this.Connectivity == Connectivity.Fixed)
			{
				throw new DorsaTro.Exceptions.DSEException("Could not change the direction of port '{0}' on node '{1}' because it is a fixed port.", _designPort.Name, Owner.Name);
			}

			this._currentDirection = currentDirection;
		}

		internal abstract void CreateConnectionTo(RuntimePort otherRuntimePort);
	}
}
