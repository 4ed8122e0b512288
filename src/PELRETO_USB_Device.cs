/*
 * Wraps a WinUSB device from the Nefarius library behind the read, write and descriptor calls the
 * rest of the program uses, and reports its pipes in Jungo pipe terms. The first IN pipe and first
 * OUT pipe found are kept for bulk transfers. Every transfer method catches any exception and
 * returns false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jungo.pelreto_usb_lib;
using Jungo.wdapi_dotnet;
using Nefarius.Drivers.WinUSB;
using System.Runtime.InteropServices;

/// <summary>
/// A class used to encapsulate the basic USB read/write functionality.
/// Also stores device info.
/// </summary>
[ComVisible(true)]
public class PELRETO_USB_Device : IDisposable
{
    #region private vars

    private Nefarius.Drivers.WinUSB.USBDevice m_Device;
    private USBPipe inPipe;
    private USBPipe outPipe;
    private const byte CONTROL_IN = 0xC0;
    private Nefarius.Drivers.WinUSB.USBDeviceInfo info;
    #endregion

    #region init
    public PELRETO_USB_Device(USBDevice device, USBDeviceInfo info)
    {
        m_Device = device;
        Info = info;
        // Either pipe is null if the device has none in that direction, in which case Read or
        // Write fails and returns false.
        inPipe = device.Pipes.Where(e => e.IsIn).FirstOrDefault();
        outPipe = device.Pipes.Where(e => e.IsOut).FirstOrDefault();
    }

    public void Dispose()
    {
        // Only the device is disposed, and a null device is skipped.
        m_Device?.Dispose();
    }
    #endregion

    /// <summary>
    /// The pipes the device has, as the Jungo pipe objects USBPortal assigns: bulk in, bulk out and
    /// the control pipe.
    /// </summary>
    public List<PELRETO_USB_Pipe> GetpPipesList()
    {
        List<PELRETO_USB_Pipe> pipes = new List<PELRETO_USB_Pipe>();
        if (inPipe != null)
            pipes.Add(new PELRETO_USB_Pipe(this, WDU_DIR.WDU_DIR_IN, USB_PIPE_TYPE.PIPE_TYPE_BULK));
        if (outPipe != null)
            pipes.Add(new PELRETO_USB_Pipe(this, WDU_DIR.WDU_DIR_OUT, USB_PIPE_TYPE.PIPE_TYPE_BULK));
        // The control pipe is always listed; the bulk pipes are listed only when they were found.
        pipes.Add(new PELRETO_USB_Pipe(this, WDU_DIR.WDU_DIR_IN_OUT, USB_PIPE_TYPE.PIPE_TYPE_CONTROL));
        return pipes;
    }

    /// <summary>
    /// Return a string identifying a description of this device. DorsaTro model name, Windows serial number, ect...
    /// </summary>
    public string DeviceDescription()
    {
        return Info.DeviceDescription;
    }

    #region Low Level Read/Write/Descriptor routines
    public bool Read(byte[] buffer, uint dwBuffSize, ref int dwBytesTransfered, uint timeOut)
    {
        bool retVal = false;
        try
        {
            // dwBytesTransfered is set only on success; on failure it keeps whatever value the
            // caller passed in.
            dwBytesTransfered = inPipe.Read(buffer, 0, (int)dwBuffSize);
            retVal = true;
        }
        catch { }

        return retVal;
    }

    public bool Write(byte[] buffer, int length, uint timeOut)
    {
        bool retVal = false;
        try
        {
            outPipe.Write(buffer, 0, length);
            retVal = true;
        }
        catch { }
        return retVal;
    }

    public bool ReadDescriptor(byte dType, byte dLength, byte[] buffer, uint timeOut)
    {
        bool retVal = false;
        try
        {
            // Sends a CONTROL_IN request with dType as the request code and zero value and index,
            // then copies dLength bytes into buffer; a shorter reply makes Array.Copy throw, and
            // the method returns false.
            Array.Copy(m_Device.ControlIn(CONTROL_IN, dType, 0, 0, dLength), buffer, dLength);
            retVal = true;
        }
        catch { }

        return retVal;
    }

    public Nefarius.Drivers.WinUSB.USBDeviceInfo Info
    {
        get 
        {
            return info; 
        }
        private set 
        {
            info = value; 
        }
    }
    #endregion
}
