/*
 * Stores an optional right-to-left override per object. A missing entry reads as Inherit, true as
 * Yes and false as No. Setting Inherit removes the entry, and every set raises Changed
 * synchronously.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorsaTro.CommonGui.InfragisticsTweaks;


public class RTLInfo<T> where T : class
{
	//
	// Private data
	//
	private Dictionary<T, bool> _values;

	//
	// Public members
	//
	public event EventHandler<EventArgs>? Changed;

	public RTLInfo()
	{
		_values = new Dictionary<T, bool>();
	}

	public RightToLeft this[T column]
	{
		get
		{
			bool isRTL;
			if (_values.TryGetValue(column, out isRTL))
			{
				return isRTL ? RightToLeft.Yes : RightToLeft.No;
			}

			return RightToLeft.Inherit;
		}
		set
		{
			if (value == RightToLeft.Inherit)
			{
				_values.Remove(column);
			}
			else
			{
				// Any value other than Yes, such as No, is stored as false.
				_values[column] = value == RightToLeft.Yes;
			}
			TriggerValueChanged();
		}
	}

	//
	// Private members
	//
	private void TriggerValueChanged()
	{
		DorsaTro.PELRETOThreading.EventSource.TriggerSync(Changed, this, EventArgs.Empty);
	}
}
