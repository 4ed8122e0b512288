/*
 * Holds the four fields of a Modbus TCP application header and adds them to a ByteArray in a fixed
 * order, which sets the header layout.
 */
using System;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
	public class MBAP
	{
		private UInt16 transactionId;
		public UInt16 TransactionId
		{
			get{ return this.transactionId; }
			set{ this.transactionId = value; }
		}

		private UInt16 protocolId;
 		public UInt16 ProtocolId
		{
			get{ return this.protocolId; }
			set{ this.protocolId = value; }
		}
			
		private UInt16 length;
		public UInt16 Length
		{
			get{ return this.length; }
			set{ this.length = value; }
		}

		private byte unitId;
		public byte UnitId
		{
			get{ return this.unitId; }
			set{ this.unitId = value; }
		}

		public UInt16 IncrementTransactionId()
		{
			// Pre-increments and returns the new id; in the default unchecked context it wraps
			// from 65535 to 0.
			return ++this.transactionId;
		}

		
		public ByteArray ToByteArray()
		{
			return new ByteArray() { this.transactionId, this.protocolId, this.length, this.unitId };
		}
	}
}
