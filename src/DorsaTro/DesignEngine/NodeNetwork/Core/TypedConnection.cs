using System;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// Caches one value shared by both ports, so each side reads a clone and not the other side's
	/// instance.
	/// </summary>
	class TypedConnection<T0, T1> : Connection<TypedPort<T0, T1>>
		where T0 : DataType
		where T1 : DataValue<T1>
	{
		private T1 _cachedValue;
		private bool _initialized;

        public TypedConnection(TypedPort<T0, T1> port0, TypedPort<T0, T1> port1)
			:
			base(port0, port1)
		{
			// Both ports must know the connection before values can flow in either direction.
			Port0.RegisterConnection(this);
			Port1.RegisterConnection(this);
		}

		/// <summary>
		/// Is called only once by the RuntimePort to call back when the connection
		/// is created.
		/// </summary>
		internal void Initialize(TypedPort<T0, T1> portCallback, T1 initialValue)
		{
			// Only Port1, the inbound target, may initialize, and only once. SetValue refuses to
			// run until this has happened.
			if (portCallback != Port1)
			{
				throw new DorsaTro.Exceptions.DSEException("Internal error: couldn't register initial target port for connection.");
			}

			if (_initialized)
			{
				throw new DorsaTro.Exceptions.DSEException("Internal error: trying to register initial target port again.");
			}

			_initialized = true;

			// Cloned so that later changes to the caller's value don't alter the cache.
			_cachedValue = (T1)initialValue.Clone();
		}

		/// <summary>
		/// Gets the cached value in the connection. If called by Port we
		/// are sure that the value is non-null.
		/// </summary>
		internal T1 GetCachedValue()
		{
			return (T1)_cachedValue.Clone();
		}

		/// <summary>
		/// Perform a change to the value in the connection. 
		/// </summary>
		internal bool SetValue(TypedPort<T0, T1> callingPort, T1 value)
		{
			bool valueChanged = false;

			if (!_initialized)
			{
				throw new DorsaTro.Exceptions.DSEException("Cannot update port value before (inbound) connection is registered.");
			}

			// Equal values are ignored, so a push that comes back unchanged stops the cycle
			// between the two ports.
			if (!value.Equals(_cachedValue))
			{
				// The other side is resolved before the cache is updated; its push then reads the
				// new cached value.
				TypedPort<T0, T1> otherPort = OtherSideButCalledByUsOmitRecursion(callingPort);
				_cachedValue.AssignFrom(value);
				otherPort.DecidePushValue();
				valueChanged = true;
			}

			return valueChanged;
		}
	}
}
