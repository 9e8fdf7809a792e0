using System;
using UnityEngine;


/// <summary>
/// プレイヤーデータの最大値定義テーブル
/// </summary>
[Serializable]
public class PlayerDataMaximumMasterData
{
	/// <summary>
	/// 所持zenny最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int zennyMaximum_;

	/// <summary>
	/// 装備の初期最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipmentInitMaximum_;

	/// <summary>
	/// 装備追加時プラス最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipmentAddMaximum_;

	/// <summary>
	/// 所持袋数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int yaoyorozuMaximum_;

	/// <summary>
	/// 所持スタック量最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int stackItemMaximum_;

	/// <summary>
	/// ログイン回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int loginMaximum_;

	/// <summary>
	/// 累積移動量最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int totalMoveMaximum_;

	/// <summary>
	/// 累積カロリー最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int totalCalorieMaximum_;

	/// <summary>
	/// クエスト開始回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int questStartMaximum_;

	/// <summary>
	/// クエスト終了回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int  questClearMaximum_;

	/// <summary>
	/// 宝をもらった回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int treasureMaximum_;

	/// <summary>
	/// 収集実績回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int collectMaximum_;

	/// <summary>
	/// 釣り場で釣りした回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int fishingMaximum_;

	/// <summary>
	/// 虫取り網を使って虫採集した回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int insectcollectMaximum_;

	/// <summary>
	/// 戦闘回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int battleMaximum_;

	/// <summary>
	/// 協力クエスト開始最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int multiquestStartMaximum_;

	/// <summary>
	/// 協力クエスト終了最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int multiquestClearMaximum_;

	/// <summary>
	/// おともが追跡した経路最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int followPlayerMaximum_;

	/// <summary>
	/// おともした回数
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int followerMaximum_;

	/// <summary>
	/// メッセージボックス閲覧回数最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int messageboxMaximum_;

	/// <summary>
	/// 装備強化最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipReinforceMaximum_;

	/// <summary>
	/// 装備下限強化最大値
	/// </summary>
	[MasterDataField]
	[SQLField]
	public int equipUnderReinforceMaximum_;

	/// <summary>
	/// ステータスの上げ幅に影響を及ぼすレベルの上限値
	/// </summary>
	[MasterDataField]
	public int statusCalculateLvLimit_;

	/// <summary>
	/// プレイヤーの名前の最大文字数
	/// </summary>
	[MasterDataField]
	public int playerNameLengthLimit_;
}
