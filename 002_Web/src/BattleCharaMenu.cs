/*
 * Builds one BattleCommandTab for each ally avatar and keeps them refreshed from the battle ruler.
 * Each avatar is paired with the child of the character layout group at the same index. Initialize
 * replaces the whole set of tabs. Start's shared stream refreshes every tab each frame while the
 * phase is AllyAction, and resyncs damage gauges whenever the phase changes. Update advances each
 * tab's gauge every frame. Lookups find a tab either by avatar identity or by alignment order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using System.Collections;

public class BattleCharaMenu : MonoBehaviour {

	/// <summary>
	/// キャラ三人のグループ。
	/// </summary>
	[SerializeField]
	private Transform charaLayoutGroup_ = null;

	List<BattleCommandTab> menues_ = new List<BattleCommandTab>();

	public void Initialize(IEnumerable<BattleAvatar<BattleAvatarModel>> allyAvatars, BattleCommandInfo commandInfo)
	{
		// 自動破棄開始。
		if (menues_ != null) {
			// Old tabs are destroyed before the list is replaced, so calling Initialize again does
			// not leave earlier tabs alive.
			foreach (var m in menues_) {
				m.Destroy();
			}
		}
		menues_ = new List<BattleCommandTab>();

		// リスト更新。
		foreach (var row in allyAvatars.Select((v, i) => new { avatar = v, chara = charaLayoutGroup_.transform.GetChild(i) })) {
			var tab = new BattleCommandTab(row.avatar, row.chara, commandInfo);
			menues_.Add(tab);
			tab.Update();
		}
	}

	void Start()
	{
		// Publish().RefCount() shares one per-frame ruler lookup between both subscriptions below,
		// and frames without a ruler are skipped.
		var marking = this.UpdateAsObservable()
			.Select(_ => Battle.GetRuler())
			.Where(ruler => ruler != null)
			.Publish().RefCount();
		marking.Where(ruler => ruler.CurrentPhase == BattleInfo.Phase.AllyAction).Subscribe(_ => { for (int i = 0; i < menues_.Count; ++i) { menues_[i].Update(); } });
		// DistinctUntilChanged with the phase comparer fires once per phase transition, so gauges
		// sync on each change rather than every frame.
		marking.Select(ruler => ruler.CurrentPhase).DistinctUntilChanged(new BattleInfo.BattlePhaseEqalityComparer()).Subscribe(_ => { 
			foreach (var avatar in menues_) {
				avatar.SyncDamageGauge();
			}
		});
	}

	void Update()
	{
		foreach (var menu in menues_) { menu.UpdateGauge(); }
	}

	/// <summary>
	/// アバターに対応するメニューを取得する。
	/// </summary>
	public BattleCommandTab GetComandTabFrom(BattleAvatar<BattleAvatarModel> avatar)
	{
		return menues_.FirstOrDefault(a => ReferenceEquals(a.Owner, avatar));
	}

	/// <summary>
	/// 選択したキャラクターのコマンドの有効化フラグを操作する
	/// </summary>
	/// <param name="allyOrder">選択した初期キャラクター編成時の番号</param>
	/// <param name="type">操作するコマンドタイプ</param>
	/// <param name="enable">有効フラグ　trueなら有効。falseなら無効</param>
	public void SetCommandInputEnable(int allyOrder, AllyCommandInputType type, bool enable)
	{
		// A non-negative order affects only the first tab whose avatar has that alignment order. A
		// negative order applies the flag to every tab.
		if (allyOrder >= 0) {
			var menu = menues_.FirstOrDefault(a => a.Owner.Data.AlignmentOrder == allyOrder);
			menu.SetCommandInputEnable(type, enable);
		}
		else {
			//番号が負の場合は全員に適用する
			foreach (var menu in menues_) {
				menu.SetCommandInputEnable(type, enable);
			}
		}
	}

	public bool IsShowSpecialCommandArrow(int allyOrder)
	{
		var menu = menues_.FirstOrDefault(a => a.Owner.Data.AlignmentOrder == allyOrder);
		return menu.IsShowSpecialCommandArrow();
	}
}
