/*
 * Contract for a value that can be locked and unlocked, assigned from another value, cloned,
 * compared by value, and converted to and from text, with an event when its label changes.
 */
using System;

using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.DesignEngine.DataValues
{
    public interface IDataValue
    {
        bool Locked { get; set; }
        IDataValue Lock();
        IDataValue Unlock();
        IDataValue AssignFrom(IDataValue value);
        IDataValue BaseClone();
        bool IsValueEqualTo(IDataValue other);

        event EventHandler<EventArgs> ValueLabelChanged;

        string ToString(DisplayString style);
        void   SetFromString(string value);

    }
    /// <summary>
    /// The constraint ties VT to DataValue&lt;VT&gt;, so Clone, Lock and Unlock return that
    /// concrete type without a cast.
    /// </summary>
    public interface IDataValue<VT> : IDataValue where VT : DataValue<VT>
    {
        new VT Clone();
        new VT Lock();
        new VT Unlock();
    }
}
