/*
 * Pairs two design-time ports and registers itself on both through SetConnection, after rejecting
 * ports that are already connected. When the ports belong to different networks, it also
 * subscribes to each network's Disposed event through main-thread surrogates. When a disposal
 * arrives and both networks are UNLOADED, it disconnects and ignores any failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	internal class DesignTimeConnection : PortPairBase<DesigntimePort>
	{
		/// <summary>
		/// Constructor for a DesigntimeConnection. The main purpose is that it will automatically register itself with each of its ports.
		/// </summary>
		public DesignTimeConnection(DesigntimePort port1, DesigntimePort port2)
			: base(port1, port2)
		{
			if (port1.IsConnected || port2.IsConnected)
			{
				throw new DSEException(StringDecoder.Decode("ᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒉᓖᓊᓍᓎᒉᓋᓎᓝᓠᓎᓎᓗᒉᓙᓘᓛᓝᒑᓜᒒᒉᓠᓑᓒᓌᓑᒉᓊᓛᓎᒉᓊᓕᓛᓎᓊᓍᓢᒉᓌᓘᓗᓗᓎᓌᓝᓎᓍᒊ"));
			}
			// The Disposed subscription is made only for cross-network links, but Disconnect
			// removes handlers on both networks in every case.
			if (!ReferenceEquals(port1.Owner.Owner, port2.Owner.Owner))
			{
				// Subscribing for disposing of networks.
				port1.Owner.Owner.Disposed += EventSurrogate<EventArgs>.ForMainThread(networkDisposed);
				port2.Owner.Owner.Disposed += EventSurrogate<EventArgs>.ForMainThread(networkDisposed);
			}
			port1.SetConnection(this);
			port2.SetConnection(this);
		}

		public void Disconnect()
		{
			FirstPort.Owner.Owner.Disposed -= EventSurrogate<EventArgs>.ForMainThread(networkDisposed);
			SecondPort.Owner.Owner.Disposed -= EventSurrogate<EventArgs>.ForMainThread(networkDisposed);
			FirstPort.SetConnection(null);
			SecondPort.SetConnection(null);
		}

		private void networkDisposed(object sender, EventArgs args)
		{
			// If either network is still loaded, the link is kept.
			if (FirstPort.Network.State == NetworkState.UNLOADED &&
				SecondPort.Network.State == NetworkState.UNLOADED)
			{
				try
				{
					Disconnect();
				}
				catch
				{
				}
			}
		}
	}
}
