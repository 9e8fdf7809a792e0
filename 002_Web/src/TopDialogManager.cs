/*
 * Shows modal dialogs on the top page through a pool of TopDialog instances kept in dialogList_.
 * Every Show* coroutine takes the first pooled dialog that is not in use, or creates and appends a
 * new one from the DialogCommon prefab when all are busy. It then yields on that dialog's own
 * Show* call, so the caller waits until the dialog finishes. The *WithId variants pass each id
 * through ToMixed and then delegate. The On* methods start the same coroutines on this component
 * without waiting, and the static *OrSkip helpers do nothing when the singleton is not valid.
 */
using starling;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// トップページのダイアログ管理
/// </summary>
public class TopDialogManager : SingletonBehaviour<TopDialogManager>
{
	public const string OK = "OK";

	/// <summary>
	/// Forwarded only by ShowPicture, together with the image list; editable in the inspector and
	/// 0.35 by default.
	/// </summary>
	[SerializeField]
	private float pictureMoveSecond_ = 0.35f;
	/// <summary>
	/// Prefab that CreateDialog instantiates for every pooled dialog.
	/// </summary>
	private CachedGameObject dialogPrefabs_ = new CachedGameObject("UI/Dialog/DialogCommon");

	/// <summary>
	/// Every dialog this manager has created. CreateDialog adds entries and nothing in this class
	/// removes them, so the pool only grows, up to the largest number of dialogs shown at the same
	/// time.
	/// </summary>
	private List<TopDialog> dialogList_ = new List<TopDialog>();
	/// <summary>
	/// Picks the dialog for the next Show* call: the first pooled entry whose IsUse is false,
	/// otherwise a newly created one. Example: with two dialogs both in use, a third call creates a
	/// third dialog, which later calls reuse once it is free.
	/// </summary>
	private TopDialog UseDialog
	{
		get
		{
			var dialog = dialogList_.FirstOrDefault(d => !d.IsUse);
			if (dialog == null)
			{
				dialog = CreateDialog();
			}
			return dialog;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// Creates one dialog up front so the pool is never empty when the first Show* call
		// arrives.
		CreateDialog();
	}

	public IEnumerator ShowSimple(string message, IEnumerator waitCallback = null)
	{
		// waitCallback is handed to the dialog unchanged, and this coroutine ends when the
		// dialog's ShowSimple ends.
		yield return UseDialog.ShowSimple(message, waitCallback);
	}

	public IEnumerator ShowSimpleWithId(string messageId, IEnumerator waitCallback = null)
	{
		// Every *WithId method follows this pattern: it converts each id with ToMixed, then calls
		// the string overload of the same name.
		yield return ShowSimple(messageId.ToMixed(), waitCallback);
	}

	public IEnumerator ShowSimple(string title, string message, IEnumerator waitCallback = null)
	{
		yield return UseDialog.ShowSimple(title, message, waitCallback);
	}

	public IEnumerator ShowSimpleWithId(string titleId, string messageId, IEnumerator waitCallback = null)
	{
		yield return ShowSimple(titleId.ToMixed(), messageId.ToMixed(), waitCallback);
	}

	public IEnumerator ShowOk(string title, string message, string okText = null, Func<bool> stopCondition = null)
	{
		yield return UseDialog.ShowOk(title, message, okText, stopCondition);
	}

	public static IEnumerator ShowOkOrSkip(string title, string message, string okText = null, Func<bool> stopCondition = null)
	{
		// When IsValid is false the coroutine ends at once without showing anything, so
		// stopCondition is never evaluated.
		if (SingletonBehaviour<TopDialogManager>.IsValid)
		{
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message, okText, stopCondition);
		}
	}

	public IEnumerator ShowOkWithId(string titleId, string messageId, string okTextId = null, Func<bool> stopCondition = null)
	{
		yield return ShowOk(titleId.ToMixed(), messageId.ToMixed(), okTextId.ToMixed(), stopCondition);
	}

	public static IEnumerator ShowOkWithIdOrSkip(string titleId, string messageId, string okTextId = null, Func<bool> stopCondition = null)
	{
		if (SingletonBehaviour<TopDialogManager>.IsValid)
		{
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOkWithId(titleId, messageId, okTextId, stopCondition);
		}
	}

	/// <summary>
	/// The explicit size and the TopDialogMessage.RectParameter layout snapshot are both forwarded
	/// to the dialog as given.
	/// </summary>
	public IEnumerator ShowLargeOk(string title, string message, Vector2 sizeDelta, TopDialogMessage.RectParameter rectParam, string okText = null, Func<bool> stopCondition = null)
	{
		yield return UseDialog.ShowLargeOk(title, message, sizeDelta, rectParam, okText, stopCondition);
	}

	public IEnumerator ShowYesNo(string title, string message, Action<int> resultCallback, string yesText = null, string noText = null, Func<bool> stopCondition = null)
	{
		// The chosen button is reported through resultCallback as an int; this coroutine itself
		// yields no result.
		yield return UseDialog.ShowYesNo(title, message, resultCallback, yesText, noText, stopCondition);
	}

