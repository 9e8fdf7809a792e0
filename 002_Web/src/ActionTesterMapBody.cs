/*
 * Sets up a map body for testing without a live quest. On awake it attaches the tester HUD and
 * uses a fresh MapActionWebRequester and MapData. It builds QuestGameData from the first quest
 * master entry, with one QuestCharacterData per beginner discharge entry. GameData returns that
 * built data.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// ActionTesterMapBody 邪悪なるクラス
/// </summary>
public class ActionTesterMapBody : MapBody
{
	#region メンバ

	QuestGameData game_;

	#endregion メンバ

	#region プロパティ

	override public QuestGameData GameData { get { return game_; } }

	#endregion プロパティ

	// 初期化の最初
	protected override void OnAwake()
	{
		base.OnAwake();

		// 邪悪なるコンポーネント追加
		gameObject.AddComponent<ActionTesterMapHud>();

		// マップアクションリクエスター(ダミー)生成
		ActionWebRequester = new MapActionWebRequester();

		// マップ
		MapData = new MapData();

		// ゲームデータ
		var party = BeginnerYaorozuDischargeMasterDataBundle.Load().values_.Select(p => new QuestCharacterData(YaorozuData.Load(p.yaorozuId_))).ToList();
		var help = new HelperData(0ul, "test", 1, false, false);
		var save = new QuestStartDataFromSally(
			QuestMasterDataBundle.Load().values_[0],
			party,
			-1,
			help,
			new System.Collections.Generic.List<AssistCharacterData>());
		game_ = new QuestGameData(save);

		// 検証モードの場合、お金は足りている前提に
		LoadUserData.Player.Zenny = 100000;
	}
}
