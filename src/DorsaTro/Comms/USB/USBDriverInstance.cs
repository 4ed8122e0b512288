/*
 * Tracks USB devices reported by a device manager and exposes each one as a portal. Start creates
 * the manager, hooks its connect and disconnect events and grabs the devices; those events are
 * raised again through private events that wrap the Impl handlers with EventSurrogate. A newly
 * connected device becomes a portal in a temporary list until its module descriptor is read, then
 * moves to the connected list and DeviceConnected fires. Removal takes the portal out of whichever
 * list holds it, and only a connected portal is shut down and reported through DeviceRemoved.
 */
using System;
using System.Collections.Generic;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.Comms.USB
{
	public class USBDriverInstance : IDisposable
	{
		#region Fields

		private readonly List<USBPortal> _connectedPortals;
		/// <summary>
		/// Portals whose module descriptor has not been read yet; subscribers are not told about
		/// them.
		/// </summary>
		private readonly List<USBPortal> _tempPortals;
		private readonly ushort _vendorID;
		private readonly ThreadChecker _threadChecker;
		private PELRETO_USB_DeviceManager _manager;

		#endregion

		public event EventHandler<USBDeviceConnectionEventArgs> DeviceConnected;

		public event EventHandler<USBDeviceConnectionEventArgs> DeviceRemoved;

		private event EventHandler<JungoDeviceConnectionEventArgs> _jungoDeviceConnected;
		private event EventHandler<JungoDeviceConnectionEventArgs> _jungoDeviceRemoved;

		/// <summary>
		/// Releases devices only if Start has created the manager; the manager field is left set
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			if (this._manager != null)
				this._manager.ReleaseDevices();
		}

		public void Start()
		{
			this._threadChecker.Check();
			// Start may succeed only once per instance, and this check sits outside the try so its
			// message is not replaced by the generic one below.
			if (this._manager != null)
				throw new DSEException("Manager has already been started.");
			try
			{
				this._manager = new PELRETO_USB_DeviceManager();
				this._manager.Connected += (sender, e) => this.OnJungoDeviceConnected(e.EventParameter);
				this._manager.DisConnected += (sender, e) => this.OnJungoDeviceRemoved(e.EventParameter);
				if (!this._manager.GrabDevices())
					throw new DSEException("The USB devices could not be grabbed.");
			}
			catch (Exception)
			{
				// Any failure inside the try, including GrabDevices returning false, surfaces as
				// this one message.
				throw new DSEException("Error initializing the USB driver.");
			}
		}

		private void OnJungoDeviceConnected(PELRETO_USB_Device device)
		{
			EventSource.Trigger(this._jungoDeviceConnected, this, new JungoDeviceConnectionEventArgs(device));
		}

		private void OnJungoDeviceRemoved(PELRETO_USB_Device device)
		{
			EventSource.Trigger(this._jungoDeviceRemoved, this, new JungoDeviceConnectionEventArgs(device));
		}

		private void OnJungoDeviceRemovedImpl(PELRETO_USB_Device device)
		{
			bool found = false;
			foreach (USBPortal portal in this._connectedPortals)
			{
				if (portal.IsJungoDevice(device))
				{
					this._connectedPortals.Remove(portal);
					portal.Shutdown();
					EventSource.Trigger(this.DeviceRemoved, this, new USBDeviceConnectionEventArgs(portal));
					found = true;
					// Leaving the loop right after Remove stops it from enumerating a list that
					// has just changed.
					break;
				}
			}
			foreach (USBPortal portal in this._tempPortals)
			{
				if (portal.IsJungoDevice(device))
				{
					this._tempPortals.Remove(portal);
					found = true;
					break;
				}
			}
			// A device found in neither list is reported as an error rather than ignored.
			if (!found)
				throw new DSEException("Unknown USB device disconnected: " + device.DeviceDescription());
		}

		private void OnJungoDeviceConnectedImpl(object sender, JungoDeviceConnectionEventArgs e)
		{
			this._threadChecker.Check();
			USBPortal portal = new USBPortal(e.EventParameter);
			this._tempPortals.Add(portal);
			portal.ModuleDescriptorAvailable += EventSurrogate<EventArgs>.For(this.OnPortalDescriptorRead);
			portal.ReadModuleDescriptor();
		}

		private void OnJungoDeviceRemovedImpl(object sender, JungoDeviceConnectionEventArgs e)
		{
			this._threadChecker.Check();
			this.OnJungoDeviceRemovedImpl(e.EventParameter);
		}

		private void OnPortalDescriptorRead(object sender, EventArgs e)
		{
			this._threadChecker.Check();
			USBPortal portal = sender as USBPortal;
			if (portal != null)
			{
				// A portal removed before its descriptor arrived is no longer in the temporary
				// list, so no DeviceConnected is raised for it.
				if (this._tempPortals.Contains(portal))
				{
					this._tempPortals.Remove(portal);
					this._connectedPortals.Add(portal);
					EventSource.Trigger(this.DeviceConnected, this, new USBDeviceConnectionEventArgs(portal));
				}
			}
			else
				throw new DSEException("OnPortalDescriptorRead may only be called by USBPortals.");
		}

		#region Constructors

		public USBDriverInstance(ushort vendorID)
		{
			// The private events start out holding the Impl handlers, so manager callbacks reach
			// them with no outside subscriber.
			this._jungoDeviceConnected = EventSurrogate<JungoDeviceConnectionEventArgs>.For(this.OnJungoDeviceConnectedImpl);
			this._jungoDeviceRemoved = EventSurrogate<JungoDeviceConnectionEventArgs>.For(this.OnJungoDeviceRemovedImpl);
			this._vendorID = vendorID;
			this._threadChecker = new ThreadChecker();
			this._tempPortals = new List<USBPortal>();
			this._connectedPortals = new PortalList();
		}

		#endregion
	}

	internal class PortalList : List<USBPortal> { }
}
