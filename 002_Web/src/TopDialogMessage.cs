/*
 * Builds a scrollable text plate from the DialogCommonTextPlate prefab under a given parent and
 * fits it to a message. The constructor snapshots the plate's initial layout into orgRectParam_.
 * SetMessage reapplies that snapshot or a caller's RectParameter, fills in the text and waits one
 * frame. It then sizes the text to its preferred height and turns vertical scrolling on only when
 * the text is taller than the allowed height. GetHeight reports the same preferred height clamped
 * to 99..330, so a caller can size around it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Scrollbar = UnityEngine.UI.Scrollbar;
using TMPro;
using starling;

public class TopDialogMessage : TopDialogParts
{
	/// <summary>
	/// Immutable snapshot of the scroll view, scroll bar and text rects. The constructor takes one
	/// and SetMessage reapplies it, so a plate can be switched to another layout and back.
	/// </summary>
	public class RectParameter
	{
		public readonly Vector3 scrollViewPos_;
		public readonly Vector2 scrollViewSize_;
		public readonly Vector2 scrollBarAnchoredPos_;
		public readonly Vector3 messageTextPos_;
		public readonly Vector2 messageTextSize_;
		public readonly Vector2 messageTextAnchorMin_;
		public readonly Vector2 messageTextAnchorMax_;

		public RectParameter(RectTransform scrollView, RectTransform scrollBar, RectTransform messageText)
		{
			scrollViewPos_ = scrollView.localPosition;
			scrollViewSize_ = scrollView.sizeDelta;
			scrollBarAnchoredPos_ = scrollBar.anchoredPosition;
			messageTextPos_ = messageText.localPosition;
			messageTextSize_ = messageText.sizeDelta;
			messageTextAnchorMin_ = messageText.anchorMin;
			messageTextAnchorMax_ = messageText.anchorMax;
		}
	}

	private const string PlatePath = "UI/Dialog/Parts/DialogCommonTextPlate";
	private const float BaseLineSpace = 31f;
	private const float LineSpace = 33f;
	private const float LineFeedMin = 3f;
	private const float LineFeedMax = 10f;
	private const float HeightMin = 99f;
	private const float HeightMax = 330f;
	private const float TextSizeYMax = 2048f;

	private readonly CachedGameObject MessagePrefabs = new CachedGameObject(PlatePath);
	private RectTransform rectTransform_;
	/// <summary>
	/// Each lookup is a path relative to rectTransform_, resolved through the properties below;
	/// ScrollView and ScrollRect both point at the same ScrollView object.
	/// </summary>
	private CachedComponentFinder<TextMeshProUGUI> messageText_ = new CachedComponentFinder<TextMeshProUGUI>("ScrollView/Viewport/TextDescription");
	private CachedComponentFinder<RectTransform> scrollView_ = new CachedComponentFinder<RectTransform>("ScrollView");
	private CachedComponentFinder<UnityEngine.UI.ScrollRect> scrollRect_ = new CachedComponentFinder<UnityEngine.UI.ScrollRect>("ScrollView");
	private CachedComponentFinder<Scrollbar> scrollBar_ = new CachedComponentFinder<Scrollbar>("ScrollView/Scrollbar Vertical");
	private CachedComponentFinder<RectTransform> scrollBarTransform_ = new CachedComponentFinder<RectTransform>("ScrollView/Scrollbar Vertical");
	private RectParameter orgRectParam_;
	private TextMeshProUGUI MessageText
	{
		get { return messageText_.GetComponent(rectTransform_); }
	}

	private RectTransform ScrollView
	{
		get { return scrollView_.GetComponent(rectTransform_); }
	}

	private ScrollRect ScrollRect
	{
		get { return scrollRect_.GetComponent(rectTransform_); }
	}

	private Scrollbar ScrollBar
	{
		get { return scrollBar_.GetComponent(rectTransform_); }
	}

	private RectTransform ScrollBarTransform
	{
		get { return scrollBarTransform_.GetComponent(rectTransform_); }
	}
	public TopDialogMessage(Transform parent)
	{
		GameObject gameObject = GameObject.Instantiate(MessagePrefabs.I, parent, false) as GameObject;

		rectTransform_ = gameObject.transform as RectTransform;
		// Taken right after instantiation, before SetMessage changes anything, so the default
		// overload can always restore the prefab's own layout.
		orgRectParam_ = new RectParameter(ScrollView, ScrollBarTransform, MessageText.rectTransform);
	}

	public override void SetActive(bool active)
	{
		rectTransform_.gameObject.SetActive(active);
	}


	public IEnumerator SetMessage(string message)
	{
		// Default layout: the prefab width, with HeightMax (330) as the scroll threshold.
		yield return SetMessage(GetWidth(), HeightMax, message, orgRectParam_);
	}

	public IEnumerator SetMessage(float width, float height, string message, RectParameter rectParam)
	{
		// Only the plate's width changes here; its height is left as it was.
		rectTransform_.sizeDelta = new Vector2(width, rectTransform_.sizeDelta.y);
		ScrollBarTransform.anchoredPosition = rectParam.scrollBarAnchoredPos_;
		MessageText.rectTransform.localPosition = rectParam.messageTextPos_;
		MessageText.rectTransform.sizeDelta = rectParam.messageTextSize_;
		MessageText.rectTransform.anchorMin = rectParam.messageTextAnchorMin_;
		MessageText.rectTransform.anchorMax = rectParam.messageTextAnchorMax_;
		ScrollView.localPosition = rectParam.scrollViewPos_;
		ScrollView.sizeDelta = rectParam.scrollViewSize_;

		SetActive(true);

		// 完全に表示する為に一時格納
		MessageText.rectTransform.sizeDelta = new Vector2(MessageText.rectTransform.sizeDelta.x, TextSizeYMax);
		MessageText.text = message;

		// conetentSizeFitter設定した場合、
		// 一番上にスクロールを持っていくとtextの下にスクロール内容が食い込むのを防ぐ
		yield return null;

		// After the one-frame wait the text rect takes its preferred height, with a floor of
		// HeightMin. Example: a preferred height of 40 gives 99, and 500 gives 500 while the
		// scroll view keeps its own size.
		MessageText.rectTransform.sizeDelta = new Vector2(MessageText.rectTransform.sizeDelta.x, Mathf.Max(HeightMin, MessageText.preferredHeight));

		MessageText.rectTransform.anchoredPosition = Vector3.zero;

		// Scrolling is decided from the raw preferred height, not the floored one. Example with
		// height 330: 500 enables vertical scrolling and 200 disables it.
		ScrollRect.vertical = MessageText.preferredHeight > height;
		// Set after the resize, so the scroll bar position applies to the final content height.
		ScrollBar.value = 1.0f;
	}

	public void UpdateHeight()
	{
	}

	public override float GetWidth()
	{
		// Read from the prefab asset, not the instance, so the width applied by SetMessage does
		// not change this value.
		RectTransform trans = MessagePrefabs.I.transform as RectTransform;
		return trans.sizeDelta.x;
	}

	public override float GetHeight()
	{
		// Example: a preferred height of 40 returns 99, and 1000 returns 330.
		return Mathf.Clamp(MessageText.preferredHeight, HeightMin, HeightMax);
	}

	public static bool IsUse()
	{
		// True when the plate prefab can be loaded from the Root data folder; no instance is
		// needed.
		return ResourceLoader.Load(PlatePath, ResourceLoader.DataFolder.Root) != null;
	}
}
