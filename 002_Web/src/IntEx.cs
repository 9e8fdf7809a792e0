/// <summary>
/// Parses an int, returning onFailedReturn when parsing fails.
/// </summary>
public static class IntEx {
    public static int ParseOrDefault(this string str, int onFailedReturn = 0) {
        if(int.TryParse(str, out int v)) {
            return v;
        }
        return onFailedReturn;
    }
}
