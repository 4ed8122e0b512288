/*
 * Describes one communications error as a timeout flag plus an optional error code, extended code
 * and error address, each guarded by its own validity flag. The code accessors throw DSEException
 * when their flag is unset, so callers check the matching Is...Valid property first;
 * IsGatewayError and ToString do this themselves. Empty comes from the parameterless constructor
 * and has every flag false.
 */
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
	/// <summary>
	/// Represents a Comms Error
	/// </summary>
	public class GenCommError
	{
		private readonly bool _isTimeoutError;
		private readonly bool _isErrorCodeValid;
		private readonly byte _errorCode;
		private readonly bool _isExtendedErrorCodeValid;
		private readonly ushort _extendedErrorCode;
		private readonly bool _isErrorAddressValid;
		private readonly ushort _errorAddress;
		/// <summary>
		/// IsGatewayError compares the error code against these two values and no others.
		/// </summary>
		private readonly byte _exceptionCodeGWPath = 10;
		private readonly byte _exceptionCodeGWTarget = 11;

		public GenCommError()
		{
		}

		/// <summary>
		/// Leaves every code flag false; passing false gives the same state as Empty.
		/// </summary>
		public GenCommError(bool isTimeoutError)
		{
			_isTimeoutError = isTimeoutError;
		}

		public GenCommError(byte errorCode)
		{
			_errorCode = errorCode;
			_isErrorCodeValid = true;
		}

		/// <summary>
		/// Chaining to the single-code constructor also marks the error code valid, so all three
		/// code flags end up true.
		/// </summary>
		public GenCommError(byte errorCode, ushort extendedErrorCode, ushort errorAddress)
			: this(errorCode)
		{
			_extendedErrorCode = extendedErrorCode;
			_errorAddress = errorAddress;
			_isExtendedErrorCodeValid = true;
			_isErrorAddressValid = true;
		}

		public bool IsTimeoutError { get { return _isTimeoutError; } }

		public bool IsErrorCodeValid { get { return _isErrorCodeValid; } }

		public bool IsExtendedErrorCodeValid { get { return _isExtendedErrorCodeValid; } }

		public bool IsErrorAddressValid { get { return _isErrorAddressValid; } }

		public bool IsGatewayError
		{
			get
			{
				// Checking IsErrorCodeValid first keeps ErrorCode from throwing when no code was
				// given.
				return IsErrorCodeValid && (ErrorCode == _exceptionCodeGWPath || ErrorCode == _exceptionCodeGWTarget);
			}
		}

		public byte ErrorCode
		{
			get
			{
				if (!IsErrorCodeValid) throw new DSEException("The error code is not valid");
				return _errorCode;
			}
		}

		public ushort ExtendedErrorCode
		{
			get
			{
				if (!IsExtendedErrorCodeValid) throw new DSEException("The extended error code is not valid");
				return _extendedErrorCode;
			}
		}

		public ushort ErrorAddress
		{
			get
			{
				if (!IsErrorAddressValid) throw new DSEException("The error address is not valid");
				return _errorAddress;
			}
		}

		public override string ToString()
		{
			// Fields that are not valid print as dashes; the address prints as four hex digits, so
			// 255 becomes "00FF".
			return string.Format("Timeout={0}, Error={1}, Extended={2}, Address={3}", IsTimeoutError,
				IsErrorCodeValid ? ErrorCode.ToString() : "--",
				IsExtendedErrorCodeValid ? ExtendedErrorCode.ToString() : "--",
				IsErrorAddressValid ? ErrorAddress.ToString("X4") : "----");
		}

		/// <summary>
		/// Represents the general condition of the communications exception
		/// </summary>
		public static readonly GenCommError Empty = new GenCommError();
	}
}
