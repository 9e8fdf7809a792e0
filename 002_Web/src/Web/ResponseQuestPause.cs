namespace Web {
    /// <summary>
    /// クエスト一時中断レスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestPause {
    }
}
