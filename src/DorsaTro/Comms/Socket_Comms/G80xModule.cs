/*
 * Immutable record pairing a module ID with a name and slave ID, all fixed at construction.
 */
namespace DorsaTro.Comms.Socket_Comms
{
   public  class G80xModule
    {
        public readonly long ModuleID;
        public readonly string Name;
        public readonly byte SlaveId;

        public G80xModule(long moduleId, string name, byte slaveId)
        {
            ModuleID = moduleId;
            Name = name;
            SlaveId = slaveId;
        }
    }
}
