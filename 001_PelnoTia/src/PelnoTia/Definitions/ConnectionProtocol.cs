namespace PelnoTia.Definitions
{
/// <summary> The underlying/used network protocol for UDP and TCP. </summary>
public enum ConnectionProtocol : byte
{
    /// <summary> 
    /// UDP supports unreliable and reliable messages. 
    /// </summary>
    UDP = 1,

    /// <summary>
    /// TCP only supports reliable messages.
    /// </summary>
    TCP = 0
}
}
