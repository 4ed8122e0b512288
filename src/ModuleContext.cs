using System;
using System.Collections.Generic;
using DorsaTro.Comms;
using DorsaTro.Comms.USB;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;

/// <summary>
/// The module connected over USB: which device it is, its firmware version (from its USB
/// descriptor) and the version registers read from it.
/// </summary>
public class ModuleContext
{
    private const byte UsbSlaveId = 10;

    private readonly IMainView mainView;
    private IGencomDevice device;
    private GenCommModule module;
    private ModuleInfoFetcher fetcher;
    private ModuleVersionInfo versionInfo = new ModuleVersionInfo();
    // Set while the firmware updater has the module; no version read is started then.
    private bool released;
    // The window's thread, which the fetcher and the module belong to; ReleaseModule() and
    // ReacquireModule() are called on the write thread and do their work here.
    private readonly ThreadBinder thread = new ThreadBinder();

    public ModuleContext(IMainView view)
    {
        mainView = view;
    }

    /// <summary>
    /// Picks up the USB module now listed by the comms manager, and reads its versions when it
    /// is a new one.
    /// </summary>
    public void DeterminHardwareIDs()
    {
        IList<IGencomDevice> usbDevices = CommsManager.Instance.USBGencomDevices;
        IGencomDevice found = (usbDevices != null && usbDevices.Count > 0) ? usbDevices[0] : null;
        if (found != device)
        {
            DropModule();
            device = found;
            versionInfo = new ModuleVersionInfo();
            if (device != null && !released)
            {
                StartFetch();
            }
        }
    }

    public bool ModuleIsConnected
    {
        get { return device != null; }
    }

    /// <summary>
    /// The identifier the module's USB descriptor gives, or 0 with no module.
    /// </summary>
    public ulong USBID
    {
        get
        {
            ModuleDescriptor descriptor = Descriptor;
            return descriptor == null ? 0 : descriptor.USBIdentifier;
        }
    }

    /// <summary>
    /// The module's firmware version, or an empty Version when it is not known.
    /// </summary>
    public Version GetFWVersion()
    {
        ModuleDescriptor descriptor = Descriptor;
        if (descriptor == null)
        {
            return new Version();
        }
        return new Version(descriptor.SoftwareMajorVersionNumber, descriptor.SoftwareMinorVersionNumber, descriptor.SoftwareBuildNumber);
    }

    /// <summary>
    /// The versions read from the module; not valid until the read has finished.
    /// </summary>
    public ModuleVersionInfo ModuleVersionInfo
    {
        get { return versionInfo; }
    }

    /// <summary>
    /// The Gencom module of the USB device, made when first asked for.
    /// </summary>
    public GenCommModule Module
    {
        get
        {
            if (module == null && device != null)
            {
                // Made on the window's thread, as its device event handlers are bound to the
                // thread that makes it and the write thread ends; the device may have gone by then.
                module = thread.Return<GenCommModule>(delegate() { return device == null ? null : GenCommModule.FindOrCreateModule(device, UsbSlaveId); }, true);
            }
            return module;
        }
    }

    /// <summary>
    /// Lets go of the module so that the firmware updater can take the device.
    /// </summary>
    public void ReleaseModule()
    {
        thread.Call(delegate()
        {
            released = true;
            DropModule();
        }, true);
    }

    /// <summary>
    /// Takes the module back after a write, and reads its versions again.
    /// </summary>
    public void ReacquireModule()
    {
        thread.Call(delegate()
        {
            released = false;
            device = null;
            DeterminHardwareIDs();
        }, true);
    }

    private ModuleDescriptor Descriptor
    {
        get
        {
            IUSBChannel channel = device == null ? null : device.Channel as IUSBChannel;
            return channel == null ? null : channel.GetModuleDescriptor;
        }
    }

    private void StartFetch()
    {
        fetcher = new ModuleInfoFetcher(Module);
        fetcher.Completed += EventSurrogate<ModuleInfoCompletedEventArgs>.For(new EventHandler<ModuleInfoCompletedEventArgs>(Fetcher_Completed));
        fetcher.Start();
    }

    private void Fetcher_Completed(object sender, ModuleInfoCompletedEventArgs e)
    {
        if (sender == fetcher && e.FinalState == ModuleInfoFetcher.State.Completed)
        {
            versionInfo = e.VersionInfo;
            mainView.ResetStatusText();
            mainView.UpdateButtons();
        }
    }

    private void DropModule()
    {
        if (fetcher != null)
        {
            fetcher.Stop();
            fetcher = null;
        }
        if (module != null)
        {
            module.Dispose();
            module = null;
        }
    }
}
