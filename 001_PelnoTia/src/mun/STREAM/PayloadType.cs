namespace mun.STREAM
{
    /// <summary>
    /// Payload kinds of the resolver records; each takes the function id that carries it.
    /// </summary>
    enum PayloadType : int
    {
            PayloadType_ResolverResolveTcpAddressResponse = 5,
            PayloadType_ResolverResolveUdpAddressResponse = 7,
            PayloadType_ProxyResolverSetTcpAddressRequest = 1004,
            PayloadType_ProxyResolverSetUdpAddressRequest = 1005,
            PayloadType_ProxyResolverSetTcpWeightRequest = 1006,
            PayloadType_ProxyResolverSetUdpWeightRequest = 1007,
    }
}
