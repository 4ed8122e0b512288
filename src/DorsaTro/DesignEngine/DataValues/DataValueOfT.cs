using System;

namespace DorsaTro.DesignEngine.DataValues
{
    /// <summary>
    /// A data value whose Clone, Lock and Unlock return its own concrete type.
    /// </summary>
    public abstract class DataValue<VT> : DataValue, IDataValue<VT> where VT : DataValue<VT>
    {
        public abstract VT Clone();

        public new VT Lock()
        {
            base.Lock();
            return (VT)this;
        }

        public new VT Unlock()
        {
            base.Unlock();
            return (VT)this;
        }
    }
}
