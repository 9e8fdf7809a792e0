/*
 * Abstract base for quest select scenes. It builds the "SelectQuest" root from the cached
 * UI/BattleSelect/SelectQuest prefab, and subclasses attach their own component to that Root.
 */
using starling;	// CachedGameObject
using UnityEngine;
using UnityEngine.UI;

//! クエスト選択の基幹シーン汎用クラス
public abstract class MenuSceneQuestSelect : MenuSceneBase
{
	//! クエスト選択ImageをキャッシュしCachedGameObjectへ参照メモリ繋ぎ
	CachedGameObject cacheObj_ = new CachedGameObject("UI/BattleSelect/SelectQuest");

	//! 生成
	public MenuSceneQuestSelect(Transform parent)
	{
		Create(parent, cacheObj_.I, "SelectQuest");
	}
}
