/*
 * Connects the BGM, SE and Voice sliders to the saved volume values. The constructor adds
 * listeners that store each new value and save immediately. SetSound pushes the saved values back
 * onto the sliders.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class MapSoundSetting
{

  private Transform parent_;
  private CachedComponentFinder<Slider> cachedBgmSlider_ = new CachedComponentFinder<Slider>("ContentSpace/BGM/Slider");
  private CachedComponentFinder<Slider> cachedSeSlider_ = new CachedComponentFinder<Slider>("ContentSpace/SE/Slider");
  private CachedComponentFinder<Slider> cachedVoiceSlider_ = new CachedComponentFinder<Slider>("ContentSpace/Voice/Slider");

  private Slider CachedBgmSlider
  {
    get { return cachedBgmSlider_.GetComponent(parent_); }
  }
  private Slider CachedSeSlider
  {
    get { return cachedSeSlider_.GetComponent(parent_); }
  }
  private Slider CachedVoiceSlider
  {
    get { return cachedVoiceSlider_.GetComponent(parent_); }
  }

  public MapSoundSetting(Transform parent)
  {
    parent_ = parent;

    // Only the BGM listener also tells AudioManager to apply the volume right away. SE and Voice
    // are only stored and saved.
    CachedBgmSlider.onValueChanged.AddListener((float value) =>
    {
      Singleton<LocalSaveData.Body>.Instance.BGMVolume_ = value;
      SingletonBehaviour<AudioManager>.Instance.UpdateBgmVolume();
      Singleton<LocalSaveData.Body>.Instance.Save();
    });

    CachedSeSlider.onValueChanged.AddListener((float value) =>
    {
      Singleton<LocalSaveData.Body>.Instance.SEVolume_ = value;
      Singleton<LocalSaveData.Body>.Instance.Save();
    });

    CachedVoiceSlider.onValueChanged.AddListener((float value) =>
    {
      Singleton<LocalSaveData.Body>.Instance.VoiceVolume_ = value;
      Singleton<LocalSaveData.Body>.Instance.Save();
    });
  }

  public void SetSound()
  {
    // Assigning a different value fires the listeners above, so syncing can store and save the
    // same values again.
    CachedBgmSlider.value = Singleton<LocalSaveData.Body>.Instance.BGMVolume_;
    CachedSeSlider.value = Singleton<LocalSaveData.Body>.Instance.SEVolume_;
    CachedVoiceSlider.value = Singleton<LocalSaveData.Body>.Instance.VoiceVolume_;
  }
}
