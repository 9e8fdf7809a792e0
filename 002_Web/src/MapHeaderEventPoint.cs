/*
 * Shows an event-point notification in the map header. Start loads the current event's master data
 * and puts its point icon on the total and gained rows. Show starts a coroutine that fills the
 * total, gained and bonus texts and plays the "In" trigger, adding "Get" when the gain reaches a
 * new reward target. It then waits a configured time and plays "Out". Texts and the animator are
 * reached by child path through CachedComponentFinder fields.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

public class MapHeaderEventPoint : MonoBehaviour
{
	CachedComponentFinder<TextMeshProUGUI>
		cachedEventPointVal_ = new CachedComponentFinder<TextMeshProUGUI>("EventPointVal"),
		cachedGetEventPointVal_ = new CachedComponentFinder<TextMeshProUGUI>("Layout/GetEventPointVal"),
		cachedBonusPointVal_ = new CachedComponentFinder<TextMeshProUGUI>("Layout/BonusPointVal");

	CachedComponentFinder<Animator>
		cachedAnim_ = new CachedComponentFinder<Animator>(string.Empty);

	TextMeshProUGUI EventPointVal { get { return cachedEventPointVal_.GetComponent(transform); } }
	TextMeshProUGUI GetEventPointVal { get { return cachedGetEventPointVal_.GetComponent(transform); } }
	TextMeshProUGUI BonusPointVal { get { return cachedBonusPointVal_.GetComponent(transform); } }

	Animator Anim { get { return cachedAnim_.GetComponent(transform); } }

	void Start()
	{
		var gameData = MapBody.GetGameData();
		if (gameData != null)
		{
			// Icon setup is skipped when there is no game data, and SetEventPointIcon also returns
			// early on null master data.
			var masterData = EventMasterData.Load(gameData.QuestData.InScheduleEventId);
			SetEventPointIcon(masterData);
		}
	}

	public void Show(EventPointManage.EventPointNotif ep)
	{
		StartCoroutine(WaitForShowNotif(ep));
	}

	public IEnumerator WaitForShowNotif(EventPointManage.EventPointNotif ep)
	{
		EventPointVal.text = ep.totalPoint_.ToString();
		GetEventPointVal.text = "+{0}".Formats(ep.getPoint_);
		// The bonus label is visible only for a positive coefficient, and its text is written only
		// then; P0 formats 0.25 as 25 percent with no decimals.
		BonusPointVal.gameObject.SetActive( ep.bonusCoef_ > 0 );
		if (ep.bonusCoef_ > 0)
		{
			BonusPointVal.text = "(+{0})".Formats( ep.bonusCoef_.ToString("P0") );
		}
		
		var eventId = MapBody.GetGameData().N(g => g.QuestData.InScheduleEventId);
		// The aim is computed for the points before and after this gain: total 120 and gain 30
		// query 90 and 120, and differing results mean a reward target was passed.
		int beforeAim = EventRewardBundle.Instance.NextAimEventPoint(eventId, ep.totalPoint_ - ep.getPoint_);
		int afterAim = EventRewardBundle.Instance.NextAimEventPoint(eventId, ep.totalPoint_);
		Anim.SetTrigger("In");
		if (beforeAim != afterAim)
		{
			Anim.SetTrigger("Get");
		}
		float time = MapHud.GetParam().N(3.0f, p => p.EventPointNotifTime);
		// Each Show starts its own coroutine, and earlier ones keep running to their own Out
		// trigger.
		yield return new WaitForSeconds(time);
		Anim.SetTrigger("Out");
	}

	void SetEventPointIcon(EventMasterData masterData)
	{
		if (masterData == null) return;

		string iconName = masterData.eventPointIconName_;
		// One sprite is loaded and assigned to both icon images.
		Sprite icon = ResourceLoader.Load<Sprite>(iconName, ResourceLoader.DataFolder.Root);
		string[] paths = new string[]
		{
			"EventPointVal/Icon",
			"Layout/GetEventPointVal/Icon",
		};
		for (int i = 0; i < paths.Length; i++)
		{
			Image iconImage = transform.Find(paths[i]).GetComponent<Image>();
			iconImage.sprite = icon;
		}
	}
}
