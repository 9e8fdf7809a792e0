/*
 * Plays the game's background music, one-shot and looping sound effects, character voices and
 * short musical jingles (ME) through AudioSource components that the singleton adds to its own
 * game object. Callers use the static methods, which do nothing or return null when no instance is
 * valid. BGM changes are deferred: PlayBgm and StopBgm only record a request, and a per-frame
 * observer starts the play or stop coroutine once the request differs from the last one handled. A
 * track with a loop point plays an intro on one source and hands off to a looping body on the
 * second, scheduled on the DSP clock. An ME fades out and pauses the BGM, then resumes it
 * afterwards.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections.Generic;

public class AudioManager : SingletonBehaviour<AudioManager>
{
	private const int SeSourceNum = 8;

	private const int VoiceSourceNum = 7;

	/// <summary>
	/// When true, the empty logging branches are entered; they produce no output.
	/// </summary>
	public bool isPlayAudioLog_;

	/// <summary>
	/// Index 0 plays the non-looping intro of a track that has a loop point; index 1 loops, holding
	/// either the "_Loop" body or the whole track when there is no loop point.
	/// </summary>
	private AudioSource[] bgmSources_ = new AudioSource[2];

	/// <summary>
	/// Sized to match SeSourceNum; a layer passed to the SE methods indexes this array directly, so
	/// it must be 0 to 7.
	/// </summary>
	private AudioSource[] seSources_ = new AudioSource[8];

	/// <summary>
	/// Sized to match VoiceSourceNum; a voice layer must be 0 to 6.
	/// </summary>
	private AudioSource[] voiceSources_ = new AudioSource[7];

	private AudioSource meSources_;

	private string playingBgmName_ = string.Empty;

	/// <summary>
	/// Pending BGM name; empty means the request is to stop the BGM.
	/// </summary>
	private string requestBgmName_ = string.Empty;

	/// <summary>
	/// The request that RequestBgmAction last acted on; the Update observer fires only while this
	/// differs from requestBgmName_.
	/// </summary>
	private string keepedRequestBgmName_ = string.Empty;

	private float requestBgmFadeTime_ = 0.5f;

	private IEnumerator playBgmCoroutine_;

	private IEnumerator stopBgmCoroutine_;

	private IEnumerator playMeCoroutine_;

	private BgmLoopPointMasterDataBundle bgmLoopPoints_;

	private BgmLoopPointMasterData currentLoopPoint_;

	/// <summary>
	/// Maps each voice type to the file suffix used in voice clip paths; PlayVoice(string) also
	/// searches it in reverse to turn a suffix back into a type.
	/// </summary>
	private readonly Dictionary<Voice, string> VoiceNameTbl = new Dictionary<Voice, string>
	{
		{
			Voice.BattleStart,
			"battle_start"
		},
		{
			Voice.BattleAttack,
			"battle_attack"
		},
		{
			Voice.BattleSkill,
			"battle_skill"
		},
		{
			Voice.BattleSpecial,
			"battle_special"
		},
		{
			Voice.BattleDeath,
			"battle_death"
		},
		{
			Voice.BattleVictory,
			"battle_victory"
		},
		{
			Voice.BattleKamui,
			"battle_kamui"
		},
		{
			Voice.BattleAdvent,
			"battle_advent"
		},
		{
			Voice.MapStart,
			"map_start"
		},
		{
			Voice.CharaSpeech,
			"chara_speech"
		}
	};

	private readonly Dictionary<AssistVoice, string> AssistVoiceNameTbl = new Dictionary<AssistVoice, string>
	{
		{
			AssistVoice.Speech1,
			"chara_speech_1"
		},
		{
			AssistVoice.Speech2,
			"chara_speech_2"
		},
		{
			AssistVoice.Speech3,
			"chara_speech_3"
		},
		{
			AssistVoice.BattleCutin,
			"battle_assist"
		}
	};

	public string PlayingBgmName
	{
		get
		{
			return playingBgmName_;
		}
	}

	/// <summary>
	/// Fraction of the track already played, in the range 0 to 1. During the loop body, the intro's
	/// length stands for the full length. Example: loop start 88200 samples at 44100 Hz is 2 s,
	/// loop time 3 s and intro length 10 s give (2 + 3) / 10 = 0.5.
	/// </summary>
	public float PlayingBgmTimeRate
	{
		get
		{
			if (bgmSources_[0].clip != null && bgmSources_[0].isPlaying)
			{
				return bgmSources_[0].time / bgmSources_[0].clip.length;
			}
			if (bgmSources_[1].clip != null && bgmSources_[1].isPlaying)
			{
				if (IsValidLoopPoint)
				{
					return ((float)currentLoopPoint_.loopStartSample_ / (float)bgmSources_[1].clip.frequency + bgmSources_[1].time) / bgmSources_[0].clip.length;
				}
				return bgmSources_[1].time / bgmSources_[1].clip.length;
			}
			return 0f;
		}
		set
		{
			// While the intro is playing, seeking it moves the handoff point, so the loop body's
			// scheduled start is recomputed from the new intro position.
			if (bgmSources_[0].clip != null && bgmSources_[0].isPlaying)
			{
				bgmSources_[0].time = bgmSources_[0].clip.length * value;
				double scheduledEndTime = GetStartScheduledTime(bgmSources_[0].clip, bgmSources_[0].time);
				bgmSources_[0].SetScheduledEndTime(scheduledEndTime);
				bgmSources_[1].PlayScheduled(scheduledEndTime);
			}
			else if (bgmSources_[1].clip != null && bgmSources_[1].isPlaying)
			{
				if (IsValidLoopPoint)
				{
					// Converts the track position to a position inside the loop body by
					// subtracting the loop start in seconds, clamped at 0. Example: 0.5 of a 10 s
					// intro minus 2 s gives 3 s.
					bgmSources_[1].time = Mathf.Max(0f, bgmSources_[0].clip.length * value - (float)currentLoopPoint_.loopStartSample_ / (float)bgmSources_[1].clip.frequency);
				}
				else
				{
					bgmSources_[1].time = bgmSources_[1].clip.length * value;
				}
			}
		}
	}

	public AudioClip LastPlayingMeClip
	{
		get;
		private set;
	}

	public bool IsPlayingMe
	{
		get;
		private set;
	}

	private bool IsValidLoopPoint
	{
		get
		{
			// A loop point counts only when its end sample is positive; a missing entry or a zero
			// end means the track loops as a single clip.
			return currentLoopPoint_ != null && 0 < currentLoopPoint_.loopEndSample_;
		}
	}

	/// <summary>
	/// Adds 2 BGM, 8 SE, 1 ME and 7 voice sources, which is 18 in all, then subscribes the
	/// per-frame request check and loads the loop point table.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		bgmSources_[0] = base.gameObject.AddComponent<AudioSource>();
		bgmSources_[1] = base.gameObject.AddComponent<AudioSource>();
		bgmSources_[0].loop = false;
		bgmSources_[1].loop = true;
		for (int i = 0; i < seSources_.Length; i++)
		{
			seSources_[i] = base.gameObject.AddComponent<AudioSource>();
		}
		meSources_ = base.gameObject.AddComponent<AudioSource>();
		for (int j = 0; j < voiceSources_.Length; j++)
		{
			voiceSources_[j] = base.gameObject.AddComponent<AudioSource>();
		}
		keepedRequestBgmName_ = string.Empty;
		// While an ME is playing, RequestBgmAction returns early without updating
		// keepedRequestBgmName_, so the request is retried every frame until the ME ends.
		this.UpdateAsObservable().Where((Unit _) => !keepedRequestBgmName_.Equals(requestBgmName_)).Subscribe(delegate
		{
			RequestBgmAction();
		});
		bgmLoopPoints_ = ResourceLoader.Load<BgmLoopPointMasterDataBundle>(0, ResourceLoader.DataFolder.BgmLoopPoint);
	}

	public static void PlayBgm(string name, float fadeTime = 0.5f)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayBgmImpl(name, fadeTime);
		}
	}

	public static void PlayBgm(Bgm bgm, float fadeTime = 0.5f)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayBgmImpl(bgm.ToString(), fadeTime);
		}
	}

	/// <summary>
	/// Only records the request. Asking for the name most recently acted on starts nothing, because
	/// the observer sees no difference.
	/// </summary>
	private void PlayBgmImpl(string name, float fadeTime = 0.5f)
	{
		requestBgmName_ = name;
		requestBgmFadeTime_ = fadeTime;
	}

	private IEnumerator OnPlayBgm(string name, float time)
	{
		// Holds a new track back until any ME has finished.
		yield return new WaitWhile(() => playMeCoroutine_ != null);
		if (isPlayAudioLog_)
		{
		}
		AudioClip clip = null;
		yield return LoadBgm(name, delegate(AudioClip c)
		{
			clip = c;
		});
		if (clip == null)
		{
			yield break;
		}
		// The same clip already on either source and playing means nothing changes; the current
		// playback keeps going without a restart or fade.
		if (clip == bgmSources_[0].clip || clip == bgmSources_[1].clip)
		{
			if (bgmSources_[0].isPlaying || bgmSources_[1].isPlaying)
			{
				yield break;
			}
		}
		// Fades out and unloads the current track before the new clip is assigned.
		yield return OnStopBgm(time);
		if (isPlayAudioLog_)
		{
		}
		playingBgmName_ = name;
		bgmSources_[0].volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
		bgmSources_[1].volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
		currentLoopPoint_ = bgmLoopPoints_.values_.FirstOrDefault((BgmLoopPointMasterData v) => v.bgmName_ == name);
		if (IsValidLoopPoint)
		{
			AudioClip loopClip = null;
			yield return LoadBgm(name + "_Loop", delegate(AudioClip c)
			{
				loopClip = c;
			});
			if (loopClip == null)
			{
				// A loop point with no matching "_Loop" clip is treated as a fatal error rather
				// than falling back to a single looping clip.
				throw new Exception(string.Format("{0}がみつかりませんでした", name + "_Loop"));
			}
			// The intro stops and the loop body starts at the same DSP time, so the handoff is
			// sample-accurate and independent of frame timing.
			double endTime = GetStartScheduledTime(clip, 0f);
			bgmSources_[0].clip = clip;
			bgmSources_[0].time = 0f;
			bgmSources_[0].Play();
			bgmSources_[0].SetScheduledEndTime(endTime);
			bgmSources_[1].clip = loopClip;
			bgmSources_[1].time = 0f;
			bgmSources_[1].PlayScheduled(endTime);
		}
		else
		{
			// With no loop point, source 0 is cleared so that the time, fade and stop code treat
			// source 1 as the only track.
			bgmSources_[0].clip = null;
			bgmSources_[1].clip = clip;
			bgmSources_[1].time = 0f;
			bgmSources_[1].Play();
		}
		yield return BgmFadeIn(time, Singleton<LocalSaveData.Body>.Instance.BGMVolume_);
	}

	/// <summary>
	/// Returns the DSP time at which the intro reaches the loop end, given how far into it playback
	/// already is. Requires currentLoopPoint_ to be non-null. Example: loop end 441000 samples at
	/// 44100 Hz is 10 s, so an offset of 3 s gives dspTime + 7.
	/// </summary>
	private double GetStartScheduledTime(AudioClip clip, float offsetTime)
	{
		double num = (double)currentLoopPoint_.loopEndSample_ / (double)clip.frequency;
		return AudioSettings.dspTime + num - (double)offsetTime;
	}

	public static void StopBgm(float fadeTime = 0.5f)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.StopBgmImpl(fadeTime);
		}
	}

	/// <summary>
	/// An empty request name is what makes RequestBgmAction choose OnStopBgm.
	/// </summary>
	private void StopBgmImpl(float fadeTime = 0.5f)
	{
		requestBgmName_ = string.Empty;
		requestBgmFadeTime_ = fadeTime;
	}

	private IEnumerator OnStopBgm(float time)
	{
		yield return null;
		// A loop body that has a clip but is not yet audible is stopped directly, since the fade
		// below only runs for sources that are playing.
		if (bgmSources_[1].clip != null && !bgmSources_[1].isPlaying)
		{
			bgmSources_[1].Stop();
		}
		AudioSource[] array = bgmSources_;
		// Sources are faded one after the other, so a stop can take up to twice the fade time.
		foreach (AudioSource audioSource in array)
		{
			if (!(audioSource.clip != null))
			{
				continue;
			}
			if (isPlayAudioLog_)
			{
			}
			if (audioSource.isPlaying)
			{
				yield return BgmFadeOut(time, audioSource.volume);
			}
			audioSource.Stop();
		}
		if (bgmSources_[0].clip != null)
		{
			ResourceLoader.UnloadAsset(bgmSources_[0].clip);
			bgmSources_[0].clip = null;
		}
		if (bgmSources_[1].clip != null)
		{
			ResourceLoader.UnloadAsset(bgmSources_[1].clip);
			bgmSources_[1].clip = null;
			// The loop point is cleared only together with source 1's clip, which every track,
			// with or without a loop point, sets.
			currentLoopPoint_ = null;
		}
		if (!AssetBundleConfig.Get().simulation_)
		{
			// The bundle is released under the lowercased track name, except in asset bundle
			// simulation mode.
			AssetBundleManager.UnloadAssetBundle(playingBgmName_.ToLower(), false, null);
		}
		playingBgmName_ = string.Empty;
	}

	public static AudioSource PlaySe(string name, int layer = -1)
	{
		if (!SingletonBehaviour<AudioManager>.IsValid)
		{
			return null;
		}
		return SingletonBehaviour<AudioManager>.Instance.PlaySeImpl(name, layer);
	}

	public static AudioSource PlaySe(Se se, int layer = -1)
	{
		if (!SingletonBehaviour<AudioManager>.IsValid)
		{
			return null;
		}
		return SingletonBehaviour<AudioManager>.Instance.PlaySeImpl(se.ToString(), layer);
	}

	/// <summary>
	/// With layer -1 the first idle SE source is used. If all are busy, PlayAudio falls back to SE
	/// source 0 and cuts off whatever it was playing.
	/// </summary>
	private AudioSource PlaySeImpl(string name, int layer = -1)
	{
		AudioSource result = PlayAudio(GetAudioSource(layer), LoadSe(name), false, Singleton<LocalSaveData.Body>.Instance.SEVolume_);
		if (isPlayAudioLog_)
		{
		}
		return result;
	}

	public static void StopSe(AudioSource seSource)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.StopSeImpl(seSource);
		}
	}

	private void StopSeImpl(AudioSource seSource)
	{
		// Only stops a source that belongs to this manager's SE pool and is currently playing;
		// anything else is ignored.
		bool flag = seSource != null && seSource.isPlaying && seSources_.FirstOrDefault((AudioSource a) => a == seSource) != null;
		if (isPlayAudioLog_)
		{
		}
		if (!flag)
		{
			return;
		}
		seSource.Stop();
		string message = $"stop bgm se name : {seSource.clip.name}";
	}

	public static void PlayMe(string name)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayMeImpl(name);
		}
	}

	public static void PlayMe(Me me)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayMeImpl(me.ToString());
		}
	}

	private void PlayMeImpl(string name)
	{
		// The field stays non-null while the ME runs, which is what OnPlayBgm waits on; the
		// delegate passed in clears it.
		playMeCoroutine_ = OnPlayMe(name);
		this.StartCoroutine(playMeCoroutine_, delegate
		{
			playMeCoroutine_ = null;
		});
		if (isPlayAudioLog_)
		{
		}
	}

	/// <summary>
	/// Fades the BGM out over 0.25 s, pauses it and halts any pending BGM coroutine. It then plays
	/// the ME at BGM volume and waits for the ME to end before restoring the music.
	/// </summary>
	public IEnumerator OnPlayMe(string name)
	{
		IsPlayingMe = true;
		float volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
		yield return BgmFadeOut(0.25f, volume);
		BgmPause();
		if (playBgmCoroutine_ != null)
		{
			StopCoroutine(playBgmCoroutine_);
		}
		LastPlayingMeClip = LoadMe(name);
		PlayAudio(meSources_, LastPlayingMeClip, false, Singleton<LocalSaveData.Body>.Instance.BGMVolume_);
		if (meSources_ != null)
		{
			yield return new WaitWhile(() => meSources_.isPlaying);
		}
		// Restarts the same halted enumerator, so the interrupted track change carries on from its
		// last yield instead of starting over.
		if (playBgmCoroutine_ != null)
		{
			this.StartCoroutine(playBgmCoroutine_, delegate
			{
				playBgmCoroutine_ = null;
			});
		}
		if (playBgmCoroutine_ == null)
		{
			BgmUnPause();
			// While paused, the DSP clock kept running, so the loop body's scheduled start is
			// recomputed from the intro's current position.
			if (bgmSources_[0].clip != null && bgmSources_[0].isPlaying)
			{
				double scheduledEndTime = GetStartScheduledTime(bgmSources_[0].clip, bgmSources_[0].time);
				bgmSources_[0].SetScheduledEndTime(scheduledEndTime);
				bgmSources_[1].PlayScheduled(scheduledEndTime);
			}
			yield return BgmFadeIn(0.25f, volume);
		}
		if (meSources_ != null)
		{
			meSources_.clip = null;
		}
		LastPlayingMeClip = null;
		IsPlayingMe = false;
	}

	public static AudioSource PlayLoopSe(string name, int layer = -1)
	{
		if (!SingletonBehaviour<AudioManager>.IsValid)
		{
			return null;
		}
		return SingletonBehaviour<AudioManager>.Instance.PlayLoopSeImpl(name, layer);
	}

	public static AudioSource PlayLoopSe(Se se, int layer = -1)
	{
		if (!SingletonBehaviour<AudioManager>.IsValid)
		{
			return null;
		}
		return SingletonBehaviour<AudioManager>.Instance.PlayLoopSeImpl(se.ToString(), layer);
	}

	private AudioSource PlayLoopSeImpl(string name, int layer = -1)
	{
		if (isPlayAudioLog_)
		{
		}
		return PlayAudio(GetAudioSource(layer), LoadSe(name), true, Singleton<LocalSaveData.Body>.Instance.SEVolume_);
	}

	public static void StopLoopSe(AudioSource loopSeSource)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.StopLoopSeImpl(loopSeSource);
		}
	}

	private void StopLoopSeImpl(AudioSource loopSeSource)
	{
		// Also requires the loop flag, so a one-shot SE on the same source is not stopped by
		// mistake.
		bool flag = loopSeSource != null && loopSeSource.loop && loopSeSource.isPlaying && seSources_.FirstOrDefault((AudioSource a) => a == loopSeSource) != null;
		if (isPlayAudioLog_)
		{
		}
		if (!flag)
		{
			return;
		}
		string message = $"stop bgm loop se name : {loopSeSource.clip.name}";
		loopSeSource.Stop();
		// Clearing loop lets a later check tell that this source no longer holds a looping SE.
		loopSeSource.loop = false;
	}

	public static void PlayLoopSeForSeconds(Se se, float time, int layer = -1)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.StartCoroutine(WaitForPlayLoopSeForSeconds(se, time, layer));
		}
	}

	/// <summary>
	/// A null source, returned when the clip did not load, passes through to StopLoopSe, which
	/// ignores it.
	/// </summary>
	public static IEnumerator WaitForPlayLoopSeForSeconds(Se se, float loopSec, int layer = -1)
	{
		AudioSource source = PlayLoopSe(se, layer);
		yield return new WaitForSeconds(loopSec);
		StopLoopSe(source);
	}

	public static void PlayVoice(int charaId, Voice type, int layer = -1)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayAudio(SingletonBehaviour<AudioManager>.Instance.GetVoiceSource(layer), SingletonBehaviour<AudioManager>.Instance.LoadVoice(charaId, type), false, Singleton<LocalSaveData.Body>.Instance.VoiceVolume_);
			if (SingletonBehaviour<AudioManager>.Instance.isPlayAudioLog_)
			{
			}
		}
	}

	public static void PlayAssistVoice(int charaId, AssistVoice type, int layer = -1)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayAudio(SingletonBehaviour<AudioManager>.Instance.GetVoiceSource(layer), SingletonBehaviour<AudioManager>.Instance.LoadAssistVoice(charaId, type), false, Singleton<LocalSaveData.Body>.Instance.VoiceVolume_);
			if (SingletonBehaviour<AudioManager>.Instance.isPlayAudioLog_)
			{
			}
		}
	}

	public static void PlayVoiceCommon(string name, int layer = -1)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			SingletonBehaviour<AudioManager>.Instance.PlayAudio(SingletonBehaviour<AudioManager>.Instance.GetVoiceSource(layer), SingletonBehaviour<AudioManager>.Instance.LoadVoiceCommon(name), false, Singleton<LocalSaveData.Body>.Instance.VoiceVolume_);
			if (SingletonBehaviour<AudioManager>.Instance.isPlayAudioLog_)
			{
			}
		}
	}

	/// <summary>
	/// Parses names of the form "v" + five digits + "_" + suffix. Example: "v10001_battle_start"
	/// gives Substring(1, 5) = "10001", then the text after the first '_' is "battle_start", which
	/// maps to Voice.BattleStart. Names containing "v_common" go to the common voice folder
	/// instead.
	/// </summary>
	public void PlayVoice(string name, int layer = -1)
	{
		if (SingletonBehaviour<AudioManager>.IsValid)
		{
			if (name.IndexOf("v_common") >= 0)
			{
				PlayVoiceCommon(name);
				return;
			}
			string s = name.Substring(1, 5);
			int charaId = 0;
			if (int.TryParse(s, out charaId))
			{
				int startIndex = name.IndexOf('_') + 1;
				string typeName = name.Substring(startIndex, name.Length - startIndex);
				KeyValuePair<Voice, string> keyValuePair = VoiceNameTbl.FirstOrDefault((KeyValuePair<Voice, string> value) => value.Value == typeName);
				if (!keyValuePair.Equals(null))
				{
					SingletonBehaviour<AudioManager>.Instance.PlayAudio(GetVoiceSource(layer), SingletonBehaviour<AudioManager>.Instance.LoadVoice(charaId, keyValuePair.Key), false, Singleton<LocalSaveData.Body>.Instance.VoiceVolume_);
				}
			}
		}
	}

	/// <summary>
	/// Applies the saved BGM volume to both BGM sources at once.
	/// </summary>
	public void UpdateBgmVolume()
	{
		bgmSources_[0].volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
		bgmSources_[1].volume = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
	}

	/// <summary>
	/// A null clip returns null and plays nothing. A null source falls back to SE source 0, even
	/// for voices. Playback always restarts from time 0 with the given loop flag and volume.
	/// </summary>
	private AudioSource PlayAudio(AudioSource source, AudioClip clip, bool isLoop, float volume)
	{
		if (clip == null)
		{
			return null;
		}
		if (source == null)
		{
			source = seSources_[0];
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = isLoop;
		source.time = 0f;
		source.Play();
		return source;
	}

	/// <summary>
	/// A non-negative layer selects that source even if it is busy. Otherwise the first idle one is
	/// used, or null if all are playing.
	/// </summary>
	private AudioSource GetAudioSource(int layer)
	{
		if (layer >= 0)
		{
			return seSources_[layer];
		}
		return seSources_.FirstOrDefault((AudioSource s) => !s.isPlaying);
	}

	private AudioSource GetVoiceSource(int layer)
	{
		if (layer >= 0)
		{
			return voiceSources_[layer];
		}
		return voiceSources_.FirstOrDefault((AudioSource s) => !s.isPlaying);
	}

	/// <summary>
	/// Ramps both BGM sources from 0 to maxVolume, with the predicate running once per frame.
	/// Unscaled delta time keeps the fade unaffected by Time.timeScale. Example: with time 0.5, the
	/// volume at t = 0.25 is maxVolume * 0.5.
	/// </summary>
	private IEnumerator BgmFadeIn(float time, float maxVolume)
	{
		AudioSource source = (bgmSources_[0].clip != null && bgmSources_[0].isPlaying) ? bgmSources_[0] : bgmSources_[1];
		if (!(source.clip == null))
		{
			float t = 0f;
			yield return new WaitWhile(delegate
			{
				float volume = maxVolume * (t / time);
				bgmSources_[0].volume = (bgmSources_[1].volume = volume);
				t += Time.unscaledDeltaTime;
				return t < time;
			});
			bgmSources_[0].volume = (bgmSources_[1].volume = maxVolume);
		}
	}

	/// <summary>
	/// Unlike the fade-in, only the audible source is ramped down: the intro if it is playing,
	/// otherwise the loop source.
	/// </summary>
	private IEnumerator BgmFadeOut(float time, float maxVolume)
	{
		AudioSource source = (bgmSources_[0].clip != null && bgmSources_[0].isPlaying) ? bgmSources_[0] : bgmSources_[1];
		if (!(source.clip == null))
		{
			float t = 0f;
			yield return new WaitWhile(delegate
			{
				source.volume = maxVolume - maxVolume * (t / time);
				t += Time.unscaledDeltaTime;
				return t < time;
			});
			source.volume = 0f;
		}
	}

	private void BgmPause()
	{
		bgmSources_[0].Pause();
		bgmSources_[1].Pause();
	}

	private void BgmUnPause()
	{
		bgmSources_[0].UnPause();
		bgmSources_[1].UnPause();
	}

	/// <summary>
	/// Keeps yielding until the async load delivers a non-null clip, then hands it to the callback.
	/// </summary>
	private IEnumerator LoadBgm(string name, Action<AudioClip> action)
	{
		AudioClip clip = null;
		ResourceLoader.LoadAsync<AudioClip>(name, delegate(AudioClip c)
		{
			clip = c;
		}, ResourceLoader.DataFolder.Bgm);
		yield return new WaitWhile(() => clip == null);
		action(clip);
	}

	private AudioClip LoadSe(string name)
	{
		return ResourceLoader.Load<AudioClip>(name, ResourceLoader.DataFolder.Se);
	}

	private AudioClip LoadMe(string name)
	{
		return ResourceLoader.Load<AudioClip>(name, ResourceLoader.DataFolder.Me);
	}

	private AudioClip LoadVoice(int charaId, Voice type)
	{
		if (VoiceNameTbl.ContainsKey(type))
		{
			string folderPath = ResourceLoader.GetFolderPath(ResourceLoader.DataFolder.Voice);
			string idString = ResourceLoader.GetIdString(charaId, ResourceLoader.DataFolder.Voice);
			// The id string appears in both the folder and the file name. Example: id string
			// "10001" with BattleStart gives folderPath + "10001/Voices/v10001_battle_start",
			// loaded relative to the root folder.
			string name = StringExtensions.Formats("{0}{1}/Voices/v{1}_{2}", folderPath, idString, VoiceNameTbl[type]);
			return ResourceLoader.Load<AudioClip>(name, ResourceLoader.DataFolder.Root);
		}
		return null;
	}

	private AudioClip LoadAssistVoice(int assistCharaId, AssistVoice type)
	{
		if (AssistVoiceNameTbl.ContainsKey(type))
		{
			string folderPath = ResourceLoader.GetFolderPath(ResourceLoader.DataFolder.AssistVoice);
			string idString = ResourceLoader.GetIdString(assistCharaId, ResourceLoader.DataFolder.AssistVoice);
			string name = StringExtensions.Formats("{0}{1}/Voices/v{1}_{2}", folderPath, idString, AssistVoiceNameTbl[type]);
			return ResourceLoader.Load<AudioClip>(name, ResourceLoader.DataFolder.Root);
		}
		return null;
	}

	private AudioClip LoadVoiceCommon(string name)
	{
		string name2 = StringExtensions.Formats("Audio/VoiceCommon/{0}", name);
		return ResourceLoader.Load<AudioClip>(name2, ResourceLoader.DataFolder.Root);
	}

	/// <summary>
	/// Records the request as handled, cancels any running BGM play or stop coroutine, and then
	/// starts exactly one of the two. The delegates passed in clear the coroutine fields.
	/// </summary>
	private void RequestBgmAction()
	{
		if (IsPlayingMe)
		{
			return;
		}
		keepedRequestBgmName_ = requestBgmName_;
		if (playBgmCoroutine_ != null)
		{
			StopCoroutine(playBgmCoroutine_);
			playBgmCoroutine_ = null;
		}
		if (stopBgmCoroutine_ != null)
		{
			StopCoroutine(stopBgmCoroutine_);
			stopBgmCoroutine_ = null;
		}
		if (!requestBgmName_.IsNullOrEmpty())
		{
			playBgmCoroutine_ = OnPlayBgm(requestBgmName_, requestBgmFadeTime_);
			this.StartCoroutine(playBgmCoroutine_, delegate
			{
				playBgmCoroutine_ = null;
			});
		}
		else
		{
			stopBgmCoroutine_ = OnStopBgm(requestBgmFadeTime_);
			this.StartCoroutine(stopBgmCoroutine_, delegate
			{
				stopBgmCoroutine_ = null;
			});
		}
	}
}
