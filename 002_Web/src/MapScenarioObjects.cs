/*
 * Acts as the singleton entry point that scenario code calls to drive the scenario display layer:
 * background, character, picture, emotion icon, drawing effects, weather, screen effects and
 * tutorial arrows. Each of these is a component found under this object through a
 * CachedComponentFinder. The public methods mostly forward to that component, adding small guards
 * such as skipping empty names or invalid character ids. The Show* properties report what is
 * currently displayed. DisActive clears all visible parts, and LoadScenarioScene additively loads
 * the Scenario scene when IsValid is false.
 */
using UnityEngine;
using System.Collections;
using UniRx;

public class MapScenarioObjects : SingletonBehaviour<MapScenarioObjects>
{
	public enum TutorialArrowEffectType { MyChara }
	[SerializeField]
	private Tapguard tapguard_;
	/// <summary>
	/// Each finder is queried with this transform through the matching property below, so every
	/// part must sit somewhere under this object.
	/// </summary>
	private CachedComponentFinder<Canvas> cachedCanvas_ = new CachedComponentFinder<Canvas>();
	private CachedComponentFinder<MapScenarioBackGround> cachedBackGround_ = new CachedComponentFinder<MapScenarioBackGround>();
	private CachedComponentFinder<MapScenarioCharaManager> cachedCharaManager_ = new CachedComponentFinder<MapScenarioCharaManager>();
	private CachedComponentFinder<MapScenarioPicture> cachedPicture_ = new CachedComponentFinder<MapScenarioPicture>();
	private CachedComponentFinder<MapScenarioEmotionIcon> cachedEmotionIcon_ = new CachedComponentFinder<MapScenarioEmotionIcon>();
	private CachedComponentFinder<MapScenarioDrawingChar> cachedDrawingChar_ = new CachedComponentFinder<MapScenarioDrawingChar>();
	private CachedComponentFinder<MapScenarioDrawingLine> cachedDrawingLine_ = new CachedComponentFinder<MapScenarioDrawingLine>();
	private CachedComponentFinder<MapScenarioWeather> cachedWeather_ = new CachedComponentFinder<MapScenarioWeather>();
	private CachedComponentFinder<MapScenarioScreenEffect> cachedScreenEffect_ = new CachedComponentFinder<MapScenarioScreenEffect>();
	private CachedComponentFinder<MapScenarioTutorialArrow> cachedTutorialArrow_ = new CachedComponentFinder<MapScenarioTutorialArrow>();

	public Tapguard TapGuard { get { return tapguard_; } }
	private Canvas CachedCanvas { get { return cachedCanvas_.GetComponentInChildren(transform); } }
	private MapScenarioBackGround CachedBackGround { get { return cachedBackGround_.GetComponentInChildren(transform); } }
	private MapScenarioCharaManager CachedCharaManager { get { return cachedCharaManager_.GetComponentInChildren(transform); } }
	private MapScenarioPicture CachedPicture { get { return cachedPicture_.GetComponentInChildren(transform); } }
	private MapScenarioEmotionIcon CachedEmotionIcon { get { return cachedEmotionIcon_.GetComponentInChildren(transform); } }
	private MapScenarioDrawingChar CachedDrawingChar { get { return cachedDrawingChar_.GetComponentInChildren(transform); } }
	private MapScenarioDrawingLine CachedDrawingLine { get { return cachedDrawingLine_.GetComponentInChildren(transform); } }
	private MapScenarioWeather CachedWeather { get { return cachedWeather_.GetComponentInChildren(transform); } }
	private MapScenarioScreenEffect CachedScreenEffect { get { return cachedScreenEffect_.GetComponentInChildren(transform); } }
	private MapScenarioTutorialArrow TutorialArrow { get { return cachedTutorialArrow_.GetComponentInChildren(transform); } }

	// 現在の表示情報を登録
	public string ShowBgName { get { return CachedBackGround.ShowBgName; } }
	public int ShowCharaId { get { return CachedCharaManager.ShowCharaId; } }
	/// <summary>
	/// Unlike the other Show* properties, the picture name is tracked here: it is set by
	/// ShowPicture and reset to empty by HidePicture.
	/// </summary>
	public string ShowPictureName { get; private set; }
	public MapWeather ShowWeatherType { get { return CachedWeather.ShowWeatherType; } }

	// 起動時に初期化しておく
	void Start()
	{
		// Initialize creates the picture's transition and image objects; ShowPicture and
		// HidePicture need these, so they rely on Start having run first.
		CachedPicture.Initialize();
		ShowPictureName = string.Empty;
	}

	// タップガード
	public void SetTapguardActive(bool isActive)
	{
		TapGuard.gameObject.SetActive(isActive);
	}

	// 背景
	public void ShowBackGround(string bgPrefabName)
	{
		// A null or empty name leaves the current background as it is, rather than clearing it.
		if (!bgPrefabName.IsNullOrEmpty())
		{
			CachedBackGround.Show(bgPrefabName);
		}
	}
	public void HideBackGround()
	{
		CachedBackGround.Hide();
	}

