/*
 * Implements a runtime port for values of type VT, which either forwards its work to a
 * RuntimePortStub or reads and writes through a single TypedConnection. When a stub is set, the
 * type spec, the current value and every setter come from the stub, and the connection methods do
 * nothing. Otherwise values reach the connection through two paths: SetInitialValue, only for Out
 * ports, and SetValueFromNode, which enforces locking rules and guards against recursive changes
 * with the reentrant flag it shares with ForceInPortChange. The overloads that take a Boolean pick
 * between these paths, true meaning the initial value. The connection field is set only through
 * ConnectionAlreadyMadeBy.
 */
using System;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.Exceptions;
using System.Diagnostics.CodeAnalysis;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public abstract class
	TypedPort<DT, VT>
	: RuntimePort
	, IPortStubbable
	where DT : DataType
	where VT : DataValue<VT>
	{
		/* Data members */
		private TypedConnection<DT, VT> connection = null;
		/// <summary>
		/// True while SetValueFromNode or ForceInPortChange is running on this port, so that a
		/// nested call can be detected.
		/// </summary>
		private bool reentrant = false;
		/// <summary>
		/// When non-null, the port works entirely through the stub.
		/// </summary>
		protected RuntimePortStub stub = null;

		/* Construction & Destruction */
		protected TypedPort(DesigntimePort port, Direction dir, Connectivity connectivity, TypeSpecification<DT, VT> type)
			: base(port, dir, type, connectivity)
		{
			/* Nothing extra needed just now. */
		}


		public bool HasStubValueSet
		{
			get
			{
				// Only valid on a stub port; stub is read here without a null check.
				return stub.HasStubValueSet;
			}
		}

		public bool IsStub
		{
			get { return UsingStub; }
		}


		/* Operations */
		private bool UsingStub
		{
			get
			{
				if (stub != null)
				{
					return true;
				}
				return false;
			}
		}

		public override TypeSpecification TypeSpec
		{
			get
			{
				if (IsStub)
				{
					// A stub's type spec takes precedence over the one given at construction.
					return stub.TypeSpec;
				}
				return base.TypeSpec;
			}
		}

		public VT Current
		{
			get
			{
				if (UsingStub)
				{
					// The as cast gives null if the stub holds a value of another type.
					return stub.CurrentValue as VT;
				}
				// Needs a connection; a non-stub port has to be connected before it is read.
				return connection.GetValue();
			}
		}

		public override IDataValue CurrentValue
		{
			get
			{
				return Current;
			}
		}

		
		public void SetValueFromNode(VT val, Boolean State)
		{
			// True takes the initial-value path; false takes the node-change path and its result
			// is discarded.
			if (State)
				SetInitialValue(val);
			else
				SetValueFromNode(val);
		}

		public void SetValueFromNode(IDataValue val, Boolean State)
		{
			if (State)
				SetInitialValue(val);
			else
				SetValueFromNode(val);
		}

		public void SetInitialValue(VT val)
		{
			if (UsingStub)
			{
				// The stub receives the result of val.Clone(), not val itself.
				stub.SetInitialValue((IDataValue)val.Clone());
				return;
			}
			// Only ports whose initial direction is Out accept an initial value.
			if (InitialDirection != Direction.Out)
			{
				throw new DSEException("Must specify dependencies for a JIT stub in the constructor.");
			}
			// While the owning node is active, this is allowed only after the owner's owner
			// reports its JIT dependencies as loaded.
			if ((Owner.State != NodeState.Inactive) && (!Owner.Owner.LoadedJITDependencies))
			{
				throw new DSEException("Can't set the initial value of an Out port inside AbsorbRuntimeLink.");
			}
			if (connection == null)
			{
				throw new DSEException("Out port hasn't been initialized.");
			}
			// Since the port is known to be Out at this point, a locked value is accepted only
			// when connectivity is Lockable or Fixed; any other connectivity with val.Locked
			// throws.
			if ((Connectivity != Core.Connectivity.Lockable) && !((Connectivity == Core.Connectivity.Fixed) && (InitialDirection == Direction.Out)) && val.Locked)
			{
				throw new DSEException("Attempt to lock Out port {0}.{1} but it is not declared as Lockable.", Owner.Name, DesignPort.Name);
			}
			
			this.connection.SetValue(this, val);
		}

		public override void SetInitialValue(IDataValue val)
		{
			// A direct cast, so a value that is not a VT throws InvalidCastException.
			VT v = (VT)val;
			SetInitialValue(v);
		}

		public bool SetValueFromNode(VT val)
		{
			if (UsingStub)
			{
				return stub.SetValueFromNode(val);
			}
			// A nested call on the same port is allowed only if the owner permits it or
			// IgnoreRecursiveValueChange is set.
			if (reentrant && !Owner.AllowRecursivePortChange(this) && !IgnoreRecursiveValueChange)
			{
				throw new DSEException("Setting this port value could result in an infinite loop.");
			}
			// For ports that are neither Lockable nor Fixed Out, the new value must be unlocked
			// and the current value must not be locked; reading Current here also requires a
			// connection.
			if (!((Connectivity == Core.Connectivity.Lockable)
					|| ((Connectivity == Core.Connectivity.Fixed) && (InitialDirection == Direction.Out))))
			{
				if (val.Locked)
				{
					throw new DSEException("Attempt to lock Out port {0}.{1} but it is not declared as Lockable.",
						Owner.Name, DesignPort.Name);
				}
				if (Current.Locked)
				{
					throw new DSEException("Attempting to set the value of locked port {0}.{1}. Unlock the old value first.",
						Owner.Name, DesignPort.Name);
				}
			}
			// The flag is set before calling the connection and cleared in finally, so an
			// exception does not leave the port marked as busy.
			reentrant = true;
			
			Boolean result;
			try
			{
				result = this.connection.SetValueFromOwner(this, val);

				// The first value set from the node switches the port to Out, and the call then
				// reports true whatever the connection returned.
				if (CurrentDirection != Direction.Out)
				{
					SetDirection(Direction.Out);
					result = true;
				}
			}
			finally
			{
				reentrant = false;
			}
			return result;
		}

		public override bool SetValueFromNode(IDataValue val)
		{
			if (UsingStub)
			{
				return stub.SetValueFromNode(val);
			}
			// Throws InvalidCastException if val is not a VT.
			VT cast = (VT)val;
			return SetValueFromNode(cast);
		}

		public override Boolean SetValue(IDataValue val, Boolean State)
		{
			// A stub port lets the stub handle both modes itself.
			if (UsingStub)
				return stub.SetValue(val, State);

			// The initial-value path always returns false.
			Boolean b = false;
			if (State)
				SetInitialValue(val);
			else
				b = SetValueFromNode(val);

			return b;
		}

		public Boolean SetValue(VT val, Boolean State)
		{
			if (UsingStub)
				return stub.SetValue(val, State);

			Boolean b = false;
			if (State)
				SetInitialValue(val);
			else
				b = SetValueFromNode(val);

			return b;
		}

		/// <summary>
		/// If this port is on an in "out" port of a macro, then this value
		/// must already be set, let's call it. Or, if we WANT it during
		/// the call, then we do this hack.
		/// </summary>
		internal void ForceInPortChange()
		{
			// A stub port ignores this request.
			if (UsingStub)
			{
				return;
			}
			// Only one forced change may run at a time; a call made while the port is already
			// inside a change throws.
			if (!reentrant)
			{
				reentrant = true;
				try
				{
					SetDirection(Direction.In);
					// When the owner is active it has to accept the change through
					// PortValueHasChanged, otherwise this throws.
					if ((Owner.State != NodeState.Inactive) && (!Owner.PortValueHasChanged(this)))
					{
						throw new DSEException("Forcing port to change values when SubNetwork does not know about it. Strange.");
					}
				}
				finally
				{
					reentrant = false;
				}
			}
			else
			{
				throw new DSEException("Bad macro state: !");
			}
		}

		internal void ConnectionAlreadyMadeBy(TypedConnection<DT, VT> connection)
		{
			if (UsingStub)
			{
				return;
			}
			// The parameter hides the field, so this check is on the incoming connection, not the
			// stored one.
			if (connection == null)
			{
				throw new DSEException("Nonexistent connection passed in from where we don't care to know.");
			}
			// Once JIT dependencies are loaded, a new connection replaces the old one instead of
			// throwing.
			if (!Owner.Owner.LoadedJITDependencies && this.connection != null)
			{
				throw new DSEException("Can only be connected one place at a time.");
			}
			this.connection = connection;
		}
		
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "DorsaTro.DesignEngine.NodeNetwork.Core.Connection`2<DT,VT>")]
		internal override void CreateConnectionTo(RuntimePort port)
		{
			if (UsingStub)
			{
				return;
			}
			TypedPort<DT, VT> otherPort = port as TypedPort<DT, VT>;

			if (otherPort == null)
			{
				throw new DSEException("False attempt to connect incompatible data types.");
			}
			// The new connection is not kept here; this port's field is set only when
			// ConnectionAlreadyMadeBy is called.
			new TypedConnection<DT, VT>(this, otherPort);
		}

		public static implicit operator TypedPort<DT, VT>(RuntimePortStub stub)
		{
			// Lets a RuntimePortStub be used wherever a TypedPort of these type arguments is
			// expected, by wrapping it in a TypedStub.
			return new TypedStub<DT, VT>(stub);
		}
	}
}
