namespace Web {
    /// <summary>
    /// グローバル変数を更新するレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestUpdateGlobalParams {
    }

}
