namespace Web {
    /// <summary>
    /// マルチクエストスタートレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseMultiQuestStart : ResponseQuestStart {
    }

}
