/*
 * Shows the battle result: zenny, experience, dropped items and likability rewards, played as
 * animations one after another. Execute enables the animator and disables OK, then lets Setup fill
 * the texts, the exp controller and one icon per drop. It opens the dialog and plays the exp, item
 * and likability sequences in order, then shows the item change dialog. After that it enables OK,
 * waits for the dialog to close and destroys the change item objects. The animator comes from a
 * loaded prefab placed under "Basic", and the OK button is bound inside that prefab after it is
 * created.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using starling;
using Web;

using Coroutine = System.Collections.IEnumerator;

public class BattleResultDialog : OKDialog
{
	/// <summary>
	/// Keeps each drop paired with its icon's animator, so the item sequence can trigger the icons
	/// in drop order.
	/// </summary>
	public class ResultItemData
	{
		public DropItemData data_;
		public Animator animator_;
	}

	/// <summary>
	/// This delay in seconds separates ordinary item pop-ups, so three ordinary drops trigger about
	/// 0.1 seconds apart.
	/// </summary>
	const float WaitItemAnimationSec = 0.1f;

	BattleResultExpController expController_;
	/// <summary>
	/// The controller is created on first access from the FrameExp child of the loaded result
	/// prefab.
	/// </summary>
	BattleResultExpController ExpController { get { return expController_ ?? (expController_ = new BattleResultExpController(transform.Find("Basic/BattleResult/FrameExp"))); } }
	TextMeshProUGUI ZennyText { get { return cachedZennyText_.GetComponentInChildren(transform); } }
	GridLayoutGroup CachedLayoutGroup { get { return cachedLayoutGroup_.GetComponentInChildren(transform); } }

	readonly CachedGameObject resultItemIconPrefab_ = new CachedGameObject("UI/Result/Parts/DropItem");
	readonly CachedGameObject bonusItemEffectPrefab_ = new CachedGameObject("UI/_Common/Icon/ItemCombineNumberBonus");
	readonly CachedComponentFinder<TextMeshProUGUI> cachedZennyText_ = new CachedComponentFinder<TextMeshProUGUI>("Basic/BattleResult/FrameZenny/ZennyCount");
	readonly CachedComponentFinder<GridLayoutGroup> cachedLayoutGroup_ = new CachedComponentFinder<GridLayoutGroup>(string.Empty);
	readonly ResultGetCharaChangeItem changeItem_ = new ResultGetCharaChangeItem();

	private List<ResultItemData> Setup(BattleResult result)
	{
		ZennyText.text = result.Zenny.ToString();

		var rewards = result.BattleReward.rewards;
		// After the MultiVictory exp split, each non-friend party member is paired with the exp
		// entry whose yaorozu_id matches its MasterId, or with null when no entry matches.
		rewards.GetCommonExp(out var playerExp, out var playerExpBonus, out var playerExpExtra, ExpBonusType.MultiVictory);
		// フレンドを弾いてExpを取ってくる
		ExpController.Setup(playerExp, playerExpBonus, playerExpExtra,
				result.GetPartyYaorozuDataWithoutFriend().Select(y => new Pair<YaorozuData, Reward.Exp>(y, rewards.exp.FirstOrDefault(e => e.yaorozu_id == y.MasterId))).ToList());

		var itemList = new List<ResultItemData>();
		foreach(var drop in result.DropReward.SelfOrEmpty())
		{
			var data = ItemData.LoadItem(drop.Type, drop.Id);

			var obj_ = Instantiate(resultItemIconPrefab_.I, CachedLayoutGroup.transform, false);
			var effectPoint = obj_.transform.Find("ProveItem/PosItemIcon");
			var icon = new ItemIcon();
			icon.Initialize(effectPoint);
			icon.SetItem(drop.Type, data);

			var textCount = obj_.transform.GetChildComponent<TextMeshProUGUI>("ProveItem/Text");
			textCount.text = drop.Num.ToString();
			textCount.gameObject.SetActive(drop.Type != ItemType.Yaorozu);

			if(drop.ItemBonusDetail.Any())
				bonusItemEffectPrefab_.Instantiate(obj_.transform.Find("ProveItem/PosCharaCombine"), false, true);

			// A Yaorozu the player already owns shows either its converted item or its growth
			// limit at the combine point.
			if(drop.Type == ItemType.Yaorozu && !drop.IsNewYaorozu)
			{
				var point = obj_.transform.Find("ProveItem/PosCharaCombine");

				if(!drop.ConvertItem.IsNullOrInvalid())
				{
					changeItem_.SetChangeItem(point, drop, icon, textCount);
					textCount.gameObject.SetActive(true);
				}
				else
				{
					changeItem_.SetGrowLimit(point, drop);
				}
			}

			itemList.Add(new ResultItemData()
			{
				data_ = drop,
				animator_ = obj_.GetComponent<Animator>(),
			});
		}
		return itemList;
	}

	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>(
				"UI/Result/BattleResult", ResourceLoader.DataFolder.Root, transform.Find("Basic"), false, true);
	}
	protected override void OnCreateAnimator()
	{
		base.OnCreateAnimator();
		// The button lives inside the prefab loaded by CreateAnimator, so it can only be bound
		// after the base creation has run.
		OkButton = transform.GetChildComponent<Button>("Basic/BattleResult/BtnHorizontalLayout/BtnLayoutItem01/Btn");
	}

	public Coroutine Execute(BattleResult result)
	{
		SetAnimatorActive(true);
		// OK stays disabled until every animation and the change dialog have finished.
		OkButton.interactable = false;
		var itemList = Setup(result);
		Open();

		yield return WaitForDidOpened();

		yield return StartCoroutine(WaitForPlayExpAnimation());
		yield return StartCoroutine(WaitForPlayItemAnimation(itemList));
		yield return StartCoroutine(WaitForLikabilityAnimation(result.BattleReward.rewards.likabilities));

		// 差分ダイアログ表示
		yield return changeItem_.ShowItemChangeDialog();

		OkButton.interactable = true;

		// Closeイベントで閉じる
		yield return WaitForDidClosed();

		changeItem_.DestroyObject();
	}

	Coroutine WaitForPlayItemAnimation(List<ResultItemData> itemList)
	{
		// 内容がない場合はなにもしない
		if(itemList.IsNullOrEmpty()) yield break;

		// A temporary presenter for new characters lives only for this sequence and is destroyed
		// at the end.
		var getNewCharacter = new GameObject("GetNewCharacter", typeof(GetNewCharacter)).GetComponent<GetNewCharacter>();
		getNewCharacter.transform.SetParent(transform, false);

		// 演出終了を検知する
		Animator lastAnimator = null;

		foreach(var item in itemList)
		{
			lastAnimator = item.animator_;
			lastAnimator.SetTrigger("Change");

			// A new Yaorozu waits 0.5 seconds and then plays its full reveal; other drops play a
			// sound and wait WaitItemAnimationSec.
			if(item.data_.Type == ItemType.Yaorozu && item.data_.IsNewYaorozu)
			{
				yield return new WaitForSeconds(0.5f);

				yield return getNewCharacter.WaitForShowAnimation(item.data_.Id);
			}
			else
			{
				AudioManager.PlaySe(Se.SItempopup);
				yield return new WaitForSeconds(WaitItemAnimationSec);
			}
		}

		// 最後のは終わるまで待つ
		if(lastAnimator != null)
		{
			// Earlier icons started sooner, so only the last one is waited on until it reaches the
			// "After" state.
			yield return new WaitUntil(() => lastAnimator.IsState("After"));
		}

		Destroy(getNewCharacter.gameObject);
	}

	Coroutine WaitForPlayExpAnimation()
	{
		MenuResultExp4Character[] lvUpCharacters = null;

		// Zip holds a click until the 1-second timer fires, so a tap skips the exp animation no
		// sooner than one second in. FirstOrDefault limits this to one skip, and the using block
		// ends the subscription when the animation finishes.
		using(this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonDown(0))
				.Zip(Observable.Timer(System.TimeSpan.FromSeconds(1f)), (_, a) => (_))
				.FirstOrDefault()
				.Subscribe(_ => ExpController.Skip()))
		{
			yield return ExpController.WaitForPlayAnimation(lvup => lvUpCharacters = lvup);
		}

		// Level-up animations play one character at a time, each with its own sound, on a shared
		// object that is destroyed afterward.
		if(lvUpCharacters.HasAny())
		{
			var lvup = GameObjectEx.NewGameObject<YaorozuLvUp>("LvUp", transform);
			foreach(var c in lvUpCharacters)
			{
				AudioManager.PlaySe(Se.SLevelup);
				yield return lvup.WaitForShowAnimation(c.CharacterData, c.OldLv, c.NewLv);
			}
			Destroy(lvup.gameObject);
		}
	}

	Coroutine WaitForLikabilityAnimation(List<Reward.Likability> rewards)
	{
		// The likability dialog is created only when there is at least one reward.
		if(rewards.Any())
		{
			yield return LikabilityUpDialog.Create(transform)
					.WaitForLikabilityUpAnimation(rewards);
		}
	}
}
