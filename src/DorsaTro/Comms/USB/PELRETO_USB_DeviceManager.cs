using System;
using System.Collections.Generic;
using System.Linq;
using Jungo.wdapi_dotnet;

namespace DorsaTro.Comms.USB
{
	/// <summary>
	/// Manages the details of where the Jungo file gets named and the events which reveal whether a device has connected or disconnected.
	/// Make this class Com-Visible so that external programs can fetch the PELRETO WinUSB devices and utilise them.
	/// </summary>
	/// <remarks>
	/// The details are as follows.
	/// <para>(a) Manages the procedure which softwre has to follow to prepare for a device being connected.</para>
	/// <para>(b) Communicates disconnection and connection announcements.</para>
	/// <para>(c) Ensures that device objectsare retained until an associated disconnection is determined.</para>
	/// </remarks>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PELRETO_USB_DeviceManager
	{


		#region private fields

		/// <summary>
		/// Provides the identification string which the <see cref="Nefarius.Drivers.WinUSB.USBDevice"/> class uses to manage the device registration.
		/// </summary>
		readonly Guid m_GUID = new Guid(DorsaTro.Messages.USB.BootloaderToolsUSBClassGUID.Yes().Bootloader);

		/// <summary>
		/// Non-null exactly while devices are grabbed; DevicesGrabbed tests only this field.
		/// </summary>
		WdRegister m_WdRegister;

		/// <summary>
		/// Guarded by locking the list itself, since plug events arrive on listener threads while
		/// Grab and Release run on the caller's thread.
		/// </summary>
		List<PELRETO_USB_Device> m_Devices = new List<PELRETO_USB_Device>();

		EventHandler<JungoDeviceConnectionEventArgs> m_EV_DevConnect, m_EV_DevDisConnect;

		Nefarius.Utilities.DeviceManagement.PnP.DeviceNotificationListener m_DevNotifListener;

		#endregion


		/// <summary>
		/// Constructs a <see cref="PELRETO_USB_DeviceManager"/> object.
		/// </summary>
		public PELRETO_USB_DeviceManager()
		{
			// The listener reports both arrival and removal to one handler, which re-scans the
			// whole device list rather than trusting the event.
			m_DevNotifListener = new Nefarius.Utilities.DeviceManagement.PnP.DeviceNotificationListener();
			m_DevNotifListener.DeviceArrived += DeviceEventDetected;
			m_DevNotifListener.DeviceRemoved += DeviceEventDetected;

			// Listening starts at construction, but events are ignored until GrabDevices succeeds.
			StartNotificationListener();
		}


		/// <summary>
		/// Fired (and possibly observed) after a new device has connected.
		/// </summary>
		/// <remarks>
		/// Note that the event handler is invoked asynchronously.
		/// </remarks>
		public event EventHandler<JungoDeviceConnectionEventArgs> Connected
		{
			add
			{
				EventHandler<JungoDeviceConnectionEventArgs> ev = m_EV_DevConnect;
				EventHandler<JungoDeviceConnectionEventArgs> ev_cmp;

				// Lock-free subscribe: retry until the field still holds the value the new
				// combined delegate was built from, so a concurrent add or remove is never lost.
				do
				{
					ev_cmp = ev;
					EventHandler<JungoDeviceConnectionEventArgs> ev_new = (EventHandler<JungoDeviceConnectionEventArgs>)Delegate.Combine(ev_cmp, value);

					ev = System.Threading.Interlocked.CompareExchange(ref m_EV_DevConnect, ev_new, ev_cmp);
				}
				while(ev != ev_cmp);
			}
			remove
			{
				EventHandler<JungoDeviceConnectionEventArgs> ev = m_EV_DevConnect;
				EventHandler<JungoDeviceConnectionEventArgs> ev_cmp;

				do
				{
					ev_cmp = ev;
					EventHandler<JungoDeviceConnectionEventArgs> ev_new = (EventHandler<JungoDeviceConnectionEventArgs>)Delegate.Remove(ev_cmp, value);

					ev = System.Threading.Interlocked.CompareExchange(ref m_EV_DevConnect, ev_new, ev_cmp);
				}
				while(ev != ev_cmp);
			}
		}


		/// <summary>
		/// Fired (and possibly observed) after a device has been disconnected.
		/// </summary>
		/// <remarks>
		/// Note that the event handler is invoked asynchronously.
		/// </remarks>
		public event EventHandler<JungoDeviceConnectionEventArgs> DisConnected
		{
			add
			{
				EventHandler<JungoDeviceConnectionEventArgs> ev = m_EV_DevDisConnect;
				EventHandler<JungoDeviceConnectionEventArgs> ev_cmp;

				do
				{
					ev_cmp = ev;
					EventHandler<JungoDeviceConnectionEventArgs> ev_new = (EventHandler<JungoDeviceConnectionEventArgs>)Delegate.Combine(ev_cmp, value);

					ev = System.Threading.Interlocked.CompareExchange(ref m_EV_DevDisConnect, ev_new, ev_cmp);
				}
				while(ev != ev_cmp);
			}
			remove
			{
				EventHandler<JungoDeviceConnectionEventArgs> ev = m_EV_DevDisConnect;
				EventHandler<JungoDeviceConnectionEventArgs> ev_cmp;

				do
				{
					ev_cmp = ev;
					EventHandler<JungoDeviceConnectionEventArgs> ev_new = (EventHandler<JungoDeviceConnectionEventArgs>)Delegate.Remove(ev_cmp, value);

					ev = System.Threading.Interlocked.CompareExchange(ref m_EV_DevDisConnect, ev_new, ev_cmp);
				}
				while(ev != ev_cmp);
			}
		}


		/// <summary>
		/// Determines whether Jungo device access has been secured, by checking that the management of the device drivers has been claimed.
		/// </summary>
		public bool DevicesGrabbed
		{
			get
			{
				return (m_WdRegister != null);
			}
		}


		/// <summary>
		/// Generates notifications about all previously-notified Jungo devices being disconnected to the device manager system operating this system.
		/// </summary>
		/// <remarks>
		/// Does nothing at all when the Jungo devices are not already grabbed..
		/// </remarks>
		public void ReleaseDevices()
		{
			// Disconnect notices go out before deregistration so handlers still see every device
			// that was reported as connected.
			if(DevicesGrabbed)
			{
				ProcessUSBDisconnections();
				m_WdRegister.DeRegisterDeviceInterface();

				m_WdRegister = null;
			}
		}


		/// <summary>
		/// Secures Jungo device access, by registering the device interface.
		/// </summary>
		/// <returns>True only if Jungo devices can be expected.</returns>
		public bool GrabDevices()
		{
			if(!DevicesGrabbed)
			{
				m_WdRegister = new WdRegister();
				// On success an immediate scan reports devices already plugged in, since no
				// arrival event will come for them.
				if(m_WdRegister.RegisterDeviceInterface())
					ProcessDeviceEvent();
				else
				{
					// A failed registration is undone so that DevicesGrabbed stays false and a
					// later GrabDevices can retry.
					m_WdRegister.DeRegisterDeviceInterface();
					m_WdRegister = null;
				}
			}

			return DevicesGrabbed;
		}


		void ProcessUSBDisconnections()
		{
			lock(m_Devices)
			{
				foreach(PELRETO_USB_Device dev in m_Devices)
				{
					// BeginInvoke runs handlers on thread-pool threads; the device is disposed
					// straight after, so a handler may receive an already disposed device.
					if(m_EV_DevDisConnect != null)
						foreach(EventHandler<JungoDeviceConnectionEventArgs> h in m_EV_DevDisConnect.GetInvocationList())
							h.BeginInvoke(this, new JungoDeviceConnectionEventArgs(dev), null, null);

					dev.Dispose();
				}

				m_Devices.Clear();
			}
		}


		void StartNotificationListener()
		{

			m_DevNotifListener.StartListen(m_GUID);

			// Reaches into a private field of the listener so that its threads can be marked as
			// background threads, letting the process exit without stopping the listener.
			System.Reflection.FieldInfo info = typeof(Nefarius.Utilities.DeviceManagement.PnP.DeviceNotificationListener).GetField("_subClassListeners", System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic);

			foreach(object obj in (info.GetValue(m_DevNotifListener) as System.Collections.IEnumerable))
			{
				System.Type type = obj.GetType();
				System.Reflection.PropertyInfo prop = type.GetProperty("ListenerThread");


				(prop.GetValue(obj) as System.Threading.Thread).IsBackground = true;


			}

		}


		void DeviceEventDetected(Nefarius.Utilities.DeviceManagement.PnP.DeviceEventArgs e)
		{
			if(DevicesGrabbed)
				ProcessDeviceEvent();
		}

		void ProcessDeviceEvent()
		{
			bool badEvent = false;


			Nefarius.Drivers.WinUSB.USBDeviceInfo[] infos = Nefarius.Drivers.WinUSB.USBDevice.GetDevices(m_GUID);

			lock(m_Devices)
			{
				foreach(Nefarius.Drivers.WinUSB.USBDeviceInfo inf in infos)
				{
					// Devices are matched by info equality; one already tracked is not reopened.
					PELRETO_USB_Device dev = (from p in m_Devices
										  where p.Info == inf
										  select p).FirstOrDefault();

					if(dev == null)
					{

						try
						{
							// Opening can throw, for example when the device vanishes mid-scan;
							// the failure is noted and all devices are released after the lock is
							// left.
							dev = new PELRETO_USB_Device(new Nefarius.Drivers.WinUSB.USBDevice(inf), inf);

							m_Devices.Add(dev);

							if(m_EV_DevConnect != null)
								foreach(EventHandler<JungoDeviceConnectionEventArgs> h in m_EV_DevConnect.GetInvocationList())
									h.BeginInvoke(this, new JungoDeviceConnectionEventArgs(dev), null, null);
						}
						catch
						{
							badEvent = true;
						}
					}

				}



				// Iterates over a copy because entries are removed from the list inside the loop.
				PELRETO_USB_Device[] previousDevs = m_Devices.ToArray();

				foreach(PELRETO_USB_Device dev in previousDevs)
				{
					Nefarius.Drivers.WinUSB.USBDeviceInfo match = (from p in infos
																   where p == dev.Info
																   select p).FirstOrDefault();

					// A tracked device missing from the fresh enumeration has been unplugged.
					if(match == null)
					{
						m_Devices.Remove(dev);
						dev.Dispose();

						if(m_EV_DevDisConnect != null)
							foreach(EventHandler<JungoDeviceConnectionEventArgs> h in m_EV_DevDisConnect.GetInvocationList())
								h.BeginInvoke(this, new JungoDeviceConnectionEventArgs(dev), null, null);
					}
				}
			}


			// Called outside the lock; ReleaseDevices takes the same lock again.
			if(badEvent)
				ReleaseDevices();
		}
	}
}
