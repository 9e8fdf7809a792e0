namespace Web {
    /// <summary> クエスト敗北後のコンティニューレスポンス. </summary>
    [System.Serializable]
    public class ResponseQuestBattleContinue {
    }
}
