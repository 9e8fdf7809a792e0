/*
 * Plays battle phase banners. Each Type maps to a prefab under BattlePhase in the BattleUI folder.
 * The prefab is loaded on first use, cached as an Animator under this transform and kept inactive
 * until shown. OnBanner and OnMultiSupportBannaer activate a banner, play its "State" animation
 * from the start and deactivate it once the animation ends. ShowBanner and HideBanner only toggle
 * it, with no animation. The multiplayer lose banner runs the support banner once per player name,
 * one after another.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BattleBanner : MonoBehaviour {

	/// <summary>
	/// Every Type needs a key here, because GetOrCreateBanner indexes this dictionary directly and
	/// a missing key throws KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<Type, string> bannerPrefabNames_ = new Dictionary<Type, string> {
		{Type.None, string.Empty},
		{Type.Start, "BattleStart"},
		{Type.Deployment, "Deployment"},
		{Type.WaveChange, "Next"},
		{Type.BossWave, "AdventBoss"},
		{Type.Escape, "Escape"},
		{Type.LoseMapBattle, "Lose"},
		{Type.WinMapBattle, "WinNormal"},
		{Type.TurnAlly, "TurnAlly"},
		{Type.TurnEnemy, "TurnEnemy"},
		{Type.MultiSupport, "TurnAllySupport"},
	};


	private Dictionary<Type, Animator> cachedBanner_ = new Dictionary<Type, Animator>();

	public enum Type {
		None,

		Start,
		Deployment,
		WaveChange,
		BossWave,
		Escape,
		LoseMapBattle,
		WinMapBattle,
		TurnAlly,
		TurnEnemy,
		MultiSupport,
	}

	private void Start() { }

	public IEnumerator OnBanner(Type bannerType) {
		if (bannerType != Type.None)
			yield return Show(GetOrCreateBanner(bannerType));
	}

	public IEnumerator OnMultiSupportBannaer(string playerId, string content) {

		var banner = GetOrCreateBanner(Type.MultiSupport);

		var name = banner.transform.GetChildComponent<TextMeshProUGUI>(@"Layout/TextSpace/PlayerNameText");
		name.text = playerId;

		var text = banner.transform.GetChildComponent<TextMeshProUGUI>(@"Layout/TextSpace/Text");
		text.text = content;

		// The support banner is a single cached instance, so this waits until an earlier run has
		// deactivated it before playing again.
		yield return new WaitWhile(() => banner.gameObject.activeSelf);

		yield return Show(banner);
    }

	public void ShowMultiPlayerLoseBanner(string[] playerNames, string content) {
		StartCoroutine(StartShowMultiPlayerloseBanner(playerNames,content));
	}

	private IEnumerator StartShowMultiPlayerloseBanner(string[] playerName,string content) {
        foreach (var name in playerName) {
            yield return OnMultiSupportBannaer(name, content);
        }
	}


	private IEnumerator Show(Animator animator) {
		if (animator != null) {
			animator.gameObject.SetActive(true);
			animator.Play("State", 0, 0);
			// Waits one frame so the Play call is applied before normalizedTime is read.
			yield return null;
			// normalizedTime reaches 1.0 when the first loop of the state on layer 0 ends.
			yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f);

			animator.gameObject.SetActive(false);
		}
	}

	public void ShowBanner(Type bannerType) {
		Animator animator = GetOrCreateBanner(bannerType);
		animator.gameObject.SetActive(true);
	}

	public void HideBanner(Type bannerType) {
		Animator animator = GetOrCreateBanner(bannerType);
		animator.gameObject.SetActive(false);
	}

	private Animator GetOrCreateBanner(Type bannerType) {
		if (!cachedBanner_.ContainsKey(bannerType)) {
			cachedBanner_[bannerType] = ResourceLoader.LoadAndInstantiate<Animator>(
				string.Format("BattlePhase/{0}", bannerPrefabNames_[bannerType]),
				ResourceLoader.DataFolder.BattleUI, 
				this.transform, false
			);
			cachedBanner_[bannerType].gameObject.SetActive(false);
		}
		return cachedBanner_[bannerType];
	}
}
