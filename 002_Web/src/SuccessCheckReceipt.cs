/// <summary> レシート検証レスポンス </summary>
public class SuccessCheckReceipt {
    /// <summary>
    /// Plain string fields; this class adds no checks on their values.
    /// </summary>
    public string status;
    public string validationi_code;
    public string message;
    public string notice;
}
