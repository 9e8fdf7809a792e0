/// <summary>
/// Extension that reports whether a lock-action result equals Success.
/// </summary>
public static class MapMultiLockActionResultEx {
    public static bool IsSuccess(this MapMultiLockActionResult self)
    {
        return self == MapMultiLockActionResult.Success;
    }
}
