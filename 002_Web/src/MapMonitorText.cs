/*
 * A monitor panel that shows a character icon, a name and typewriter text from the base class.
 * ShowMessage ends any message still waiting, fills the name and icon, and optionally plays a
 * sound. Unless the animator is already in Show, it offsets the panel vertically from the position
 * recorded in OnStart and plays the In animation. A tap after the reveal always ends the message,
 * and hiding plays Out only from the Show or In state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapMonitorText : MapMessageTextBase
{
	/// <summary>
	/// Recorded in OnStart. Each offset is added to this value, so offsets do not accumulate.
	/// </summary>
	private Vector3 basePosition_;

	CachedComponentFinder<TMPro.TextMeshProUGUI> cachedText_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>(
		"TextArea/TextMonitorWindow");
	CachedComponentFinder<TMPro.TextMeshProUGUI> cachedCharaName_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>(
		"NamArea/TextName");
	CachedComponentFinder<Image> cachedCharaImage_ = new CachedComponentFinder<Image>(
		"ChaIcon/Icon");
	CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
	CachedComponentFinder<Animator> messageEndAnimator_ = new CachedComponentFinder<Animator>(
		"ScenarioArrow");

	CachedComponentFinder<Transform> disablePlate_ = new CachedComponentFinder<Transform>(
		"Disable");

	TMPro.TextMeshProUGUI CachedText
	{
		get { return cachedText_.GetComponent(transform); }
	}

	TMPro.TextMeshProUGUI CachedCharaName
	{
		get { return cachedCharaName_.GetComponent(transform); }
	}

	Image CachedCharaImage
	{
		get { return cachedCharaImage_.GetComponent(transform); }
	}

	Animator CachedAnimator
	{
		get { return cachedAnimator_.GetComponent(transform); }
	}

	Animator MessageEndAnimator
	{
		get { return messageEndAnimator_.GetComponent(transform); }
	}

	Transform DisablePlate
	{
		get { return disablePlate_.GetComponent(transform); }
	}

	protected override void OnStart()
	{
		FinishedMessageUpdate.AddListener(() =>
		{
			MessageEndAnimator.SetTrigger("In");
		});

		Finished.AddListener(() =>
		{
			IsFinished = true;
			MessageEndAnimator.Play("Hide");
			AudioManager.PlaySe(Se.SClick);
		});

		basePosition_ = transform.localPosition;

		CachedAnimator.gameObject.SetActive(false);
	}

	public void SetEnable(bool enable)
	{
		DisablePlate.gameObject.SetActive(!enable);
	}

	public IEnumerator ShowMessage(string message, string characterName, int charaId, float offset, float speed, bool isPlaySe)
	{
		// Ending the previous wait and yielding one frame lets the earlier ShowMessage see
		// IsFinished before the base ShowMessage sets it false again.
		if (!IsFinished) { 
		  IsFinished = true;
		  MessageEndAnimator.Play("Hide");
		  yield return null  ;
		}
		CachedCharaName.text = characterName;

		var icon = ResourceLoader.Load<Sprite>(charaId, ResourceLoader.DataFolder.ChaIcon);
		// If the load returns null, the previous sprite stays.
		if (icon != null)
		{
			CachedCharaImage.sprite = icon;
		}

		if (isPlaySe)
		{
			AudioManager.PlaySe(Se.SCommunication);
		}

		SetEnable(true);

		CachedAnimator.gameObject.SetActive(true);
		SetText(string.Empty);
		// コレが省かれている処理を見かけるが、
		// 大量に表示させると処理落ちして見えていないのにクリックできる
		// 問題が発生するので、キチンと上げておく
		if (!CachedAnimator.IsState("Show"))
		{
			// The offset is applied only when In plays, so a panel already in Show keeps its
			// position.
			var position = basePosition_;
			position.y += offset;
			transform.localPosition = position;

			yield return CachedAnimator.PlayUpdate("In");
		}

		yield return ShowMessage(message, speed);
	}

	public override void HideMessage()
	{
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(WaitForHideMessage());
		}
	}

	public override IEnumerator WaitForHideMessage()
	{
		IsFinished = true;
		// Nothing is waited for if the animator is inactive or in any other state.
		if (CachedAnimator.gameObject.activeSelf)
		{
			if (CachedAnimator.IsState("Show") || CachedAnimator.IsState("In"))
			{
				yield return StartCoroutine(OnHide());
			}
		}
	}

	IEnumerator OnHide()
	{
		yield return CachedAnimator.PlayUpdate("Out");

		CachedAnimator.gameObject.SetActive(false);
	}

	public bool IsShow()
	{
		// The panel counts as shown while its animator object is active and in any state other
		// than Hide.
		return CachedAnimator.gameObject.activeSelf && !CachedAnimator.IsState("Hide");
	}

	protected override void SetText(string message)
	{
		CachedText.text = message;
	}
}
