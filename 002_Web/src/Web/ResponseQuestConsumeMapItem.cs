namespace Web {
    /// <summary> マップ上アイテム消費レスポンス </summary>
    [System.Serializable]
    public class ResponseQuestConsumeMapItem {
    }
}
