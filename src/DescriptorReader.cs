/*
 * Reads a device's bootloader and module descriptors over a USB control pipe on a thread-pool
 * thread, and notifies subscribers when at least one of them was filled. StartReading queues
 * ReadDescriptors, which creates fresh descriptor objects and reads the bootloader descriptor
 * first. The bootloader's version then decides which module request to send. Every read goes
 * through ReadDescriptor, which fills a descriptor only when the transfer status is zero. The
 * getters return null until ReadDescriptors has assigned the objects.
 */
using DorsaTro.Comms;
using DorsaTro.PELRETOThreading;
using Jungo.pelreto_usb_lib;
using System;
using System.Threading;

internal class DescriptorReader
{
    private readonly PELRETO_USB_Pipe pipe;
    private readonly uint transferOptions;
    private readonly uint timeout;
    private DorsaTro.Comms.ModuleDescriptor moduleDescriptor;
    private DorsaTro.Comms.BootloaderDescriptor bootloaderDescriptor;
    /// <summary>
    /// Eight-byte setup packets built in the constructor; index 6 holds the requested data length,
    /// which ReadDescriptor uses to size its buffer.
    /// </summary>
    private readonly byte[] legacyModuleDescriptorRequest;
    private readonly byte[] moduleDescriptorRequest;
    private readonly byte[] bootloaderDescriptorRequest;

    private event EventHandler<EventArgs> DescriptorRead;

    private void ReadDescriptor(IDescriptor descriptor, byte[] setupPacket)
    {
        // A packet of any other length is ignored and the descriptor is left untouched.
        if (setupPacket.Length == 8)
        {
            // Only the low length byte is used, so the buffer holds at most 255 bytes; the legacy
            // request (0x10) gives 16 bytes and the current one (0x18) gives 24.
            byte[] buffer = new byte[setupPacket[6]];
            uint bytesTransferred = 0;
            int result = (int) this.pipe.UsbPipeTransfer(true, this.transferOptions, buffer, (uint) buffer.Length, ref bytesTransferred, setupPacket, this.timeout);
            // Only a status of exactly 0 reaches AssignValues; every other status, including the
            // one value singled out here, leaves the descriptor as it was.
            if (result <= -1073741820)
            {
                if (result != -2147483644)
                {
                    return;
                }
            }
            else
            {
                if (result != 0)
                {
                    return;
                }
                descriptor.AssignValues(buffer);
            }
        }
    }

    private void ReadDescriptors(object state)
    {
        this.moduleDescriptor = new DorsaTro.Comms.ModuleDescriptor();
        this.bootloaderDescriptor = new DorsaTro.Comms.BootloaderDescriptor();
        this.ReadDescriptor(this.bootloaderDescriptor, this.bootloaderDescriptorRequest);
        if (this.bootloaderDescriptor.DescriptorRead)
        {
            // Bootloader versions 1.0 and 1.1 get the shorter legacy request, so 1.1 asks for 16
            // bytes, while 1.2, 2.0 or an unread bootloader asks for 24.
            if ((this.bootloaderDescriptor.SoftwareMajorVersionNumber == 1) && (this.bootloaderDescriptor.SoftwareMinorVersionNumber < 2))
            {
                this.ReadDescriptor(this.moduleDescriptor, this.legacyModuleDescriptorRequest);
            }
            else
            {
                this.ReadDescriptor(this.moduleDescriptor, this.moduleDescriptorRequest);
            }
        }
        else
        {
            this.ReadDescriptor(this.moduleDescriptor, this.moduleDescriptorRequest);
        }
        // TriggerSync is called on this pool thread; if neither read succeeded, no event is raised
        // and subscribers are never told.
        if (this.moduleDescriptor.DescriptorRead || this.bootloaderDescriptor.DescriptorRead)
        {
            DorsaTro.PELRETOThreading.EventSource.TriggerSync<EventArgs>(this.DescriptorRead, this, EventArgs.Empty);
        }
    }

    public DescriptorReader(PELRETO_USB_Pipe pipe, uint transferOptions, uint timeout)
    {
        this.legacyModuleDescriptorRequest = new byte[] { 0xc0, 0, 0, 0, 0, 0, 0x10, 0 };
        this.moduleDescriptorRequest = new byte[] { 0xc0, 0, 0, 0, 0, 0, 0x18, 0 };
        // 192 equals 0xc0, so this request differs from the module requests only in its second
        // byte, the request code in a USB setup packet, and in its length byte.
        this.bootloaderDescriptorRequest = new byte[] { 192, 1, 0, 0, 0, 0, 0x10, 0 };
        this.pipe = pipe;
        this.transferOptions = transferOptions;
        this.timeout = timeout;
    }

    public void StartReading()
    {
        // Returns at once; callers learn that reading has finished only through the DescriptorRead
        // handler.
        ThreadPool.QueueUserWorkItem(new WaitCallback(this.ReadDescriptors));
    }

    public void AddDescriptorReadHandler(EventHandler<EventArgs> handler)
    {
        this.DescriptorRead += handler;
    }

    public void RemoveDescriptorReadHandler(EventHandler<EventArgs> handler)
    {
        this.DescriptorRead -= handler;
    }

    public DorsaTro.Comms.ModuleDescriptor GetModuleDescriptor
    {
        get
        {
            return this.moduleDescriptor;
        }
    }

    public DorsaTro.Comms.BootloaderDescriptor GetBootLoaderDescriptor
    {
        get
        {
            return this.bootloaderDescriptor;
        }
    }
}
