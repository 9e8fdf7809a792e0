/// <summary>
/// クエストクリア報酬.
/// </summary>
[System.Serializable]
public class QuestResultReward {
    /// <summary>
    /// Quest clear reward summary; rank and experience values are the totals after this reward.
    /// </summary>
    public int got_exp; // クエストの経験値報酬
    public int current_total_exp; // 現在の合計経験値 
    public int final_rank; // 最終ランク
    public int exp_to_rankup; // 次のランクアップに必要な経験値
    public int got_zenny; // クエストの報酬ゼニー
    public int got_event_point; // クエストの報酬イベント交換ポイント
    public int current_total_event_poinst; // 現在の合計イベント交換ポイント
    public Web.GotItem[] got_reward; // クエストの報酬アイテム
}
