/*
 * Shows one scenario character at a time, optionally with a particle aura effect behind it.
 * Characters and effects are each created once per id or type and then cached; OnDisable destroys
 * the cached effects, while character models stay cached.
 */
using UnityEngine;
using System.Collections.Generic;
using starling;

public class MapScenarioCharaManager : MonoBehaviour
{
	[SerializeField]
	Camera fieldCamera_;

	MapScenarioChara currentChara_;
	GameObject currentAttachEffect_;
	Dictionary<int, MapScenarioChara> modelList_ = new Dictionary<int, MapScenarioChara>();

	/// <summary>
	/// Slot 0 is null; Show only indexes this array when the type is not None.
	/// </summary>
	readonly CachedGameObject[] AttachEffectPrefabs = new CachedGameObject[]
	{
		null,
		new CachedGameObject("Effect/UiEffect/UiAragamiAuraA"),
		new CachedGameObject("Effect/UiEffect/UiAragamiAuraB"),
	};
	Dictionary<MapCharaAttachEffectType, GameObject> attachEffectList_ = new Dictionary<MapCharaAttachEffectType, GameObject>();

	public bool IsShow { get { return currentChara_ != null; } }

	public Vector2 IconOffset
	{
		get { return IsShow ? currentChara_.IconOffset : Vector2.zero; }
	}

	public int ShowCharaId
	{
		get { return IsShow ? currentChara_.CharaId : 0; }
	}

	/// <summary>
	/// Destroying the effects here means the next Show instantiates them again.
	/// </summary>
	void OnDisable()
	{
		foreach(var v in attachEffectList_)
		{
			Destroy(v.Value);
		}
		attachEffectList_.Clear();
	}

	public void Show(int charaId, MapTransition transition, float animSpeed, Vector2 offset, MapCharaAttachEffectType effectType, float scale)
	{
		if(IsShow)
		{
			// Asking for the character already shown does nothing, so the effect type, offset and
			// transition passed in are ignored in that case.
			if( currentChara_.CharaId == charaId ) return;

			// The outgoing character always fades out at speed 1, whatever transition was
			// requested.
			Hide(MapTransition.Fade, 1.0f);
			currentChara_ = null;
		}

		//	アタッチエフェクト
		if (effectType != MapCharaAttachEffectType.None)
		{
			if (attachEffectList_.ContainsKey(effectType) == false)
			{
				var go = GameObject.Instantiate<GameObject>(AttachEffectPrefabs[(int)effectType].I, this.transform, false);
				// Scales the effect by PixelPerUnit so that its local offset lines up with the
				// character.
				go.transform.localScale = Vector3.one * CanvasExtensions.PixelPerUnit;
				attachEffectList_.Add(effectType, go);
			}
			currentAttachEffect_ = attachEffectList_[effectType];
			currentAttachEffect_.transform.localPosition = offset;
			foreach( var ps in currentAttachEffect_.GetComponentsInChildren<ParticleSystem>() )
			{
				ps.Play();
			}
		}

		if (modelList_.ContainsKey (charaId)) {
			currentChara_ = modelList_ [charaId];
		} else {
			// A new model is a RectTransform child, initialized before SetImage so that its
			// Animator override is already in place.
			var go = new GameObject("Model", typeof(RectTransform));
			go.transform.SetParent(this.transform, false);
			currentChara_ = go.AddComponent<MapScenarioChara>();
			currentChara_.Initialize();
			currentChara_.SetImage(charaId, fieldCamera_, null);
			modelList_.Add (charaId, currentChara_);
		}

		// The attach-effect argument is null here; the aura is handled by this manager instead.
		currentChara_.Show (null, transition, animSpeed, offset, scale);
	}

	public void Hide(MapTransition transition, float animSpeed)
	{
		if (IsShow) {
			currentChara_.Hide(transition, animSpeed);
			currentChara_ = null;
			if(currentAttachEffect_ != null)
			{
				// Stopping and clearing the particles removes any visible ones at once instead of
				// letting them fade out.
				foreach(var ps in currentAttachEffect_.GetComponentsInChildren<ParticleSystem>())
				{
					ps.Stop();
					ps.Clear();
				}
				currentAttachEffect_ = null;
			}
		}
	}

	public void PlayMotion(MapCharaMotion motion, float animSpeed)
	{
		if (IsShow) {
			currentChara_.PlayMotion (motion, animSpeed);
		}
	}
}