	public IEnumerator ShowYesNoWithId(string titleId, string messageId, Action<int> resultCallback, string yesTextId = null, string noTextId = null, Func<bool> stopCondition = null)
	{
		yield return ShowYesNo(titleId.ToMixed(), messageId.ToMixed(), resultCallback, yesTextId.ToMixed(), noTextId.ToMixed(), stopCondition);
	}

	public IEnumerator ShowError(string title, string message, string yesText = null, string noText = null)
	{
		yield return UseDialog.ShowError(title, message, yesText, noText);
	}

	public IEnumerator ShowErrorWithId(string titleId, string messageId, string yesTextId = null, string noTextId = null)
	{
		yield return ShowError(titleId.ToMixed(), messageId.ToMixed(), yesTextId.ToMixed(), noTextId.ToMixed());
	}

	public IEnumerator ShowPicture(string title, List<string> imageFileList, string okText = null)
	{
		yield return UseDialog.ShowPicture(title, imageFileList, pictureMoveSecond_, okText);
	}

	public IEnumerator ShowPictureWithId(string titleId, List<string> imageFileList, string okTextId = null)
	{
		yield return ShowPicture(titleId.ToMixed(), imageFileList, okTextId.ToMixed());
	}

	public void OnShowSimple(string message, IEnumerator waitCallback = null)
	{
		// Fire-and-forget: the coroutine runs on this component, so the caller cannot wait for it,
		// and it stops if this GameObject is disabled or destroyed.
		this.StartCoroutine(this.ShowSimple(message, waitCallback));
	}

	public void OnShowSimpleWithId(string messageId, IEnumerator waitCallback = null)
	{
		this.OnShowSimple(messageId.ToMixed(), waitCallback);
	}

	public void OnShowSimple(string title, string message, IEnumerator waitCallback = null)
	{
		this.StartCoroutine(this.ShowSimple(title, message, waitCallback));
	}

	public void OnShowSimpleWithId(string titleId, string messageId, IEnumerator waitCallback = null)
	{
		this.OnShowSimple(titleId.ToMixed(), messageId.ToMixed(), waitCallback);
	}

	public void OnShowOk(string title, string message, string okText = null)
	{
		// Unlike ShowOk, no stopCondition can be passed through this entry point.
		this.StartCoroutine(this.ShowOk(title, message, okText));
	}

	public void OnShowOkWithId(string titleId, string messageId, string okText = null)
	{
		this.OnShowOk(titleId.ToMixed(), messageId.ToMixed(), okText.ToMixed());
	}

	public void OnShowYesNo(string title, string message, Action<int> resultCallback, string yesText = null, string noText = null, Func<bool> stopCondition = null)
	{
		this.StartCoroutine(this.ShowYesNo(title, message, resultCallback, yesText, noText, stopCondition));
	}

	public void OnShowYesNoWithId(string titleId, string messageId, Action<int> resultCallback, string yesText = null, string noText = null, Func<bool> stopCondition = null)
	{
		this.OnShowYesNo(titleId.ToMixed(), messageId.ToMixed(), resultCallback, yesText.ToMixed(), noText.ToMixed(), stopCondition);
	}

	public void OnShowError(string title, string message, string yesText = null, string noText = null)
	{
		this.StartCoroutine(this.ShowError(title, message, yesText, noText));
	}

	public void OnShowErrorWithId(string titleId, string messageId, string yesTextId = null, string noTextId = null)
	{
		this.OnShowError(titleId.ToMixed(), messageId.ToMixed(), yesTextId.ToMixed(), noTextId.ToMixed());
	}

	public void OnShowPicture(string title, List<string> imageFileList, string okText = null)
	{
		this.StartCoroutine(this.ShowPicture(title, imageFileList, okText));
	}

	public void OnShowPictureWithId(string titleId, List<string> imageFileList, string okTextId = null)
	{
		this.OnShowPicture(titleId.ToMixed(), imageFileList, okTextId.ToMixed());
	}

	public void HideAllDialog()
	{
		// Starts HideDialog on every pooled dialog, including ones not in use, as separate
		// coroutines, and returns before any of them finishes.
		foreach (TopDialog dialog in dialogList_)
		{
			StartCoroutine(dialog.HideDialog());
		}
	}

	private TopDialog CreateDialog()
	{
		// Instantiated as a child of this manager with worldPositionStays false, so the prefab
		// keeps its local layout under the manager.
		GameObject gameObject = GameObject.Instantiate(dialogPrefabs_.I, transform, false) as GameObject;
		// TopDialog is added at runtime instead of being taken from the prefab, and every dialog
		// shares the Tapguard found on the manager's own GameObject.
		TopDialog dialog = gameObject.AddComponent<TopDialog>();
		dialog.CachedTapguard = GetComponent<Tapguard>();
		dialogList_.Add(dialog);
		return dialog;
	}

	public static bool IsShowing()
	{
		// Returns true when any pooled dialog has IsUse set.
		var dialog = SingletonBehaviour<TopDialogManager>.Instance.dialogList_.FirstOrDefault(d => d.IsUse);
		return dialog != null;
	}

	public static void CLICK_BUTTON(int dialogIndex)
	{
		if (!SingletonBehaviour<TopDialogManager>.IsValid) return;

		foreach (var d in SingletonBehaviour<TopDialogManager>.Instance.dialogList_.WhereOrEmpty(x => x.IsUse))
		{
		}
	}
}
