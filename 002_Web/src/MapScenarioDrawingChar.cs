/*
 * Shows on-screen sound-effect text banners, one at a time, each prefab created once per
 * MapDrawingChar value and then reused.
 */
using UnityEngine;
using starling;
using System.Collections.Generic;

public class MapScenarioDrawingChar : MonoBehaviour
{
	Animator currentChar_;
	readonly CachedGameObject[] CharPrefabs = new CachedGameObject[]
	{
		null,
		new CachedGameObject("UI/TextBanner/TextBannerDon"),
		new CachedGameObject("UI/TextBanner/TextBannerGogogo"),
		new CachedGameObject("UI/TextBanner/TextBannerGaan"),
		new CachedGameObject("UI/TextBanner/TextBannerKa"),
	};
	Dictionary<MapDrawingChar, Animator> charList_ = new Dictionary<MapDrawingChar, Animator>();

	public void Show(MapDrawingChar chara, Vector2 offset)
	{
		// The current banner always receives "Out", even when the same banner is asked for again;
		// it then receives "In" as well.
		if (currentChar_ != null)
		{
			currentChar_.SetTrigger("Out");
			currentChar_ = null;
		}

		if (chara != MapDrawingChar.None)
		{
			if (charList_.ContainsKey(chara)) {
				currentChar_ = charList_[chara];
			} else {
				var go = GameObject.Instantiate<GameObject>(this.CharPrefabs[(int)chara].I, this.transform, false);
				currentChar_ = go.GetComponent<Animator>();
				charList_.Add(chara, currentChar_);
			}
			// Only x and y take the offset; the banner's existing z position is kept.
			var newpos = currentChar_.transform.localPosition;
			newpos.x = offset.x;
			newpos.y = offset.y;
			currentChar_.transform.localPosition = newpos;
			currentChar_.SetTrigger("In");
		}
	}
}
