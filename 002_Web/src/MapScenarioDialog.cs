/*
 * Runs a decorated dialog that can show a text plate or an image plate, playing "In", waiting for
 * input, then playing "Out". Each plate is created on first use under the PosDialogCommonPlate
 * node and then toggled active, so one dialog instance is reused across calls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MapScenarioDialog : DialogBase
{
	TextMeshProUGUI text_;
	Image image_;

	readonly CachedGameObject textPrefab_ = new CachedGameObject("UI/Dialog/Parts/DialogTextPlate");
	readonly CachedGameObject imagePrefab_ = new CachedGameObject("UI/Dialog/Parts/DialogCommonImagePlate");

	/// <summary>
	/// The empty-path finders resolve components on this object itself; the others walk
	/// ContentSpace, then Margin, then PosDialogCommonPlate, each one relative to the previous.
	/// </summary>
	CachedComponentFinder<Animator> animator_ = new CachedComponentFinder<Animator>(string.Empty);
	CachedComponentFinder<RectTransform> rectTransform_ = new CachedComponentFinder<RectTransform>(string.Empty);
	CachedComponentFinder<RectTransform> contentSpace_ = new CachedComponentFinder<RectTransform>("ContentSpace");
	CachedComponentFinder<RectTransform> margin_ = new CachedComponentFinder<RectTransform>("Margin");
	CachedComponentFinder<Transform> partsTransform_ = new CachedComponentFinder<Transform>("PosDialogCommonPlate");

	Animator Animator { get{ return animator_.GetComponent(this.transform); }}
	RectTransform RectTransform { get{ return rectTransform_.GetComponent(this.transform); }}
	RectTransform ContentSpace { get{ return contentSpace_.GetComponent(this.transform); }}
	RectTransform Margin { get{ return margin_.GetComponent(this.ContentSpace); }}
	Transform PartsTransform { get{ return partsTransform_.GetComponent(this.Margin); }}

	public IEnumerator ShowSimple( string message, IEnumerator waitCallback = null )
	{
		if (this.text_ == null)
		{
			var go = GameObject.Instantiate<GameObject>(this.textPrefab_.I, this.PartsTransform, false);
			this.text_ = go.GetComponentInChildren<TextMeshProUGUI>();
		}
		this.text_.gameObject.SetActive(true);
		this.text_.text = message;

		if (waitCallback == null)
		{
			// By default the dialog waits for a left mouse press; callers can pass another wait,
			// such as one for a different event.
			waitCallback = new WaitUntil(() => Input.GetMouseButtonDown(0));
		}
		yield return ShowDialog(waitCallback);
		// The click sound plays after both the wait and the "Out" animation have finished.
		AudioManager.PlaySe(Se.SClick);

		this.text_.gameObject.SetActive(false);
	}

	public IEnumerator ShowPicture( string imageFile )
	{
		if (this.image_ == null)
		{
			var go = GameObject.Instantiate<GameObject>(this.imagePrefab_.I, this.PartsTransform, false);
			this.image_ = go.GetComponentInChildren<Image>();
		}
		this.image_.gameObject.SetActive(true);

		// Sprites load from the DialogCommon texture folder, and the image is resized to the
		// sprite's own pixel size.
		var sprite = ResourceLoader.Load<Sprite>("UI/Dialog/Textures/DialogCommon/" + imageFile, ResourceLoader.DataFolder.Root);
		this.image_.sprite = sprite;
		this.image_.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		yield return null;

		// Picture dialogs always wait for a left click; there is no custom wait.
		yield return this.ShowDialog(new WaitUntil(() => Input.GetMouseButtonDown(0)));
		this.image_.gameObject.SetActive(false);
	}

	IEnumerator ShowDialog(IEnumerator waitCallback)
	{
		// The tap-guard request is raised before "In" and released once the wait ends, so other
		// input stays blocked while the dialog waits; "Out" then plays with the guard released.
		CachedTapguard.AddRequest();
		yield return Animator.PlayUpdate("In");

		// 入力待ち(もしくは他のイベントも待つ)
		yield return waitCallback;
		
		CachedTapguard.SubRequest();
		yield return Animator.PlayUpdate("Out");
	}
}
