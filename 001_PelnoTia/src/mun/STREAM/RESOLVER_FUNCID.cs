/*
 * Numbers resolver function ids from 0 to 8. Connect, health-check and both address lookups each
 * pair an even request with its result one higher, while the disconnect query stands alone.
 */
namespace mun.STREAM
{
    enum RESOLVER_FUNCID : int
    {
            RESOLVER_FUNCID_QUERYCONNECTRESOLVER = 0,
            RESOLVER_FUNCID_QUERYCONNECTRESOLVERRESULT = 1,
            RESOLVER_FUNCID_QUERYHEALTHCHECKRESOLVER = 2,
            RESOLVER_FUNCID_QUERYHEALTHCHECKRESOLVERRESULT = 3,
            RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESS = 4,
            RESOLVER_FUNCID_RESOLVER_RESOLVETCPADDRESSRESULT = 5,
            RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESS = 6,
            RESOLVER_FUNCID_RESOLVER_RESOLVEUDPADDRESSRESULT = 7,
            RESOLVER_FUNCID_QUERYDISCONNECTRESOLVER = 8,
            /// <summary>
            /// MAX equals the count of ids before it.
            /// </summary>
            RESOLVER_FUNCID_MAX = 9,
    }
}
