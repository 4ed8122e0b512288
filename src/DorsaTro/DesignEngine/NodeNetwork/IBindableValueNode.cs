/*
 * Bindable node with styled value label text and a BindableValueChanged event.
 */
using System;

using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    public interface IBindableValueNode : IBindableNode
    {
        string ValueLabelText();
        string ValueLabelText(DisplayString style);
        event EventHandler<EventArgs> BindableValueChanged;
    }
}
