/*
 * Drives a single scenario character picture: its sprite, an icon offset taken from the matching
 * battle model prefab, and short motion clips played through the image's Animator. Initialize must
 * run before PlayMotion, because it installs the override controller that the clip swap relies on.
 */
using UnityEngine;
using System.Collections;
using starling;

public class MapScenarioChara : MapScenarioPicture
{
	Animator motionAnimator_;
	/// <summary>
	/// Indexed by the integer value of MapCharaMotion, so the enum order must match this array
	/// order.
	/// </summary>
	readonly CachedObject<AnimationClip>[] Motions = new CachedObject<AnimationClip>[]
	{
		new CachedObject<AnimationClip>("UI/_Common/Illustration/Animations/ShakeH", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Illustration/Animations/ShakeV", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Illustration/Animations/Jump", ResourceLoader.DataFolder.Root),
		new CachedObject<AnimationClip>("UI/_Common/Illustration/Animations/JumpTwice", ResourceLoader.DataFolder.Root),
	};
	Vector2 iconOffset_ = Vector2.zero;
	public int CharaId { get; private set; }

	public Vector2 IconOffset
	{
		get { return this.iconOffset_; }
	}

	public override void Initialize ()
	{
		base.Initialize ();

		motionAnimator_ = this.imageObject_.GetComponent<Animator> ();

		// Wrapping the existing controller in an AnimatorOverrideController lets a clip be swapped
		// at runtime without changing the shared controller asset.
		var overrideController = new AnimatorOverrideController ();
		overrideController.runtimeAnimatorController = motionAnimator_.runtimeAnimatorController;
		motionAnimator_.runtimeAnimatorController = overrideController;
	}

	public void SetImage(int charaId, Camera fieldCamera, GameObject charaAttachEffect)
	{
		CharaId = charaId;
		Sprite sprite = ResourceLoader.Load<Sprite> (charaId, ResourceLoader.DataFolder.ChaImage);
		SetImage (sprite);

		//	編成ゲーム背景表示用アラガミプレハブ
		GameObject battleModelPrefab = ResourceLoader.Load(charaId, ResourceLoader.DataFolder.BattleAragami) as GameObject;
		if(battleModelPrefab != null)
		{
			// The effect anchor's position is divided by the AnimScale node's scale on x and y;
			// for example, x = 2 under scale 0.5 becomes 4. The screen point is then halved. If
			// the model prefab is absent, the previous offset is kept.
			Vector3 pos = battleModelPrefab.transform.Find("Setting/Top/AnimScale/ChaGroup/ChaOffset/PosEffect01").position;
			Vector3 scale = battleModelPrefab.transform.Find("Setting/Top/AnimScale").localScale;
			pos.x *= (1.0f / scale.x);
			pos.y *= (1.0f / scale.y);
			iconOffset_ = CameraUtility.WorldToScreenPoint(fieldCamera, pos) / 2.0f;
		}
	}

	public void PlayMotion(MapCharaMotion motion, float animSpeed)
	{
		StartCoroutine (OnPlayMotion (motion, animSpeed));
	}

	/// <summary>
	/// Resets to Idle, waits a frame, puts the chosen clip into the "Jump" slot, waits again, then
	/// sets the speed, recentres the image and fires the trigger.
	/// </summary>
	IEnumerator OnPlayMotion(MapCharaMotion motion, float animSpeed)
	{
		motionAnimator_.Play ("Idle", 0, 0.0f);
		yield return null;

		ReplaceAnimation (motionAnimator_, "Jump", Motions[(int)motion].I);
		yield return null;

		motionAnimator_.speed = animSpeed;
		this.imageObject_.transform.localPosition = Vector3.zero;
		motionAnimator_.SetTrigger("Animation");
	}
}
