/*
 * Gives one process-wide access point to Gencom devices reached over COM ports, modems, TCP/IP and
 * USB, and to firmware update devices. The private constructor builds one manager or scanner per
 * transport and subscribes to their added, removed and list-change events, re-raising each from
 * this object so callers subscribe in one place. The USB-backed managers exist only when building
 * the USB manager succeeds, so those fields may be null and each member that reads them checks
 * first. The device-list properties merge the per-transport lists into a fresh list on each read,
 * and Dispose releases the COM, modem, TCP/IP and USB managers.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Extensions;
using DorsaTro.PELRETOThreading;
using DorsaTro.Comms.CommsFactory;

namespace DorsaTro.Comms
{
	/// <summary>
	/// The CommsManager class is a singleton object that manages communications for Gencom devices connected to the PC.
	/// </summary>
	public class CommsManager : DeviceManagerBase, IDisposable
	{
		/// <summary>
		/// Set by the static field initializer, so it is non-null from first access; an exception
		/// escaping the constructor would surface as a TypeInitializationException instead.
		/// </summary>
		public static CommsManager Instance
		{
			get
			{
				return instance;
			}
		}

        /// <summary>
        /// True only when the USB manager was built and all three of its event subscriptions
        /// succeeded; when false, the bootloader and RS485 scanners were never created.
        /// </summary>
        public bool UsbDriversAvailable
        {
            get
            {
                return usbDriversAvailable;
            }
        }

		/// <summary>
		/// With false, as called from the finalizer, nothing is released.
		/// </summary>
		public void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Close all the communications resources open in the device managers
				comPortFactory.Dispose();
				modemFactory.Dispose();
				tcpIpFactory.Dispose();

                // Null when the UsbDeviceManager constructor threw.
                if (wdFactory != null)
                {
				    wdFactory.Dispose();					
                }
			}
		}

		~CommsManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Reads false when there is no USB manager, but setting in that state throws, so check
		/// UsbDriversAvailable before writing.
		/// </summary>
		public bool CheckForFirmwareUpdateDevices
		{
			get
			{
				bool state = false;
				if (wdFactory != null)
				{
					state = wdFactory.CheckForFirmwareUpdateDevices;					
				}

				return state;
			}
			set
			{
                if (wdFactory == null)
                {
                    throw new InvalidOperationException(
                            Messages.Error_Windriver_drivers_are_not_installed_and_or_the_950RT_DLL_cannot_be_loaded_so_Firmware_Update_DriverException_object_is_not_available);
                }
				wdFactory.CheckForFirmwareUpdateDevices = value;
            }
		}

		/// <summary>
		/// Returns null rather than an empty list when there is no USB manager.
		/// </summary>
		public IList<IGencomDevice> USBGencomDevices
		{
			get
			{
				IList<IGencomDevice> retVal = null;
				if (wdFactory != null)
				{
					retVal = wdFactory.GencomDevices;					
				}
				return retVal;
			}
		}

		public IList<IGencomDevice> COMPortGencomDevices
		{
			get
			{
				return comPortFactory.GencomDevices;
			}
		}

		public IList<IGencomDevice> ModemGencomDevices
		{
			get
			{
				return modemFactory.GencomDevices;
			}
		}

		public IList<IGencomDevice> TcpIpGencomDevices
		{
			get
			{
				return tcpIpFactory.GencomDevices;
			}
		}

		/// <summary>
		/// Builds a new list on every read, in the order COM port, USB, modem, TCP/IP, so adding to
		/// or removing from the result does not touch the factories; a missing USB manager
		/// contributes nothing.
		/// </summary>
		public IList<IGencomDevice> GencomDevices
		{
			get
			{
				var gencomDevices = new List<IGencomDevice>();

				foreach (var device in comPortFactory.GencomDevices)
				{
					gencomDevices.Add(device);
				}

				if (wdFactory != null)
				{
					foreach (var device in wdFactory.GencomDevices)
					{
						gencomDevices.Add(device);
					}					
				}

				foreach (var device in modemFactory.GencomDevices)
				{
					gencomDevices.Add(device);
				}

				foreach (var device in tcpIpFactory.GencomDevices)
				{
					gencomDevices.Add(device);
				}

				return gencomDevices;
			}
		}

		/// <summary>
		/// Same merge as GencomDevices, followed by the bootloader and RS485 scanners when they
		/// exist; with no USB drivers only the COM port, modem and TCP/IP entries can appear.
		/// </summary>
		public IList<IFirmwareUpdateDevice> FirmwareUpdateDevices
		{
			get
			{
				var updateDevices = new List<IFirmwareUpdateDevice>();

				foreach (var device in comPortFactory.FirmwareUpdateDevices)
				{
					updateDevices.Add(device);
				}

				if (wdFactory != null)
				{
					foreach (var device in wdFactory.FirmwareUpdateDevices)
					{
						updateDevices.Add(device);
					}					
				}

				foreach (var device in modemFactory.FirmwareUpdateDevices)
				{
					updateDevices.Add(device);
				}

				foreach (var device in tcpIpFactory.FirmwareUpdateDevices)
				{
					updateDevices.Add(device);
				}

				if (mxxxBootloaderFactory != null)
				{
					foreach (var device in mxxxBootloaderFactory.FirmwareUpdateDevices)
					{
						updateDevices.Add(device);
                    }
				}

                if (rs485FirmwareUpdateFactory != null)
                {
                    foreach (var device in rs485FirmwareUpdateFactory.FirmwareUpdateDevices)
                    {
                        updateDevices.Add(device);
                    }
                }
				return updateDevices;
			}
		}

		public IGencomDevice FindOrCreateTcpIpDevice(string ipAddress, int port, bool searchByHostName)
		{
			return tcpIpFactory.GetOrConnectDevice(ipAddress, port, searchByHostName);
		}

		/// <summary>
		/// Discards the returned device, so a null result from missing USB drivers goes unnoticed
		/// by the caller.
		/// </summary>
		public void CreateM0FirmwareUpdateDevice(ICommsChannel channel)
		{
			this.GetM0FirmwareUpdateDevice(channel);
        }

        /// <summary>
        /// Returns null when the bootloader connector was never created; otherwise connects with
        /// the value 2, where GetRS485FirmwareUpdateDevice passes 4 to the same connector.
        /// </summary>
        public IFirmwareUpdateDevice GetM0FirmwareUpdateDevice(ICommsChannel channel)
        {
            if (mxxxBootloaderFactory != null)
            {
                return mxxxBootloaderFactory.Connect(channel, 2);
            }

            return null;
        }

        public IFirmwareUpdateDevice GetRS485FirmwareUpdateDevice(ICommsChannel channel)
        {
            if (mxxxBootloaderFactory != null)
            {
                return mxxxBootloaderFactory.Connect(channel, 4);
            }

            return null;
        }

		public event EventHandler<EventArgs> DeviceListChange;

		public event EventHandler<DeviceEventArgs> DeviceRemoved;

		/// <summary>
		/// Each forwarding handler replaces the sender with this manager, so subscribers cannot
		/// tell from the sender which transport raised the event.
		/// </summary>
		void OnDeviceRemoved(object s, DeviceEventArgs e)
		{
			EventSource.Trigger(DeviceRemoved, this, e);
		}

        void OnDeviceListChange(object sender, EventArgs e)
        {
            if (DeviceListChange != null)
            {
                // The incoming arguments are discarded and a new EventArgs is passed on.
                DeviceListChange.TriggerSync(this, new EventArgs());
            }
        }

		public event EventHandler<DeviceEventArgs> DeviceAdded;
		
		void OnDeviceAdded(object s, DeviceEventArgs e)
		{
			EventSource.Trigger(DeviceAdded, this, e);
		}

		public event EventHandler<DeviceConnectionProgressArgs> ConnectionProgress;
		/// <summary>
		/// Fed only by the modem scanner, through the progress handler registered in the
		/// constructor.
		/// </summary>
		void OnConnectionProgress(object s, DeviceConnectionProgressArgs e)
		{
			if (ConnectionProgress != null)
			{
				ConnectionProgress.TriggerSync(this, e);
			}
		}

        private readonly bool usbDriversAvailable; 
		private readonly SerialGencomManager comPortFactory;
		private readonly UsbDeviceManager wdFactory;
		/// <summary>
		/// Not readonly, and null whenever the USB step failed, like rs485FirmwareUpdateFactory.
		/// </summary>
		private BootloaderConnector mxxxBootloaderFactory;
		private FirmwareDeviceScanner rs485FirmwareUpdateFactory;
        private readonly SerialDeviceScanner modemFactory;
        private readonly TcpGencomManager tcpIpFactory;
		private static CommsManager instance = new CommsManager();		

		/// <summary>
		/// Builds transports in a fixed order: modem scanner, COM port, TCP/IP, then USB; the USB
		/// step sits in a catch-all so any failure there leaves the other transports working.
		/// </summary>
		private CommsManager()
		{
            modemFactory = new SerialDeviceScanner();
            modemFactory.AddProgressHandler(EventSurrogate<DeviceConnectionProgressArgs>.For(new EventHandler<DeviceConnectionProgressArgs>(OnConnectionProgress)));

            comPortFactory = new SerialGencomManager();
            // Each handler is wrapped by EventSurrogate before subscribing; the same three events
            // are forwarded for every factory that raises them.
            comPortFactory.DeviceListChange += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(OnDeviceListChange));
            comPortFactory.DeviceRemoved += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceRemoved));
            comPortFactory.DeviceAdded += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceAdded));

            tcpIpFactory = new TcpGencomManager();
            tcpIpFactory.DeviceListChange += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(OnDeviceListChange));
            tcpIpFactory.DeviceRemoved += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceRemoved));
            tcpIpFactory.DeviceAdded += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceAdded));

            try
            {
                // If this constructor throws, wdFactory stays null; if a later subscription
                // throws, the field is set but usbDriversAvailable is still false.
                wdFactory = new UsbDeviceManager(1);
                wdFactory.DeviceListChange += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(OnDeviceListChange));
                wdFactory.DeviceRemoved += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceRemoved));
                wdFactory.DeviceAdded += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceAdded));
                usbDriversAvailable = true;
            }
            catch
            {
                usbDriversAvailable = false;
            }

            // Created only when the USB step succeeded; otherwise both stay null, so their members
            // return null or contribute nothing.
            if (usbDriversAvailable)
            {
                mxxxBootloaderFactory = new BootloaderConnector(1);
                mxxxBootloaderFactory.DeviceListChange += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(OnDeviceListChange));
                mxxxBootloaderFactory.DeviceRemoved += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceRemoved));
                mxxxBootloaderFactory.DeviceAdded += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceAdded));

                rs485FirmwareUpdateFactory = new FirmwareDeviceScanner();
                rs485FirmwareUpdateFactory.DeviceListChange += EventSurrogate<EventArgs>.For(new EventHandler<EventArgs>(OnDeviceListChange));
                rs485FirmwareUpdateFactory.DeviceRemoved += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceRemoved));
                rs485FirmwareUpdateFactory.DeviceAdded += EventSurrogate<DeviceEventArgs>.For(new EventHandler<DeviceEventArgs>(OnDeviceAdded));
            }

            // Runs last, after every transport has been created and wired.
            FirmwareUpdateDeviceFactory.Instance.Access();
		}		

		#region IDisposable Members

		/// <summary>
		/// Finalization is suppressed before disposing, so even if Dispose(true) throws, the
		/// finalizer will not run for this object.
		/// </summary>
		public void Dispose()
		{
		  GC.SuppressFinalize(this);
		  Dispose(true);
		}

		#endregion
	}
}
