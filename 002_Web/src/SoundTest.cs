/*
 * A sound test screen that lists BGM, SE, ME and voice names and plays one on tap, with volume
 * sliders and a BGM seek bar. Start loads the prefabs and wires four group toggles to four scroll
 * views through the shared Type index. Load then reads the saved settings, binds the sliders to
 * them and fills each list in its own frame. Update mirrors playback into the seek slider.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// BGM, SE, MEを確認するためのテストスクリプト
public class SoundTest : MonoBehaviour
{
	/// <summary>
	/// The order must match the toggle, scroll view and directory arrays, because the enum values
	/// index all three.
	/// </summary>
	enum Type
	{
		Bgm,
		Se,
		Me,
		Voice,
	}

	private GameObject playBgmTogglePrefab_;
	private GameObject playAudioButtonPrefab_;

	private CachedComponentFinder<Toggle>[] audioGroupToggles_ = 
	{
		new CachedComponentFinder<Toggle>("Canvas/AudioGroupToggle/Bgm"),
		new CachedComponentFinder<Toggle>("Canvas/AudioGroupToggle/Se"),
		new CachedComponentFinder<Toggle>("Canvas/AudioGroupToggle/Me"),
		new CachedComponentFinder<Toggle>("Canvas/AudioGroupToggle/Voice"),
	};
	private CachedComponentFinder<Transform>[] playAudioScrollViews_ = 
	{
		new CachedComponentFinder<Transform>("Canvas/AudioList/PlayBgmScrollView"),
		new CachedComponentFinder<Transform>("Canvas/AudioList/PlaySeScrollView"),
		new CachedComponentFinder<Transform>("Canvas/AudioList/PlayMeScrollView"),
		new CachedComponentFinder<Transform>("Canvas/AudioList/PlayVoiceScrollView"),
	};

	private CachedComponentFinder<Slider> bgmVolume_ = new CachedComponentFinder<Slider>("Canvas/VolumeSlider/Content/BgmVolume/Slider");
	private CachedComponentFinder<Slider> seVolume_ = new CachedComponentFinder<Slider>("Canvas/VolumeSlider/Content/SeVolume/Slider");
	private CachedComponentFinder<Slider> voiceVolume_ = new CachedComponentFinder<Slider>("Canvas/VolumeSlider/Content/VoiceVolume/Slider");
	private CachedComponentFinder<Slider> playBgmTime_ = new CachedComponentFinder<Slider>("Canvas/PlayBgmTime/Slider");

	Slider BgmVolume { get { return bgmVolume_.GetComponent(transform); } }
	Slider SeVolume { get { return seVolume_.GetComponent(transform); } }
	Slider VoiceVolume { get { return voiceVolume_.GetComponent(transform); } }
	Slider PlayBgmTime { get { return playBgmTime_.GetComponent(transform); } }

	private bool isBgmTimeChanged = true;

	/// <summary>
	/// Resource directories indexed by Type; GetResourceNameList reads the Voice entry, index 3,
	/// when no asset map is found.
	/// </summary>
	private readonly string[] audioDirectoryPaths = new string[]{
		"Audio/Bgm",
		"Audio/Se",
		"Audio/Me",
		"Audio/VoiceCommon",
	};

	private void Start()
	{
		DontDestroyObjects.LoadIfNotExits();
		SingletonBehaviour<AudioManager>.Instance.isPlayAudioLog_ = true;
		playBgmTogglePrefab_ = Resources.Load<GameObject>("PlayBgmToggle");
		playAudioButtonPrefab_ = Resources.Load<GameObject>("PlayAudioButton");
		foreach (Type type in Enum.GetValues(typeof(Type)))
		{
			// This index is shared by the toggle and scroll view arrays; for example, Se is 1, so
			// its toggle shows or hides PlaySeScrollView.
			int intType = (int)type;
			audioGroupToggles_[intType].GetComponent(transform).onValueChanged.AddListener(isOn =>
			{
				playAudioScrollViews_[intType].GetComponent(this.transform).gameObject.SetActive(isOn);
			});
			// Only the BGM list starts visible; each other list appears when its toggle is
			// switched on.
			playAudioScrollViews_[intType].GetComponent(transform).gameObject.SetActive(type == Type.Bgm);
		}
		StartCoroutine(Load());
	}

	private System.Collections.IEnumerator Load()
	{
		yield return Singleton<UserIdentifier.Body>.Instance.Load(null);
		yield return Singleton<LocalSaveData.Body>.Instance.Load(null, null);
		// The values are set before any listener is added, so loading them triggers no save and no
		// volume update.
		BgmVolume.value = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
		SeVolume.value = Singleton<LocalSaveData.Body>.Instance.SEVolume_;
		VoiceVolume.value = Singleton<LocalSaveData.Body>.Instance.VoiceVolume_;

		// Every slider change is saved at once; only the BGM listener also calls UpdateBgmVolume.
		BgmVolume.onValueChanged.AddListener(value =>
		{
			Singleton<LocalSaveData.Body>.Instance.BGMVolume_ = value;
			SingletonBehaviour<AudioManager>.Instance.UpdateBgmVolume();
			Singleton<LocalSaveData.Body>.Instance.Save();
		});
		SeVolume.onValueChanged.AddListener(value =>
		{
			Singleton<LocalSaveData.Body>.Instance.SEVolume_ = value;
			Singleton<LocalSaveData.Body>.Instance.Save();
		});
		VoiceVolume.onValueChanged.AddListener(value =>
		{
			Singleton<LocalSaveData.Body>.Instance.VoiceVolume_ = value;
			Singleton<LocalSaveData.Body>.Instance.Save();
		});
		PlayBgmTime.onValueChanged.AddListener(value =>
		{
			// A seek happens only for user moves while a BGM is playing; writes from Update arrive
			// with the flag false and are skipped.
			if (isBgmTimeChanged && !SingletonBehaviour<AudioManager>.Instance.PlayingBgmName.IsNullOrEmpty())
			{
				SingletonBehaviour<AudioManager>.Instance.PlayingBgmTimeRate = value;
			}
		});

		// Each yield moves on to a new frame, so the four lists are built one per frame rather
		// than all at once.
		yield return null;
		SetBgm();

		yield return null;
		SetAudio(Type.Se, name => AudioManager.PlaySe(name, -1));

		yield return null;
		SetAudio(Type.Me, name => AudioManager.PlayMe(name));

		yield return null;
		SetAudio(Type.Voice, name => SingletonBehaviour<AudioManager>.Instance.PlayVoice(name, -1));

		yield return null;
	}

	private void SetBgm()
	{
		List<string> list = GetResourceNameList(Type.Bgm);
		// Index 0 is the Bgm scroll view; BGM entries are toggles joined to the content's
		// ToggleGroup rather than plain buttons.
		Transform parent = playAudioScrollViews_[0].GetComponent(transform).Find("Viewport/Content");
		foreach (var name in list)
		{
			// Copied for the closure so that each toggle plays its own name.
			string tempName = name;

			GameObject obj = GameObject.Instantiate(playBgmTogglePrefab_, parent, false);
			obj.GetComponentInChildren<Text>().text = name;

			Toggle toggle = obj.GetComponent<Toggle>();
			toggle.group = parent.GetComponent<ToggleGroup>();
			toggle.onValueChanged.AddListener(isOn =>
			{
				// Only a toggle turning on plays; the toggle switched off alongside it is ignored.
				if(isOn)
				{
					AudioManager.PlayBgm(tempName, 0.5f);
				}
			});
		}
	}

	/// <summary>
	/// Builds one plain button per name, each passing its name to action; it is used for SE, ME and
	/// voice.
	/// </summary>
	private void SetAudio(Type type, System.Action<string> action)
	{
		List<string> list = GetResourceNameList(type);
		Transform parent = playAudioScrollViews_[(int)type].GetComponent(transform).Find("Viewport/Content");
		foreach (var name in list)
		{
			string tempName = name;

			GameObject obj = GameObject.Instantiate(playAudioButtonPrefab_, parent, false);
			obj.GetComponentInChildren<Text>().text = name;
			obj.GetComponent<Button>().onClick.AddListener(() => action(tempName));
		}
	}

	/// <summary>
	/// BGM, SE and ME names come from their enums. Voice names come from the asset bundle map, or
	/// from Resources when no map loads. A Type with no case returns an empty list.
	/// </summary>
	private List<string> GetResourceNameList(Type type)
	{
		List<string> list = new List<string>();
		switch (type)
		{
			case Type.Bgm:
				list = Enum.GetNames(typeof(Bgm)).ToList();
				break;
			case Type.Se:
				list = Enum.GetNames(typeof(Se)).ToList();
				break;
			case Type.Me:
				list = Enum.GetNames(typeof(Me)).ToList();
				break;
			case Type.Voice:
				// When a map is present, voice names are read from bundle entries without loading
				// any clips.
				var assetsMap = ResourceLoader.Load<AssetBundleMap>("AssetsMap", ResourceLoader.DataFolder.Root);
				if (assetsMap != null)
				{
					assetsMap.Apply();
					{
						// First block: file names of the entries under the VoiceCommon source
						// directory.
						string path = AssetBundleMap.Resources2AssetBundleSourceDir(audioDirectoryPaths[(int)type]);
						foreach(var item in assetsMap.Directory2AssetBundleName(path))
						{
							list.Add(Path.GetFileName(item.name_));
						}
					}
					{
						// Second block: .ogg files under Character with the extension stripped; a
						// path ending in x.ogg adds x, and other extensions are dropped.
						var path = AssetBundleMap.Resources2AssetBundleSourceDir("Character");
						foreach(string item in
							assetsMap.Directory2AssetBundleName(path)
									.Select(source => Path.GetFileName(source.path_))
									.Where(filename => Path.GetExtension(filename) == ".ogg")
									.Select(Path.GetFileNameWithoutExtension))
						{
							list.Add(item);
						}
					}
				}
				else
				{
					// Without a map, clips are loaded from Resources and listed by clip name,
					// VoiceCommon first and then Character.
					foreach (AudioClip clip in Resources.LoadAll<AudioClip>(audioDirectoryPaths[(int)type]))
					{
						list.Add(clip.name);
					}
					foreach (AudioClip clip in Resources.LoadAll<AudioClip>("Character"))
					{
						list.Add(clip.name);
					}
				}
				break;
			default:
				break;
		}
		return list;
	}

	/// <summary>
	/// Keeps the seek slider at the playing BGM's position, or at 0 when nothing is playing.
	/// </summary>
	private void Update()
	{
		if (!SingletonBehaviour<AudioManager>.Instance.PlayingBgmName.IsNullOrEmpty())
		{
			// This write fires the slider listener; with the flag false, the listener does not
			// seek back to the value just read.
			isBgmTimeChanged = false;
			PlayBgmTime.value = SingletonBehaviour<AudioManager>.Instance.PlayingBgmTimeRate;
			isBgmTimeChanged = true;
		}
		else
		{
			// When no BGM is playing, this write reaches the listener with the flag true, but the
			// listener's own playing check blocks any seek.
			PlayBgmTime.value = 0.0f;
		}
	}
}
