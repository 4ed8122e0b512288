/*
 * Extends ProtocolDataUnit with a slave address and a hybrid-comms flag, both fixed at
 * construction. The function code and the optional ByteArray data go to the base constructor.
 */
using DorsaTro.Common.Utils;


namespace DorsaTro.Comms
{
	public class GencomPDU : ProtocolDataUnit
	{
		private readonly byte slaveId;
        private bool dsenetHybridComms;
    	public GencomPDU(byte slaveId, byte fc, bool isHybrid) : base(fc)
		{
			this.slaveId = slaveId;
            this.dsenetHybridComms = isHybrid;
		}
		public GencomPDU(byte slaveId, byte fc, ByteArray data, bool isHybrid) : base(fc, data)
		{
            this.slaveId = slaveId;
            this.dsenetHybridComms = isHybrid;
		}

        public byte SlaveID
        {
        	get{return this.slaveId;}
        }

        public bool PELRETONetHybridComms
        {
            get { return dsenetHybridComms; }
        }
	}
}
