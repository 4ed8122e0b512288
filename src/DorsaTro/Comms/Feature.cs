/*
 * Lists device features by int value, with Undefined last at 2.
 */
namespace DorsaTro.Comms
{
	public enum Feature : int
	{

		ReadPin = 0,

		Supported86xxVersion = 1,

		Undefined = 2
	}

}
