/*
 * Displays a running total of damage for one attacker and is reused across attacks. RequestKeep
 * claims the text for an attacker at a given position. AddValue and HitTextEnd are called from
 * animation to count the hit texts in flight. Start's per-frame check plays the Out animation once
 * that count is zero, subject to a check on the attacker. Reset runs on Awake and OnDisable,
 * clearing the total, the count and the attacker and marking the text finished.
 */
using System;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// アクション中のダメージ量の合計を表示するような何か。
/// </summary>
class BattleTotalDamageText : MonoBehaviour
{
	private CachedComponentFinder<Animator> cachedAnim_ = new CachedComponentFinder<Animator>(string.Empty);
	private CachedComponentFinder<TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TextMeshProUGUI>(string.Empty);
	private CachedComponentFinder<RectTransform> cachedRect_ = new CachedComponentFinder<RectTransform>(string.Empty);

	private Animator Anim { get { return cachedAnim_.GetComponentInChildren(transform); } }
	private int value_ = 0;
	private int Value {
		get { return value_; }
		set {
			value_ = value;
			NullEx.N(cachedText_.GetComponentInChildren(transform), t => {
				// Totals of zero or below show an empty string, so a freshly reset text displays
				// nothing.
				var text = value > 0 ? value.ToString() : string.Empty;
				t.text = text;
				return text;
			});
		}
	}
	private RectTransform Rect { get { return cachedRect_.GetComponent(transform); } }
	/// 現在送出の攻撃者。
	/// ヌルなら何でも有効、それ以外は対応したbattleAvatarの残り表示中のテキストの数0なら有効
	private BattleAvatar<BattleAvatarModel> Attacker { get; set; }
	private int SpawnedTextNum { get; set; }
	private bool IsFinished { get; set; }

	private void Awake()
	{
		Reset();
	}

	private void Start()
	{
		this.UpdateAsObservable()
			.Where(_ => SpawnedTextNum == 0 && NullEx.N(Attacker, b => !b.IsAnimating) && !IsFinished)
			.Subscribe(_ => PlayFinishAnimation());
	}

	private void OnDisable()
	{
		Reset();
	}

	/// <summary>
	/// 状態を初期化する。
	/// </summary>
	private void Reset()
	{
		Value = 0;
		SpawnedTextNum = 0;
		Attacker = null;
		IsFinished = true;
	}

	/// <summary>
	/// <see cref="Anim"/>にトリガ"Out"を送る。
	/// </summary>
	public void PlayFinishAnimation()
	{
		if (!IsFinished) {
			Anim.SetTrigger("Out");
			IsFinished = true;
		}
	}

	/// <summary>
	/// この<see cref="BattleTotalDamageText"/>が<paramref name="attacker"/>によって使用できるか。
	/// </summary>
	public bool IsUsable(BattleAvatar<BattleAvatarModel> attacker)
	{
		// Usable when either attacker is null, when it is the same attacker, or when the held
		// attacker acted earlier. For example, a held TimeOfLastAction of 3 against a requested 5
		// lets the newer attacker take the text over.
		return attacker == null || Attacker == null || ReferenceEquals(Attacker, attacker) || Attacker.Data.TimeOfLastAction < attacker.Data.TimeOfLastAction;
	}

	/// <summary>
	/// 使用できる場合はこの<see cref="BattleTotalDamageText"/>を<paramref name="attacker"/>用に確保する。
	/// </summary>
	/// <returns>使用できない場合はnull。それ以外は自分自身。</returns>
	public BattleTotalDamageText RequestKeep(BattleAvatar<BattleAvatarModel> attacker, Vector2 anchoredPos)
	{
		if (!IsUsable(attacker)) { return null; }
		gameObject.SetActive(true);
		// The running total is kept only when the same attacker asks again before finishing. A
		// different attacker, or a finished text, starts again from 0.
		if (!ReferenceEquals(Attacker, attacker) || IsFinished) {
			Attacker = attacker;
			Value = 0;
		}
		Rect.anchoredPosition = anchoredPos;
		IsFinished = false;
		return this;
	}

	/// <summary>
	/// テキストを進めるアニメーター用のメソッド。
	/// </summary>
	public void AddValue(int value)
	{
		// The first hit sends In and later hits send Hit. The count rises here and falls in
		// HitTextEnd, which clamps it at 0.
		Anim.SetTrigger(SpawnedTextNum > 0 ? "Hit" : "In");
		SpawnedTextNum++;
		Value += value;
	}

	/// <summary>
	/// テキストが進むアニメーター用のメソッド。
	/// </summary>
	public void HitTextEnd()
	{
		SpawnedTextNum--;
		if (SpawnedTextNum < 0) { SpawnedTextNum = 0; }
	}
}
