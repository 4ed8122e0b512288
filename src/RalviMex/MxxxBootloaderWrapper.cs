/*
 * Exposes MxxxBootloader.dll to C# through Cdecl P/Invoke declarations, enums for its codes, and a
 * few stream-based helpers. InitCAN fills the MXXHandle that most entry points take, and
 * FindDevice fills the DeviceHandle that ProgramPackage takes with it. The helpers load a whole
 * stream into a byte array before calling the native Write. Verify sends a 10-byte address, size
 * and CRC record instead of the data. One progress delegate is kept in a static field shared by
 * all callers.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace RalviMex
{

    public class  MxxxBootloaderWrapper 
    {
		/// <summary>
		/// MXXX_ERR_OK is 0, and the other members run consecutively from 65536 (0x10000) up to
		/// 65553.
		/// </summary>
		public enum   	MXXX_Error :uint
		{
			MXXX_ERR_OK							= 0,
			MXXX_ERR_FAILED						= 65536,
			MXXX_ERR_INIT						= 65537,
			MXXX_ERR_PARAM						= 65538,
			MXXX_ERR_TIMEOUT					= 65539,
			MXXX_ERR_NAK						= 65540,
			MXXX_ERR_MEMORY  					= 65541,
			MXXX_ERR_UNSUPPORTED				= 65542,
			MXXX_ERR_UNKNOWN_RESPONSE			= 65543,
			MXXX_ERR_FILE_OPEN					= 65544,
			MXXX_ERR_FILE_READ					= 65545,
			MXXX_ERR_VERIFY						= 65546,
			MXXX_ERR_INVALID_PACKAGE			= 65547,
			MXXX_ERR_INVALID_IMAGE				= 65548,
			MXXX_ERR_INVALID_DEVICE_PACKAGE		= 65549,
			MXXX_ERR_ABORTED					= 65550,
			WARNING_ALREADY_INIT				= 65551,
			ERROR_NO_DATA						= 65552,
			USBCAN_BOOTLOADER					= 65553,

		};


		public enum CANHardware : int
		{
			CANHW_PCAN_USB0					= 0,
			KVaser							= 1,
		};


    	public enum DeviceType : int
    	{
		    M240				     			= 0,
		    E050						        = 1,
		    PELRETO8610					        = 2,
	    };

		public enum ProgressType : int
		{
		    PROGRESS_TYPE_NONE		= 0,
		    PROGRESS_TYPE_ERASE		= 1,
		    PROGRESS_TYPE_PROGRAM	= 2,
		    PROGRESS_TYPE_VERIFY	= 3,
		    PROGRESS_TYPE_JUMP		= 4
		};
	            
		/// <summary>
		/// Opaque wrapper around the native pointer that InitCAN fills; its one private field is
		/// never read here, so the struct is only passed back by value.
		/// </summary>
		public struct MXXHandle
		{
			private IntPtr handle;
		}
            

    	/// <summary>
    	/// Same opaque pattern for the device that FindDevice fills and ProgramPackage takes.
    	/// </summary>
    	public struct DeviceHandle
    	{
	        IntPtr pDevice;
    	}


    	/// <summary>
    	/// Marked Cdecl so the function pointer marshaled for this delegate uses the same
    	/// convention as the imported functions.
    	/// </summary>
    	[UnmanagedFunctionPointer(CallingConvention.Cdecl)] public  delegate void ProgressCallback(ProgressType type, uint uProgress, int CustomData);
    	/// <summary>
    	/// Keeps a managed reference to the registered callback so the garbage collector does not
    	/// reclaim the delegate while native code holds its pointer; only one is held, so a new
    	/// registration drops the old one.
    	/// </summary>
    	private static ProgressCallback myProgressFunction;

        [DllImport("MxxxBootloader.dll",  EntryPoint = "GetDLLVersion" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error GetDLLVersion(out ushort major, out ushort minor);
	
        [DllImport("MxxxBootloader.dll",  EntryPoint = "InitCAN" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error InitCAN(out MXXHandle phMxx,DeviceType DeviceType, CANHardware Hardware);

        /// <summary>
        /// Private, so callers go through RegisterProgress, which stores the delegate first.
        /// </summary>
        [DllImport("MxxxBootloader.dll", EntryPoint = "RegisterProgressCallback" , CallingConvention=CallingConvention.Cdecl)]
        private static extern MXXX_Error RegisterProgressCallback(MXXHandle hMxx, ProgressCallback pProgressCallback, int CustomData);

        [DllImport("MxxxBootloader.dll", EntryPoint = "FindDevice" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error FindDevice(MXXHandle hMxx, out DeviceHandle  phDevice);

        [DllImport("MxxxBootloader.dll",  EntryPoint = "ProgramPackage" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error ProgramPackage(MXXHandle hMxx,DeviceHandle hDevice, string szPackageFile);

        [DllImport("MxxxBootloader.dll", EntryPoint = "DeInit" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error DeInit(MXXHandle hMxx);

        [DllImport("MxxxBootloader.dll", EntryPoint = "GetErrorString" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error GetErrorString(MXXX_Error Error, out string szErrorString);		

        [DllImport("MxxxBootloader.dll", EntryPoint = "Read" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error Read(MXXHandle hMxx, uint uAddress, byte[] pBuffer, uint uBufferSize);

        [DllImport("MxxxBootloader.dll", EntryPoint = "Write" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error Write(MXXHandle hMxx, uint uAddress, byte[] pBuffer, uint uBufferSize);
      
        [DllImport("MxxxBootloader.dll", EntryPoint = "Abort" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error Abort(MXXHandle hMxx);   

        [DllImport("MxxxBootloader.dll", EntryPoint = "EraseMemory" , CallingConvention=CallingConvention.Cdecl)]
        public static extern MXXX_Error EraseMemory(MXXHandle hMxx, uint uAddress, uint uLength);
    
	    [DllImport("MxxxBootloader.dll", EntryPoint = "CheckHardware" , CallingConvention=CallingConvention.Cdecl)]
	    public static extern MXXX_Error CheckHardware(CANHardware Hardware);

    //  convenience methods       
    public static MXXX_Error Write(MXXHandle hMxx, uint uAddress, Stream stream)
    {
        // An empty stream returns this code without calling the DLL.
        MXXX_Error Error=MXXX_Error.MXXX_ERR_INVALID_IMAGE;

        if (stream.Length > 0)
        {
            // Rewinds so the whole stream is sent wherever the caller left the position; the
            // entire content is then held in memory at once.
            stream.Position=0;
            int Size=(int)stream.Length;
            byte [] buffer = new byte[Size];
            stream.Read(buffer, 0, Size);
            Error = Write(hMxx, uAddress, buffer, (uint)Size);
        }

        return Error;
    }


    public static MXXX_Error Verify(MXXHandle hMxx, uint uAddress, Stream stream)
    {
        MXXX_Error Error=MXXX_Error.MXXX_ERR_INVALID_IMAGE;

        if (stream.Length > 0)
        {
            int Size=(int)stream.Length;

            stream.Seek(0, SeekOrigin.Begin);
            // Crc16 reads stream.Length bytes from the current position, so the Seek above makes
            // the checksum cover the whole stream.
            ushort Crc16=stream.Crc16();

            // Big-endian record with the address in bytes 0–3, the size in 4–7 and the CRC in 8–9.
            // For example, uAddress 0x08004000 and Size 0x1234 give 08 00 40 00 00 00 12 34, then
            // the CRC high and low bytes.
            byte [] buffer = new byte[10];
          	
          	
           	buffer[0]=(byte) ((uAddress & 0xff000000) >> 24);
            buffer[1]=(byte) ((uAddress & 0x00ff0000) >> 16);
            buffer[2]=(byte) ((uAddress & 0x0000ff00) >> 8);
            buffer[3]=(byte) (uAddress & 0x000000ff);
        
            buffer[4]=(byte) ((Size & 0xff000000) >> 24);
            buffer[5]=(byte) ((Size & 0x00ff0000) >> 16);
            buffer[6]=(byte) ((Size & 0x0000ff00) >> 8);
            buffer[7]=(byte) (Size & 0x000000ff);
          
        
            buffer[8]=(byte) ((Crc16 & 0x0000ff00) >> 8);
            buffer[9]=(byte) (Crc16 & 0x000000ff);
        

            // The record, not the image, goes to the fixed address 0x000000ff through the native
            // Write.
            Error = Write(hMxx, 0x000000ff, buffer, (uint)buffer.Length);
        }

        return Error;
    }



    public static MXXX_Error RegisterProgress(MXXHandle hMxx, ProgressCallback pProgressCallback,int UserData)
    {
        myProgressFunction=pProgressCallback;
        // The same delegate goes to native code, with UserData passed as CustomData.
        return RegisterProgressCallback(hMxx, pProgressCallback, UserData);
    }


    }


}
