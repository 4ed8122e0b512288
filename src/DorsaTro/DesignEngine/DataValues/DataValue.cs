using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.PELRETOThreading;
namespace DorsaTro.DesignEngine.DataValues
{
    /// <summary>
    /// Common interface for a data value
    /// </summary>
    public abstract class DataValue : IDataValue
    {
        /// <summary>
        /// True if the value is being used by a get, false if a set
        /// </summary>
        private bool _locked;

        #region Events

        /// <summary>
        /// Occurs when value changed
        /// </summary>
        private EventHandler<EventArgs> valueChangedHandler;

        /// <summary>
        /// Occurs when [value changed].
        /// </summary>
        protected virtual event EventHandler<EventArgs> valueChanged
        {
            add
            {
                EventHandler<EventArgs> currentEvent;
                EventHandler<EventArgs> originalEvent;

                do
                {
                    // Read the current list, build a new one from it, and publish it only if no
                    // other thread replaced the field meanwhile; otherwise retry, so a concurrent
                    // subscribe is never lost.
                    originalEvent = this.valueChangedHandler;
                    currentEvent = (EventHandler<EventArgs>)System.Delegate.Combine(originalEvent, value);
                } while ((object)System.Threading.Interlocked.CompareExchange(ref this.valueChangedHandler, currentEvent, originalEvent) != (object)originalEvent);
            }
            remove
            {
                EventHandler<EventArgs> currentEvent;
                EventHandler<EventArgs> originalEvent;

                do
                {
                    originalEvent = this.valueChangedHandler;
                    // Same retry loop as add; removing a handler that was never added leaves the
                    // list unchanged.
                    currentEvent = (EventHandler<EventArgs>)System.Delegate.Remove(originalEvent, value);
                } while ((object)System.Threading.Interlocked.CompareExchange(ref this.valueChangedHandler, currentEvent, originalEvent) != (object)originalEvent);
            }
        }

        /// <summary>
        /// Occurs when [value label changed].
        /// </summary>
        public virtual event EventHandler<EventArgs> ValueLabelChanged
        {
            add
            {
                // Public subscribers are stored in the same field as the protected event, so one
                // raise reaches both.
                this.valueChanged += value;
            }
            remove
            {
                this.valueChanged -= value;
            }
        }
        #endregion

        /// <summary>
        /// Base class protected constructor
        /// </summary>
        protected DataValue() : base()
        {
            
        }

        /// <summary>
        /// [true if the value is being used by a get, false if a set]
        /// </summary>
        /// <value><c>true</c> if locked; otherwise, <c>false</c>.</value>
        public bool Locked
        {
            get { return this._locked; }
            set { this._locked = value; }
        }

        /// <summary>
        /// Locks this value for 'get' use.
        /// </summary>
        /// <returns>A reference to this object</returns>
        public IDataValue Lock()
        {
            // True marks this value for 'get' use; returning this allows chaining after the call.
            this.Locked = true;
            return this;
        }

        /// <summary>
        /// Unlocks this value for 'set' use.
        /// </summary>
        /// <returns>A reference to this object</returns>
        public IDataValue Unlock()
        {
            // False marks this value for 'set' use; returning this allows chaining after the call.
            this.Locked = false;
            return this;
        }

        /// <summary>
        /// Assigns the values from the value passed in.
        /// </summary>
        /// <param name="source">The value to assign from</param>
        /// <returns>A reference to this object</returns>
        ///
        /// <exception cref="System.ArgumentNullException">Thrown when source is null</exception>
        public virtual IDataValue AssignFrom(IDataValue source)
        {
            // A null source is rejected before any state on this object is touched.
            if (source == null) { throw new ArgumentNullException("source"); }

            // At this level only the lock flag is held, so it is the only thing copied.
            this._locked = source.Locked;

            return this;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current
        /// <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="groupSetting">
        /// Value that determins if this is a range value, the point value, or the fully detailed representation of the value.
        /// Each value type may have its own custom mappings, but the user should always be able to specify a text that represents a range of
        /// values, a text that represents a key point in that range, and a text that provides the full detail of the value
        /// </param>
        /// <returns>
        ///   A <see cref="T:System.String"/> that represents the current
        ///   <see cref="T:System.Object"/>.
        /// </returns>
        public virtual string ToString(DisplayString groupSetting)
        {
            // Range text is empty at this level; every other setting falls back to the plain
            // ToString().
            if (groupSetting == DisplayString.Range)
            {
                return string.Empty;
            }
            else
            {
                return this.ToString();
            }
        }

        /// <summary>
        /// Clones this object with no regard to the Locked state
        /// </summary>
        /// <returns>The locked state is not included in the cloning operation</returns>
        public abstract IDataValue BaseClone();

        /// <summary>
        /// Sets the value from its text form.
        /// </summary>
        public abstract void SetFromString(string value);

        /// <summary>
        /// Indicates whether the current object is equal to another object.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="value"/> parameter; otherwise, false.
        /// </returns>
        public abstract bool IsValueEqualTo(IDataValue value);

        /// <summary>
        /// Indicates whether the current object is equal to another object.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="value"/> parameter; otherwise, false.
        /// </returns>
        internal abstract bool IsValueEqualTo(DataValue value);

        /// <summary>
        /// Indicates whether this instance and a specified object are equal.
        /// </summary>
        /// <param name="obj">
        /// Another object to compare to.
        /// </param>
        /// <returns>
        /// true if <paramref name="obj"/> and this instance are the same type and represent the same value; otherwise, false.
        /// </returns>
        public override sealed bool Equals(object obj)
        {
            // An identical reference is equal without calling IsValueEqualTo.
            if ((object)this == (object)obj) { return true; }
            if ((object)obj == null) { return false; }

            DataValue v = obj as DataValue;
            // Objects that are not DataValue instances are never equal to this one.
            if ((object)v == null) { return false; }
            // Both sides have static type DataValue here, so this uses the operator below and the
            // internal IsValueEqualTo(DataValue) overload.
            return this == v;
        }

        /// <summary>
        /// Implements operator ==.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="v">The v.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(DataValue value, DataValue v)
        {
            bool retVal = false;

            // Two nulls compare equal; a null left side never equals a non-null right side.
            if ((object)value == null)
            {
                retVal = ((object)v == null);
            }
            else
            {
                // A non-null left side with a null right side still reaches IsValueEqualTo, so
                // overrides must accept a null argument.
                retVal = value.IsValueEqualTo(v);
            }
            return retVal;
        }

        /// <summary>
        /// Implements operator !=.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="v">The v.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(DataValue value, DataValue v)
        {
            // Defined as the negation of == so the two operators can never disagree.
            return !(value == v);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures such as a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public sealed override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Event Handlers

        /// <summary>
        /// Called when [property label changed].
        /// </summary>
        protected virtual void OnValueLabelChanged()
        {
            // The field is read once and that snapshot is passed on, so handlers added or removed
            // during the call do not affect it.
            EventSource.TriggerSync<EventArgs>(this.valueChangedHandler, this, null);
        }
        #endregion
    }
}
