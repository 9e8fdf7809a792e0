/*
 * Builds one selectable event plate for a list of events. The constructor clones a plate prefab
 * under the parent and wires its button, then calls Setup. Setup stores the event data and starts
 * a coroutine on the plate that fills in the period, the banner and the collection counts. The
 * button stays disabled until RegisterCallback receives a non-null handler, and that handler is
 * then called with this plate on each click.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using starling;
using TMPro;

/// <summary>
/// イベント切替画面準備
/// </summary>
public class MenuEventTablePlate
{
	private GameObject plate_ = null;
	private GameObject banner_ = null;

	private MenuEventData data_ = null;
	private System.Action<MenuEventTablePlate> callback_ = null;
	private ExButton plateBtn_ = null;
	
	// ========================================

	public MenuEventTablePlate(Transform parent, MenuEventData eventData, GameObject plateOrg)
	{
		// The clone's name ends with the event id, so each plate in the list gets a distinct name.
		this.plate_ = MenuInstantiateObject.Instantiate(parent, plateOrg, "PlateEventInfo" + eventData.MasterData.id_);
		this.plateBtn_ = this.plate_.transform.Find("Btn").GetComponent<ExButton>();
		this.plateBtn_.onClick.AddListener(ExecuteCallback);
		// Starting with no handler disables the button until a caller registers one.
		this.RegisterCallback(null);

		this.banner_ = this.plate_.transform.Find("Btn/Normal/BannerMask/BannerImage").gameObject;

		this.Setup(eventData);
	}

	public ExButton PlateButton
	{
		get { return this.plateBtn_; }
	}
	
	public MenuEventData EventData
	{
		get { return this.data_; }
	}

	public void Setup(MenuEventData data)
	{
		this.data_ = data;

		// The coroutine runs on a component added to the plate, and each Setup call adds another
		// one.
		MenuCoroutineComponent menuCoroutine = plate_.AddComponent<MenuCoroutineComponent>();
		menuCoroutine.SetCoroutine(new MenuCoroutineFunc<EventMasterData>(SetupCoroutine, this.data_.MasterData));
	}

	private IEnumerator SetupCoroutine(EventMasterData masterData)
	{
		var root = this.plate_.transform.Find("Btn/Normal");
		MenuEventBase.SetupDatetime(root.Find("StartDate"), root.Find("StartTime"), masterData.StartDate);
		MenuEventBase.SetupDatetime(root.Find("EndDate"), root.Find("EndTime"), masterData.EndDate);
		MenuEventBase.SetViewDatetime(root, this.data_.IsGlobalEvent);

		var image = this.banner_.GetComponent<Image>();
		image.sprite = ResourceLoader.Load<Sprite>(masterData.bannerImageName_, ResourceLoader.DataFolder.BannerImage);

		// The counts come from a shared manager that may still be loading. The dates and banner
		// are set first, and only then does the coroutine wait for the manager.
		if(!MenuResidentData.CollectManager.IsSetup)
		{
			yield return new WaitUntil(() => MenuResidentData.CollectManager.IsSetup);
		}
		MenuYaorozuCollectInfo collectInfo = MenuResidentData.CollectManager.GetInfo(masterData.id_);

		var numText = root.Find("CollectionRate/TextSpace/Left").GetComponent<TextMeshProUGUI>();
		var sumText = root.Find("CollectionRate/TextSpace/Right").GetComponent<TextMeshProUGUI>();
		numText.text = collectInfo.NowCount.ToString();
		sumText.text = collectInfo.MaxCount.ToString();

		yield return null;
	}
	
	public void SetActive(bool isActive)
	{
		this.plate_.SetActive(isActive);
	}

	public void RegisterCallback(System.Action<MenuEventTablePlate> callback)
	{
		this.callback_ = callback;
		// The button's enabled state follows the handler: passing null disables the button again.
		this.plateBtn_.enabled = (this.callback_ != null);
	}

	private void ExecuteCallback()
	{
		if(this.callback_ == null)
		{
			return;
		}
		this.callback_(this);
	}
}
