namespace GoogleMapAPIv2
{
    /// <summary>
    /// Named by the scraper files' aliases; nothing uses it yet.
    /// </summary>
    public class ZoomLevel
    {
    }
}
