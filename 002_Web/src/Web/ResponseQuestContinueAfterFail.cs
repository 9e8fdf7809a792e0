namespace Web {
    /// <summary>
    /// クエスト途中諦めの確認レスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestContinueAfterFail {
    }
}
