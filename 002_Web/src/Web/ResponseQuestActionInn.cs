namespace Web {
    /// <summary>
    /// 宿アクションポイントレスポンス.
    /// </summary>
    [System.Serializable]
    public class ResponseQuestActionInn {
    }
}
