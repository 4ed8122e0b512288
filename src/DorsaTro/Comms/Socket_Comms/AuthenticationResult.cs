/*
 * Enumerates socket authentication outcomes as bytes, from NoAttempt (0) to Authenticated (7).
 */
namespace DorsaTro.Comms.Socket_Comms
{
	public enum AuthenticationResult : byte
	{
		NoAttempt,
		CommsFailed,
		ServerTooNew,
		ServerTooOld,
		ServerBitNewer,
		ServerBitOlder,
		BadPassword,
		Authenticated,
	}
}