	// キャラクター
	public void ShowChara(int charaId, MapTransition transition, float animSpeed = 1.0f,
		Vector2 offset = new Vector2(), MapCharaAttachEffectType effectType = MapCharaAttachEffectType.None, float scale = 1.0f)
	{
		// An id that CharacterMasterData rejects is ignored, and any character already shown stays
		// on screen.
		if (!CharacterMasterData.IsValidId(charaId))
		{
			return;
		}
		CachedCharaManager.Show(charaId, transition, animSpeed, offset, effectType, scale);
	}
	public void HideChara(MapTransition transition, float animSpeed = 1.0f)
	{
		CachedCharaManager.Hide(transition, animSpeed);
		// The emotion icon is cleared with the character, because its position comes from the
		// character's IconOffset.
		CachedEmotionIcon.Show(MapEmotionIcon.None, Vector2.zero);
	}

	// ピクチャー
	public void ShowPicture(string pictureName, MapTransition transition,float animSpeed = 1.0f, Vector2 offset = new Vector2(), float scale = 1.0f)
	{
		if (pictureName.IsNullOrEmpty())
		{
			return;
		}
		// The sprite is loaded by name from the picture folder; if the result is null, OnShow
		// keeps the previous sprite and only replays the transition.
		var sprite = ResourceLoader.Load<Sprite>("UI/_Common/Textures/Picture/" + pictureName, ResourceLoader.DataFolder.Root);
		CachedPicture.Show(sprite, transition, animSpeed, offset, scale);
		// The name is recorded as soon as the show starts, not when its transition finishes.
		ShowPictureName = pictureName;
	}
	public void HidePicture(MapTransition transition, float animSpeed = 1.0f)
	{
		CachedPicture.Hide(transition, animSpeed);
		ShowPictureName = string.Empty;
	}

	// キャラクター　モーション表示
	public void PlayCharaMotion(MapCharaMotion motion, float animSpeed = 1.0f)
	{
		CachedCharaManager.PlayMotion(motion, animSpeed);
	}

	// 感情アイコン
	// キャラ表示中はキャラ基準でオフセット
	public void ShowEmotionIcon(MapEmotionIcon icon, Vector2 offset)
	{
		// None always passes, so the icon can be cleared even with no character. Any other icon is
		// dropped unless a character is shown, and its offset is shifted by that character's
		// IconOffset.
		if (icon == MapEmotionIcon.None || CachedCharaManager.IsShow)
		{
			// キャラ非表示なら無視
			CachedEmotionIcon.Show(icon, offset + CachedCharaManager.IconOffset);
		}
	}

	// お絵かき
	public void ShowDrawingChar(MapDrawingChar drawingChar, Vector2 offset)
	{
		CachedDrawingChar.Show(drawingChar, offset);
	}

	// お絵かき　線
	public void ShowDrawingLine(MapDrawingLine drawingLine, Vector2 offset)
	{
		CachedDrawingLine.Show(drawingLine, offset);
	}

	// 天気
	public void ShowWeather(MapWeather weather)
	{
		CachedWeather.Show(weather);
	}

	// スクリーンエフェクト
	public IEnumerator PlayScreenEffect(MapScreenEffect effect, float animSpeed = 1.0f)
	{
		// Yielding the inner enumerator makes callers wait until the effect has finished.
		yield return CachedScreenEffect.Play(effect, animSpeed);
	}

	// チュートリアル的な矢印
	public void ShowTutorialArrow(int index, TutorialArrowType type, Vector2 offset)
	{
		TutorialArrow.Show(index, type, offset);
	}
	public void HideTutorialArrow(int index)
	{
		TutorialArrow.Hide(index);
	}

	// シナリオパートを無効に(表示しているものを全部消す)
	public void DisActive()
	{
		// The icon and drawing effects are cleared at once, while the character and picture fade
		// out at normal speed. The weather and tutorial arrows are left as they are.
		ShowEmotionIcon(MapEmotionIcon.None, Vector2.zero);
		ShowDrawingChar(MapDrawingChar.None, Vector2.zero);
		ShowDrawingLine(MapDrawingLine.None, Vector2.zero);
		HideChara(MapTransition.Fade, 1.0f);
		HideBackGround();
		HidePicture(MapTransition.Fade, 1.0f);
	}

	// シーンを読み込む
	public static IEnumerator LoadScenarioScene()
	{
		if (!IsValid)
		{
			// The scene is loaded additively so the scene that is already open stays loaded;
			// StartAsCoroutine lets this coroutine wait for the load to finish.
			yield return ResourceLoader.LoadSceneAsync("Scenario", UnityEngine.SceneManagement.LoadSceneMode.Additive).StartAsCoroutine();
		}
	}
}
