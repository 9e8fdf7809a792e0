/*
 * Shows at most one emotion icon at a time, as a child of a base Image found under this object,
 * which also sets the icon's position. Icon instances are created lazily, one per kind, and then
 * kept and toggled active. Each Show first hides the current icon and the base, then shows the
 * requested one, so passing None simply hides everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using starling;

// 感情アイコン用スクリプト
public class MapScenarioEmotionIcon : MonoBehaviour
{
	private MapEmotionIcon currentIcon_;
	/// <summary>
	/// Indexed by MapEmotionIcon cast to int, so the order must match the enum; slot 0 is null for
	/// None, which Show never indexes.
	/// </summary>
	private readonly CachedGameObject[] IconPrefabs = new[]
	{
		null,
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionExclamation"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionQuestion"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionRoger"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionRejection"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionHeart"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionJoy"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionSad"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionAnger"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionImpatience"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionWorry"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionSink"),
		new CachedGameObject("UI/Map/IconEmotion/IconEmotionInspiration")
	};
	/// <summary>
	/// One instance per icon kind, created on first Show and never destroyed here.
	/// </summary>
	private Dictionary<MapEmotionIcon, GameObject> iconList_ = new Dictionary<MapEmotionIcon, GameObject>();
	private CachedComponentFinder<Image> cachedBaseIcon_ = new CachedComponentFinder<Image>();

	// 起動時は非表示から開始
	private void Start()
	{
		// The base is hidden on Start, so nothing shows until Show is first called with an icon.
		CachedBaseIcon.gameObject.SetActive(false);
	}

	// ベース画像
	private Image CachedBaseIcon { get { return cachedBaseIcon_.GetComponentInChildren(transform); } }

	// 表示
	public void Show(MapEmotionIcon icon, Vector2 offset)
	{
		// 現在表示しているものは非表示に
		if (currentIcon_ != MapEmotionIcon.None)
		{
			// currentIcon_ is only set after its instance has been added, so this lookup always
			// finds it.
			iconList_[currentIcon_].SetActive(false);
			currentIcon_ = MapEmotionIcon.None;
			CachedBaseIcon.gameObject.SetActive(false);
		}

		// 新規表示するアイコンが設定されているなら表示
		if (icon != MapEmotionIcon.None)
		{
			CachedBaseIcon.gameObject.SetActive(true);
			if (!iconList_.ContainsKey(icon))
			{
				// The new icon is parented under the base image, so it is shown and hidden
				// together with the base.
				var current = Instantiate(IconPrefabs[(int)icon].I, CachedBaseIcon.transform, false);
				iconList_.Add(icon, current);
			}
			// The offset moves the base image, not the icon, so every icon kind appears at the
			// same place.
			CachedBaseIcon.transform.SetLocalPos2D(offset);
			currentIcon_ = icon;
			iconList_[icon].SetActive(true);
		}
	}
}
