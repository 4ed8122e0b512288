/*
 * Bindable value node that exposes items of type T, a settable selected item and a
 * CollectionChanged event.
 */
using System;
using System.Collections.Generic;

using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    public interface IEnumeratedListProvider<T> : IBindableValueNode
    {
        event EventHandler<EventArgs> CollectionChanged;
        T Selected { get; set; }
        IEnumerable<T> Items { get; }
    }
}
