/*
 * Gives the master proxy's client-disconnected function id the value 5000.
 */
namespace mun.STREAM
{
    enum MASTERPROXY_FUNCID : int
    {
            MASTERPROXY_FUNCID_CLIENT_DISCONNECTED = 5000,
    }
}
