namespace DorsaTro.Comms
{
    /// <summary>
    /// A descriptor that DescriptorReader fills from the bytes read over the control pipe.
    /// </summary>
    public interface IDescriptor
    {
        void AssignValues(byte[] abdata);
    }
}
