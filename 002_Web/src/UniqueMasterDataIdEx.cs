/// <summary>
/// UniqueMasterData.IsValidId as extensions: id.IsValidId().
/// </summary>
public static class UniqueMasterDataIdEx {
    public static bool IsValidId(this int id) {
        // Forwards to UniqueMasterData's int overload, which decides what counts as valid.
        return UniqueMasterData.IsValidId(id);
    }

    public static bool IsValidId(this string id) {
        return UniqueMasterData.IsValidId(id);
    }
}
