using System;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
	/// <summary>
	/// Represents a communications request.
	/// </summary>
	/// <remarks>This should be a separate object from the feedback because otherwise how can we
	/// combine requests together in a way that allows the above code to sort them back out without
	/// modifying the underlying communications starting address and register count</remarks>
	public class GenCommReadRequest : GenCommAddress
	{
		/// <summary>
		/// Backing store for the <see cref="MaxReadableEndAddress"/> property.
		/// </summary>
		private readonly byte _maxReadableEndAddress;

        /// <summary>
        /// Backing store for the <see cref="Splittable"/> property.
        /// </summary>
		private readonly bool _splittable;

		/// <summary>
		/// Backing store for the <see cref="Individual"/> property.
		/// </summary>
		private readonly bool _individual;
		/// <summary>
		/// This is static and affects every request. When it is set, MaxReadableEndAddress equals
		/// EndAddress, so nothing can be read past a request's own end.
		/// </summary>
		private static bool _preventCombining = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenCommReadRequest"/> class with the associated address at <paramref name="startAddress"/>
        /// that will read <paramref name="registerCount"/> registers, and returns an entire 125 byte range if and only if 
        /// <paramref name="doEntire"/> is true.
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="registerCount"></param>
        /// <param name="doEntire"></param>
		public GenCommReadRequest(ushort startAddress, int registerCount, bool doEntire)
			: this(startAddress, registerCount, 0xFF, doEntire)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="GenCommReadRequest"/> class with the associated address at <paramref name="startAddress"/>
        /// that will read <paramref name="registerCount"/> registers, and returns the entire range as indicated by a setting
        /// of <see cref="MaxReadableEndAddress"/> to <paramref name="maxReadableEndAddress"/> if and only if <paramref name="doEntire"/>
        /// is true.
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="registerCount"></param>
        /// <param name="maxReadableEndAddress"></param>
        /// <param name="doEntire"></param>
		public GenCommReadRequest(ushort startAddress, int registerCount, byte maxReadableEndAddress, bool doEntire)
			: this(startAddress, registerCount, maxReadableEndAddress, doEntire, false)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="GenCommReadRequest"/> class with the associated address at <paramref name="startAddress"/>
        /// that will read <paramref name="registerCount"/> registers, and returns the entire range as indicated by a setting
        /// of <see cref="MaxReadableEndAddress"/> to <paramref name="maxReadableEndAddress"/> if and only if <paramref name="doEntire"/>
        /// is true, and is treated as an independent request if and only if <paramref name="individual"/> is true.
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="registerCount"></param>
        /// <param name="maxReadableEndAddress"></param>
        /// <param name="doEntire"></param>
        /// <param name="individual"></param>
		public GenCommReadRequest(ushort startAddress, int registerCount, byte maxReadableEndAddress, bool doEntire, bool individual)
			: base(startAddress, registerCount)
		{
			// The stored value is an offset within the page. It is clamped between the start
			// register and the start plus 124, then capped at 0xFF. For example, a start offset of
			// 0xF0 with the default 0xFF stores 0xFF.
			int preEndAddress = Math.Min(maxReadableEndAddress, StartRegister + 125 - 1);
			preEndAddress = Math.Max(preEndAddress, StartRegister);
			preEndAddress = Math.Min(preEndAddress, 0xFF);
			_maxReadableEndAddress = (byte)preEndAddress;

			_splittable = doEntire;
			_individual = individual;

			// The limits are checked after the fields are set. Only a splittable request may be
			// longer than 125 registers.
			if (registerCount < 1) throw new DSEException("Requests to read registers in a scada comms request must be greater than 0.");
			if (!doEntire && registerCount > 125) throw new DSEException(string.Format("Requests to read {0} registers are too large unless the splittable attribute is set", registerCount));
		}

		/// <summary>
		/// Gets the last register that the device is allowed to return.  The constructor ensures that this is always
		/// at least greater than or equal to the <see cref="GenCommAddress.StartRegister"/> property.
		/// </summary>
		public ushort MaxReadableEndAddress
		{
			get
			{
				if (!_preventCombining)
				{
					// The stored offset is made absolute by adding the page start.
					return (ushort)(StartOfPage + _maxReadableEndAddress);
				}
				else
				{
					return EndAddress;
				}
			}
		}

		/// <summary>
		/// Indicates whether the request is allowed to be split up into multiple <see cref="GenCommReadRequest"/>
		/// objects to bypass request limitations.
		/// </summary>
		public bool Splittable { get { return _splittable; } }

		/// <summary>
		/// Indicates whether the request should be treated as an independent quantity or should be read in 
		/// combination with other quantities on the link
		/// </summary>
		/// <remarks>The intent is that for utility requests such as paging and starting comms and pressing the PLC program
		/// button, that these requests should not be combined because they operate on the basis of command code
		/// rather than on the basis of register read address</remarks>
		public bool Individual { get { return _individual; } }

		/// <summary>
		/// Return the HashCode
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Requests that are equal always share a start address, so hashing on it alone matches
			// Equals.
			return StartAddress;
		}

		/// <summary>
		/// Indicates that the request equals the given object if and only if both <see cref="MaxReadableEndAddress"/>
		/// and <see cref="Splittable"/> are equal, in addition to the requirements for equality of the base class.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// If parameter is null return false.
			if (obj == null)
			{
				return false;
			}

			// If parameter cannot be cast to GenCommReadRequest return false.
			GenCommReadRequest p = obj as GenCommReadRequest;
			if ((object)p == null)
			{
				return false;
			}

			// Individual is not compared, so two requests that differ only in that flag are equal.
			return base.Equals(obj) && _maxReadableEndAddress == p._maxReadableEndAddress && _splittable == p._splittable;
		}

		/// <summary>
		/// Indicates that requests should not be combined.  This is primarily for use in tests that intend to
		/// verify that certain API calls are being made at the proper time.
		/// </summary>
		public static bool Test_PreventCombining
		{
			get
			{
				return _preventCombining;
			}

			set
			{
				_preventCombining = value;
			}
		}
	}
}
