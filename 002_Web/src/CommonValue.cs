/// <summary>
/// Values shared with the server's data.
/// </summary>
public static class CommonValue
{
    /// <summary>
    /// An int flag's false.
    /// </summary>
    public const int FALSE_INT = 0;
}
