/*
 * Implements the map item menu. MapItemMenu owns the item list window and the two use dialogs, and
 * maps each item type to a MapItemUseBase effect. MapItemListSelect maps the same types to dialog
 * controllers and opens one when an item plate is tapped. A controller draws its dialog for the
 * held or lacking case, and on confirmation sends a consume request. It applies the effect locally
 * only if the request had no error, then redraws and runs per-type follow-up. MapItemUseChara
 * wraps one party member's icon and HP/SP gauges in the character dialog.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using TMPro;



/// <summary>
/// Item list dialog whose animator is instantiated from a prefab and whose close button serves as
/// its OK button.
/// </summary>
public class MapItemListWindow : OKDialog
{
	protected override Animator CreateAnimator()
	{
		return ResourceLoader.LoadAndInstantiate<Animator>("Item/MapAllItemListDialog", ResourceLoader.DataFolder.MapUI, transform, false, true);
	}

	protected override void OnCreateAnimator()
	{
		base.OnCreateAnimator();

		//閉じるボタン判定を追加・設定
		var cancelButton = transform.GetChildComponent<ExButton>("MapAllItemListDialog/Dialog/BtnClose");
		cancelButton.SetButtonSE(ExButton.SEType.Cancel);
		// The close button is assigned as OkButton, so the base dialog treats a tap on it as its
		// OK action, played with the cancel sound.
		OkButton = cancelButton;

		// The list controller is added at runtime, and its Awake builds the item-type to
		// controller table.
		Controller = transform.Find("MapAllItemListDialog/ContentSpace/PosItemListSelect/ItemListSelect").gameObject.AddComponent<MapItemListSelect>();
	}
	
	public override void Open()
	{
		SetAnimatorActive(true);

		Controller.ReloadLastTab();

		if (MapBody.Available)
		{
			// The game state switches to MapItem only while MapBody is available.
			SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.MapItem;
		}

		base.Open();
	}

	protected override void DidClose()
	{
		base.DidClose();
		// The state is reset only if it is still MapItem, so a state set meanwhile is left alone,
		// such as MapItemUse while a persistent item closes this window.
		if (MapBody.Available && MapBody.GameState == MapGameState.MapItem)
		{
			SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
		}
		Controller.StopLoading();
		SetAnimatorActive(false);
	}

	MapItemListSelect Controller { get; set; }
}

public class MapItemMenu : SingletonBehaviour<MapItemMenu>
{
	CachedComponentFinder<MapItemListWindow>
		cachedItemWindow_ = new CachedComponentFinder<MapItemListWindow>("MapItemListDialog");
	CachedComponentFinder<MapPersistenceItemUseDialog>
		cachedPersistenceItemUseDialog_ = new CachedComponentFinder<MapPersistenceItemUseDialog>("MapPersistenceUseItemDialog");
	CachedComponentFinder<MapCharaItemUseDialog>
		cachedCharaItemUseDialog_ = new CachedComponentFinder<MapCharaItemUseDialog>("MapUseCharaItemDialog");

	/// <summary>
	/// Variable and QuestVariable get separate instances of the same effect class, as do CreateAp
	/// and QuestCreateAp; the seven keys match those of MapItemListSelect.UseControllers.
	/// </summary>
	Dictionary<MapItemType, MapItemUseBase>
		mapItemUse_ = new Dictionary<MapItemType, MapItemUseBase>()
		{
			{ MapItemType.HpHeal, new MapItemUseHealHp() },
			{ MapItemType.SpHeal, new MapItemUseHealSp() },
			{ MapItemType.HpSpHeal, new MapItemUseHealHpSp() },
			{ MapItemType.Variable, new MapItemUseQuestVariable() },
			{ MapItemType.QuestVariable, new MapItemUseQuestVariable() },
			{ MapItemType.CreateAp, new MapItemUseCreateAp() },
			{ MapItemType.QuestCreateAp, new MapItemUseCreateAp() },
		};

	MapItemListWindow ItemWindow { get { return cachedItemWindow_.GetComponent(transform); } }
	public MapPersistenceItemUseDialog UsePersistenceItemDialog { get { return cachedPersistenceItemUseDialog_.GetComponent(transform); } }
	public MapCharaItemUseDialog UseCharaItemDialog { get { return cachedCharaItemUseDialog_.GetComponent(transform); } }

	public MapItemUseBase GetMapItemUse(MapItemType type)
	{
		// The indexer throws KeyNotFoundException for a type with no entry; Setup calls this only
		// for types that have a controller, and every such type has an entry here.
		return mapItemUse_[type];
	}

	public void OpenItemWindow()
	{
		ItemWindow.Open();
	}

	public void CloseItemWindow()
	{
		ItemWindow.Close();
	}
}

/// <summary>
/// Binds one party member to a slot of the character dialog, drawing its icon, HP/SP numbers and
/// gauges, and wiring its tap handler.
/// </summary>
public class MapItemUseChara
{
	CachedComponentFinder<TextMeshProUGUI>
		cachedHpText_ = new CachedComponentFinder<TextMeshProUGUI>("BarPlayerHp/Text");
	CachedComponentFinder<GradualBar>
		cachedHpBar_ = new CachedComponentFinder<GradualBar>("BarPlayerHp/BarGauge1st");
	CachedComponentFinder<TextMeshProUGUI>
		cachedSpText_ = new CachedComponentFinder<TextMeshProUGUI>("BarPlayerSp/Text");
	CachedComponentFinder<GradualBar>
		cachedSpBar_ = new CachedComponentFinder<GradualBar>("BarPlayerSp/BarGauge1st");

	GameObject gameObject_;
	QuestCharacterData chara_;
	CharaIconController charaIcon_;

	public MapItemUseChara(GameObject gameObject, QuestCharacterData yaorozu)
	{
		gameObject_ = gameObject;
		chara_ = yaorozu;
		var iconT = gameObject.transform.Find("PosCharaIcon/CharaIcon");
		// A highlight object is instantiated next to the icon under the same parent and handed to
		// the icon controller.
		var highlightT = GameObject.Instantiate(IconUtility.HighlightPrefab, iconT.parent, false);
		charaIcon_ = new CharaIconController(iconT.gameObject, highlightT);
		charaIcon_.IconButton.SetButtonSE(ExButton.SEType.None);

		//ゲージアニメーションの設定
		CachedHpBar.Initialize(0.0f, 1.0f, Interp.Type.Linear, isLoop: false);
		CachedSpBar.Initialize(0.0f, 1.0f, Interp.Type.Linear, isLoop: false);
	}

	public QuestCharacterData Chara => chara_;

	int Hp { set { cachedHpText_.GetComponent(gameObject_.transform).text = value.ToString(); } }
	GradualBar CachedHpBar => cachedHpBar_.GetComponent(gameObject_.transform);
	

	float HpBar { set { CachedHpBar.Value = value; } }

	int Sp { set { cachedSpText_.GetComponent(gameObject_.transform).text = value.ToString(); } }
	GradualBar CachedSpBar => cachedSpBar_.GetComponent(gameObject_.transform);
	float SpBar { set { CachedSpBar.Value = value; } }
	public Button IconButton => charaIcon_.IconButton;
	/// <summary>
	/// 回復SEを再生しておく秒数
	/// </summary>
	public float LoopSeSec => CachedHpBar.AnimationSec;
	
	bool Highlight { set { charaIcon_.IsHighlighted = value; } }

	public void SetActive(bool highlight, bool enable, UnityEngine.Events.UnityAction onClick)
	{
		SetupChara(highlight);
		SetupButton(enable, onClick);
	}

	public void Disable()
	{
		SetActive(false, false, null);
	}

	void SetupChara(bool highlight)
	{
		// The icon is replaced on every SetActive, so one slot object can show whichever character
		// it is bound to.
		charaIcon_.ReplaceIcon(chara_.CharaData.masterData_.character_);
		charaIcon_.IsHighlighted = highlight; 
	}

	public void UpdateGause(bool useAnimation)
	{
		Hp = chara_.Hp;
		Sp = chara_.Sp;
		// Multiplying by 1.0f forces float division: Hp 30 of MaxHp 120 gives 0.25, where integer
		// division would give 0; a max of 0 yields infinity or NaN rather than an exception.
		float hpRate = 1.0f * chara_.Hp / chara_.MaxHp;
		float spRate = 1.0f * chara_.Sp / chara_.MaxSp;
		// Redraws after an item use pass true and animate the gauges; the first draw on OpenDialog
		// passes false and sets them at once.
		if (useAnimation)
		{
			CachedHpBar.SetAnimValue(hpRate);
			CachedSpBar.SetAnimValue(spRate);
		}
		else
		{
			CachedHpBar.Value = hpRate;
			CachedSpBar.Value = spRate;
		}
	}

	void SetupButton(bool enable, UnityEngine.Events.UnityAction onClick)
	{
		charaIcon_.SetInteractableWithoutDisabled(enable);
		// Old listeners are removed on every draw, so repeated redraws do not stack handlers, and
		// a handler is added only when the icon is enabled.
		charaIcon_.IconButton.onClick.RemoveAllListeners();
		if (enable)
		{
			charaIcon_.IconButton.onClick.AddListener(onClick);
		}
	}
}

/// <summary>
/// Drives the dialog for items that affect the quest rather than a character, such as creating
/// action points or setting variables.
/// </summary>
public class MapPersistenceItemUseDialogController : MapItemUseDialogController<MapPersistenceItemUseDialog>
{
	public MapPersistenceItemUseDialogController(MapPersistenceItemUseDialog dialog) : base(dialog) { }

	protected override void DrawOnHasItem(MapItemUseBase use, MapItemData item, bool redraw)
	{
		// Holding the item enables OK, whose tap consumes one item; lacking it disables OK.
		Dialog.SetOkButton(true, () => OnClick(use, item));
	}

	protected override void DrawOnLackitem(bool redraw)
	{
		Dialog.SetOkButton(false, null);
	}

	void OnClick(MapItemUseBase use, MapItemData item)
	{
		// An empty party is passed because these effects take no characters.
		Execute(use, item, () => use.Execute(MapBody.GetGameData(), item, Enumerable.Empty<QuestCharacterData>()));
	}

	protected override IEnumerator WaitForAfterExecute(MapItemUseBase use, MapItemData item)
	{
		yield return base.WaitForAfterExecute(use, item);
		// Notifications stay suspended and the tap guard stays held until the state has returned
		// to Move; both are released in reverse order when the block ends.
		using (MapNotification.Suspend())
		using (Dialog.CachedTapguard.Request())
		{
			// The state is MapItemUse while the list window and this dialog close, so
			// MapItemListWindow.DidClose does not reset it.
			MapBody.GameState = MapGameState.MapItemUse;
			SingletonBehaviour<MapItemMenu>.Instance.CloseItemWindow();

			yield return Dialog.CloseAndWaitForDidClosed();

			SingletonBehaviour<ActionPointManager>.Instance.CheckApFinished(0);

			//メッセージが入っていたら
			if (!item.MasterData.Message.IsNullOrEmpty())
			{
				yield return new WaitForSeconds(0.5f);
				// After a 0.5 second pause the item's message is shown until the primary mouse
				// button is pressed.
				yield return SingletonBehaviour<TopDialogManager>.Instance.ShowSimple(item.MasterData.Message, new WaitUntil(() => UnityEngine.Input.GetMouseButtonDown(0)));
			}

			MapBody.GameState = MapGameState.Move;
		}

		// Missions are updated only after the suspension and tap guard have been released.
		MapBody.GetGameData().UpdateMission(true);
	}

	protected override string GetWarningText(MapItemUseBase use, MapItemData item)
	{
		// Persistent items show no warning text.
		return string.Empty;
	}

}

public abstract class MapCharaItemUseDialogController : MapItemUseDialogController<MapCharaItemUseDialog>
{
	public MapCharaItemUseDialogController(MapCharaItemUseDialog dialog) : base(dialog) { }

	protected override void DrawOnLackitem(bool redraw)
	{
		// When the item is lacking, every icon is made inactive and unclickable, but its gauges
		// are still refreshed.
		foreach (MapItemUseChara charaIcon in Dialog.CharaIcons)
		{
			charaIcon.Disable();
			charaIcon.UpdateGause(redraw);
		}
		Dialog.SetOkButton(false, null);
	}

	protected override string GetWarningText(MapItemUseBase use, MapItemData item)
	{
		MapItemUseForCharacter useCharacter = use as MapItemUseForCharacter;
		// The warning is built from the game data's whole party list, not from the dialog's icons.
		return useCharacter.N(string.Empty, u => u.GetWarningText(MapBody.GetGameData().PartyList));
	}

	protected bool Apply(MapItemUseBase use, MapItemData item, MapItemUseChara icon)
	{
		// The effect prefab is spawned at the icon's position only when Execute returns true,
		// which it does for any non-null item.
		var isExecute = use.Execute(MapBody.GetGameData(), item, icon.Chara);
		if (isExecute)
		{
			MapFrontHudEffect.SpawnAutoDestroyEffect(use.EffectPrefab, icon.IconButton.transform.GetPos2D());
		}
		return isExecute;
	}

	protected bool ApplyAll(MapItemUseBase use, MapItemData item)
	{
		bool isExecute = false;
		foreach (var icon in Dialog.CharaIcons)
		{
			// The |= operator evaluates every call, so Apply runs for each icon even after one has
			// succeeded.
			isExecute |= Apply(use, item, icon);
		}
		return isExecute;
	}

	//以降 MapItemUseDialogController の abstract 実装
	protected sealed override void DrawOnHasItem(MapItemUseBase use, MapItemData item, bool redraw)
	{
		MapItemUseForCharacter charaUse = use as MapItemUseForCharacter;
		if (charaUse != null)
		{
			DrawOnHasItem(charaUse, item, redraw);
		}
	}

	protected override IEnumerator WaitForAfterExecute(MapItemUseBase use, MapItemData item)
	{
		yield return base.WaitForAfterExecute(use, item);

		// The loop SE length comes from the first icon's gauge animation time, matching the
		// animated redraw the base call has just started.
		float time = Dialog.CharaIcons.FirstOrDefault().N(1.0f, s => s.LoopSeSec);
		AudioManager.PlayLoopSeForSeconds(Se.SRise, time);
	}

	protected abstract void DrawOnHasItem(MapItemUseForCharacter use, MapItemData item, bool redraw);
}

public class MapPersonalHealItemUseDialogContorller : MapCharaItemUseDialogController
{
	public MapPersonalHealItemUseDialogContorller(MapCharaItemUseDialog dialog) : base(dialog) { }

	/// <summary>
	/// Personal heals are chosen by tapping a character, so an icon is highlighted and clickable
	/// only if the item would help that character, and OK stays disabled.
	/// </summary>
	protected override void DrawOnHasItem(MapItemUseForCharacter use, MapItemData item, bool redraw)
	{
		foreach (var icon in Dialog.CharaIcons)
		{
			bool isValid = use.IsValidPersonal(icon.Chara);
			// Each closure captures its own icon, because a foreach variable is fresh per
			// iteration in current C#.
			icon.SetActive(isValid, isValid, () => OnClick(use, item, icon));
			icon.UpdateGause(redraw);
		}
		Dialog.SetOkButton(false, null);
	}

	void OnClick(MapItemUseBase use, MapItemData item, MapItemUseChara icon)
	{
		Execute(use, item, () => Apply(use, item, icon));
	}
}

public class MapEntireHealItemUseDialogController : MapCharaItemUseDialogController
{
	public MapEntireHealItemUseDialogController(MapCharaItemUseDialog dialog) : base(dialog) { }

	protected override void DrawOnHasItem(MapItemUseForCharacter use, MapItemData item, bool redraw)
	{
		foreach (var icon in Dialog.CharaIcons)
		{
			// Entire heals only highlight the characters they would help; icons are never
			// clickable and OK applies the item to all.
			icon.SetActive(use.IsValidPersonal(icon.Chara), false, null);
			icon.UpdateGause(redraw);
		}
		Dialog.SetOkButton(use.IsValidEntire(Dialog.CharaIcons.Select(c => c.Chara)), () => OnClick(use, item));
	}

	void OnClick(MapItemUseBase use, MapItemData item)
	{
		Execute(use, item, () => ApplyAll(use, item));
	}
}

/// <summary>
/// Reuses the persistent item dialog to show an item's details with the OK button disabled.
/// </summary>
public class MapItemDetailDialogController
{
	public MapItemDetailDialogController(MapPersistenceItemUseDialog dialog)
	{
		Dialog = dialog;
	}

	protected virtual MapPersistenceItemUseDialog Dialog
	{
		get; private set;
	}

	public void Open(string name, string description, Sprite sprite, int num)
	{
		Dialog.SetupItem(name, description, sprite, num);
		Dialog.SetOkButton(false, null);
		Dialog.Open();
	}
}

public class MapItemListSelect : ItemListSelectBase
{
	Dictionary<MapItemType, MapItemUseDialogController>
		UseControllers { get; set; }

	MapItemDetailDialogController
		DetailController { get; set; }

	protected override void Awake()
	{
		base.Awake();

		// HpHeal and SpHeal share one controller instance, the four persistent types share
		// another, and both character controllers drive the same character dialog.
		UseControllers = new Dictionary<MapItemType, MapItemUseDialogController>();
		var menu = SingletonBehaviour<MapItemMenu>.Instance;
		//個人用回復アイテム
		UseControllers[MapItemType.HpHeal]
			= UseControllers[MapItemType.SpHeal]
			= new MapPersonalHealItemUseDialogContorller(menu.UseCharaItemDialog);
		//全体回復アイテム
		UseControllers[MapItemType.HpSpHeal]
			= new MapEntireHealItemUseDialogController(menu.UseCharaItemDialog);
		//永続的効果アイテム
		var persistents = new MapPersistenceItemUseDialogController(menu.UsePersistenceItemDialog);
		UseControllers[MapItemType.QuestCreateAp] = persistents;
		UseControllers[MapItemType.CreateAp] = persistents;
		UseControllers[MapItemType.Variable] = persistents;
		UseControllers[MapItemType.QuestVariable] = persistents;

		DetailController = new MapItemDetailDialogController(menu.UsePersistenceItemDialog);
	}

	protected override bool IsAvailableTab(ItemListSelectBase.Tab tab)
	{
		//全タブを有効にする
		return true;
	}

	protected override System.Action<ItemListIconPlate> GetOnClick(MapItemData item)
	{
		//マップアイテム使用が可能な場合に Controller を使用する
		if (UseControllers.ContainsKey(item.Type))
		{
			return icon => UseItem(icon, item);
		}
		else
		{
			return base.GetOnClick(item);
		}
	}

	void UseItem(ItemListIconPlate icon, MapItemData data)
	{
		// A null item or a count of zero does nothing, so tapping an empty plate opens no dialog.
		if (data == null || data.Num == 0)
		{
			return;
		}
		// The subscription is made before opening; FirstOrDefault takes a single close event, so
		// each tap leads to one redraw of the plate with the item's count at that time.
		UseControllers[data.Type].DidClosedAsObservable().FirstOrDefault().Subscribe(_ =>
		{
			//タブが切り替わっていると item は存在しない可能性があるので使用しない。
			icon.Redraw(data.Num);
		});
		UseControllers[data.Type].OpenDialog(data);
	}

	protected override void ShowDetail(ItemListIconPlate icon, string name, string description, int num)
	{
		// Details open only for an active plate that has an icon sprite.
		if (icon.IsActive && icon.Icon != null)
		{
			DetailController.Open(name, description, icon.Icon, num);
		}
	}

	protected override IEnumerable<MapItemData> GetMapItems()
	{
		return MapBody.GetGameData().MapItems.Values;
	}
}

/// <summary>
/// Binds the controller to one dialog type and implements the shared draw step used on open and
/// after each use.
/// </summary>
public abstract class MapItemUseDialogController<T> : MapItemUseDialogController where T : MapItemUseDialog
{
	public MapItemUseDialogController(T dialog)
	{
		Dialog = dialog;
	}

	protected T Dialog
	{
		get; private set;
	}

	/// <summary>
	/// The dialog is the MonoBehaviour that runs the execute coroutines.
	/// </summary>
	protected override MonoBehaviour Behaviour => Dialog;

	public override IObservable<float> DidClosedAsObservable()
	{
		return Dialog.DidClosedObservable;
	}

	public sealed override void OpenDialog(MapItemData item)
	{
		Setup(item, false);
		Dialog.Open();
	}

	void Setup(MapItemData item, bool redraw)
	{
		Dialog.SetupItem(item);
		// A count of zero draws the lacking state with the "MapItemNoItem" warning; after the last
		// item is used, the redraw lands here.
		if (item.Num == 0)
		{
			//アイテム不足
			DrawOnLackitem(redraw);
			Dialog.Warning = MixedTextStringEx.ToMixed("MapItemNoItem");
		}
		else
		{
			//アイテム所持あり
			var use = SingletonBehaviour<MapItemMenu>.Instance.GetMapItemUse(item.Type);
			DrawOnHasItem(use, item, redraw);
			// The warning is set after drawing, from the subclass's text for this use.
			Dialog.Warning = GetWarningText(use, item);
		}
	}
	protected override IEnumerator WaitForAfterExecute(MapItemUseBase use, MapItemData item)
	{
		//処理結果のリドロー
		Setup(item, true);
		yield break;
	}
	protected abstract void DrawOnLackitem(bool redraw);
	protected abstract void DrawOnHasItem(MapItemUseBase use, MapItemData item, bool redraw);
	protected abstract string GetWarningText(MapItemUseBase use, MapItemData item);
}

public abstract class MapItemUseDialogController
{
	protected MapItemUseDialogController() { }

	protected abstract MonoBehaviour Behaviour { get; }
	public abstract void OpenDialog(MapItemData item);
	public abstract IObservable<float> DidClosedAsObservable();

	/// <summary>
	/// Each request consumes exactly one unit of the item in the current quest.
	/// </summary>
	QuestWebOperator<Web.ResponseQuestConsumeMapItem>
		CreateRequest(MapItemData item)
	{
		var request = new Web.RequestQuestConsumeMapItem
		{
			quest_id = MapBody.GetQuestID(),
			item_type = ItemType.MapItem.ToString(),
			item_id = item.Id,
			item_num = 1,
		};
		return new QuestWebOperator<Web.ResponseQuestConsumeMapItem>(request);
	}

	protected virtual void Execute(MapItemUseBase use, MapItemData item, System.Func<bool> execute)
	{
		// The coroutine runs on the dialog's MonoBehaviour, so deactivating that object stops it.
		Behaviour.StartCoroutine(WaitForExecute(use, item, execute));
	}

	protected virtual IEnumerator WaitForAfterExecute(MapItemUseBase use, MapItemData item)
	{
		yield break;
	}

	private IEnumerator WaitForExecute(MapItemUseBase use, MapItemData item, System.Func<bool> execute)
	{
		QuestWebOperator<Web.ResponseQuestConsumeMapItem>
			webOperator = CreateRequest(item);
		// Yielding the operator waits until the consume request has finished.
		yield return webOperator;

		// The local effect is applied only when the request had no error; a false result from
		// execute skips the redraw and follow-up.
		if (!webOperator.Error)
		{
			//webからの完了通知を見ない
			var result = execute.Invoke();
			if (result)
			{
				yield return WaitForAfterExecute(use, item);
			}
		}
	}
}
