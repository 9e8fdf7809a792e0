/*
 * Sets up a battle's background and BGM from game and wave data, then swaps them as waves change.
 * Init stores the base and boss background prefabs and BGM names, then shows the first wave
 * through ReplaceBackground and ReplaceBgm; those public methods can be called again later and
 * fall back to the stored values. The background is instantiated as a child of this object's
 * transform.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;

public class BattleArea : SingletonBehaviour<BattleArea> {
	[SerializeField]
	private Camera fieldCamera_;
	public Camera FieldCamera { get { return fieldCamera_; } }

	private GameObject baseBgPrefab_ = null;
	private GameObject baseBossBgPrefab_ = null;

	private string bgmName_ = null;
	private string bossBgmName_ = null;
	private bool isReplaceBgm_ = false;

	public static GameObject LoadFieldPrefab(string name) {
		if(string.IsNullOrEmpty(name)) return null;
		return ResourceLoader.Load<GameObject>(name, ResourceLoader.DataFolder.BattleField);
	}

	public void Init(BattleGameData game, BattleWaveData wave) {
		this.SetBackground(game.BgPrefabName, game.BossBgPrefabName, wave.BgPrefabName, wave.HasBoss);
		this.SetBgm(game.BgmName, game.BossBgmName, wave.BgmName, wave.HasBoss);
	}

	private void SetBackground(string bgPrefabName, string bossBgPrefabName, string firstBgPrefabName, bool hasBoss) {
		this.baseBgPrefab_     = LoadFieldPrefab(bgPrefabName);
		this.baseBossBgPrefab_ = LoadFieldPrefab(bossBgPrefabName);
		this.ReplaceBackground(firstBgPrefabName, hasBoss);
	}

	private void SetBgm(string bgmName, string bossBgmName, string firstBgmName, bool hasBoss) {
		this.bgmName_ = bgmName;
		this.bossBgmName_ = bossBgmName;
		this.ReplaceBgm(firstBgmName, hasBoss);
	}

	// 背景はnullを渡したとき自動的にベースを表示する(ボスかどうかで違う)
	public GameObject ReplaceBackground(string prefabname, bool hasBoss) {
		// With hasBoss true, prefabname is ignored and the stored boss background is used.
		GameObject prefab = hasBoss ? this.baseBossBgPrefab_ : LoadFieldPrefab(prefabname);
		if(prefab == null) {
			// If no prefab resolves, the base background is used only when nothing is shown yet;
			// otherwise the current child stays and null is returned.
			if(this.transform.childCount <= 0) {
				prefab = baseBgPrefab_;
			} else {
				return null;
			}
		}
		this.transform.DestroyChildren();
		var bg = GameObject.Instantiate<GameObject>(prefab);
		bg.transform.SetParent(this.transform, false);
		return bg;
	}

	public void ReplaceBgm(string bgmName, bool hasBoss) {
		// A non-empty name plays and sets isReplaceBgm_. After that, an empty name keeps the
		// current track. Before any replacement, an empty name plays the base BGM.
		string name = hasBoss ? this.bossBgmName_ : bgmName;
		if(!name.IsNullOrEmpty()) {
			this.isReplaceBgm_ = true;
			AudioManager.PlayBgm(name, 0.5f);
		} else if(!this.isReplaceBgm_) {
			AudioManager.PlayBgm(this.bgmName_);
		}
	}
}
