/*
 * Shows one drawing-line particle effect at a time over the map. It keeps one instance per line
 * kind, so a line shown again reuses its particle system instead of being instantiated again. Show
 * stops whichever line was playing, then places the requested one relative to the screen centre
 * and plays it. OnDisable destroys what the cache holds and empties it, so the next Show after
 * re-enabling builds fresh instances.
 */
using UnityEngine;
using System.Collections.Generic;
using starling;

// お絵かきパーティクル用のスクリプト
public class MapScenarioDrawingLine : MonoBehaviour
{
	[SerializeField]
	private Camera mapCamera_;
	private ParticleSystem currentLine_;
	/// <summary>
	/// Indexed by MapDrawingLine cast to int, so the order must match the enum; slot 0 is null for
	/// None, which Show never indexes.
	/// </summary>
	private readonly CachedGameObject[] LinePrefabs = new[]
	{
		null,
		new CachedGameObject("Effect/UiEffect/UiLineNormalA"),
		new CachedGameObject("Effect/UiEffect/UiLineNormalB"),
		new CachedGameObject("Effect/UiEffect/UiLineHorizontalA"),
		new CachedGameObject("Effect/UiEffect/UiLineHorizontalB")
	};
	/// <summary>
	/// One particle system per line kind, filled lazily by Show; it is only emptied in OnDisable.
	/// </summary>
	private Dictionary<MapDrawingLine, ParticleSystem> lineList_ = new Dictionary<MapDrawingLine, ParticleSystem>();

	// 無効化されたら非表示
	private void OnDisable()
	{
		foreach (var item in lineList_)
		{
			Destroy(item.Value);
		}
		lineList_.Clear();
	}

	// 表示
	public void Show(MapDrawingLine line, Vector2 offset)
	{
		// 表示してたのは一旦消す
		if (currentLine_ != null)
		{
			// Stopping rather than destroying leaves the instance in lineList_ for reuse.
			currentLine_.Stop();
			currentLine_ = null;
		}

		// 表示するラインが設定されているなら表示
		if (line != MapDrawingLine.None)
		{
			// 表示済みならそれ使う　そうじゃなければ作りなおす
			if (lineList_.ContainsKey(line))
			{
				currentLine_ = lineList_[line];
			}
			else
			{
				var effect = Instantiate(LinePrefabs[(int)line].I, transform, false);
				currentLine_ = effect.GetComponentInChildren<ParticleSystem>();
				lineList_.Add(line, currentLine_);
			}

			// オフセットを考慮しつつ位置を動かして再生
			var pos = mapCamera_.ScreenToWorldPoint(CameraUtility.GameScreenSize / 2 + offset);
			// Only x and y are replaced, so the effect keeps its existing z.
			var localPos = currentLine_.transform.localPosition;
			localPos.x = pos.x;
			localPos.y = pos.y;
			currentLine_.transform.localPosition = localPos;
			currentLine_.Play();
		}
	}
}
