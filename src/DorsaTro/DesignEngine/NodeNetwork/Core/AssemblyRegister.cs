using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	/// <summary>
	/// Summary description for AssemblyRegister.
	/// </summary>
	public delegate void AssemblyRegister(Network nework);
}
