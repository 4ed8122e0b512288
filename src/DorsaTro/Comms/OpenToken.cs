namespace DorsaTro.Comms {

    /// <summary>
    /// Token that is used to prevent the open from being called 
    /// without close first being called.
    /// </summary>
    public sealed class OpenToken {

    }
}
