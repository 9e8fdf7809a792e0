/*
 * Each frame, places this object at the screen point of a battle model's base position and sizes
 * its RectTransform to the model's extent. Frames without a model or field camera are skipped.
 */
using UnityEngine;

public class DebugBattleCharaSizeCheck : MonoBehaviour
{
	[SerializeField]
	BattleAvatarModel model_;

	[SerializeField]
	bool useImageHalf;
	RectTransform rect_;

	/// <summary>
	/// Awake()
	/// </summary>
	void Awake()
	{
		rect_ = GameObjectEx.GetOrAddComponent<RectTransform>(gameObject);
	}

	/// <summary>
	/// Update()
	/// </summary>
	void Update()
	{
		var camera = Battle.GetFieldCamera();
		if (model_ == null || camera == null)
		{
			return;
		}

		// With useImageHalf the half size is doubled; otherwise the sprite bounds are used. Either
		// way the size is scaled by PixelPerUnit.
		var size = useImageHalf ?
			model_.CharaImageHalfSize * 2 : (Vector2)model_.Transform.CharaSpriteRenderer.bounds.size;

		transform.SetPos2D(camera.WorldToScreenPoint(model_.BasePosition));
		rect_.sizeDelta = size * CanvasExtensions.PixelPerUnit;
	}
}
