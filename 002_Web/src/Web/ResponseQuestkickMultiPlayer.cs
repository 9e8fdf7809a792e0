namespace Web {
    /// <summary>
    /// マルチ募集中のクエストメンバーを削除するレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestkickMultiPlayer {
    }
}
