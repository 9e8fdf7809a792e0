namespace Web {
    /// <summary>
    /// クエストリタイアー確認レスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestRetire : Reward {
    }

}
