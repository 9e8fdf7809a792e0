namespace GoogleMapAPIv2.JpnTextHit
{
    /// <summary>
    /// Named by the scraper files' aliases; nothing uses it yet.
    /// </summary>
    public class JpnTextHit
    {
    }
}
