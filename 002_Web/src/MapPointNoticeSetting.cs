/*
 * Binds the map point notice checkboxes to bits of the saved mapPointNoticeType_ flags. The
 * constructor hooks every toggle so a user change sets or clears its flag and saves at once.
 * SetPointNotice copies the saved flags back onto the toggles, for example when the menu opens.
 * Both directions do nothing unless MapBody is available.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class MapPointNoticeSetting
{
  private Transform parent_;
  /// <summary>
  /// This static table is shared by all instances. It maps each flag to the path of its checkbox,
  /// relative to the parent passed to the constructor.
  /// </summary>
  private static readonly Dictionary<MapPointNoticeFlag, CachedComponentFinder<Toggle>> cachedToggleSettings_ =
    new Dictionary<MapPointNoticeFlag, CachedComponentFinder<Toggle>>()
    {
      {
        MapPointNoticeFlag.Scenario,
        new CachedComponentFinder<Toggle>("ContentSpace/Npc/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Battle,
        new CachedComponentFinder<Toggle>("ContentSpace/Enemy/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Mining,
        new CachedComponentFinder<Toggle>("ContentSpace/Mining/TglCheckBox")
      },
      {
        MapPointNoticeFlag.TreasureBox,
        new CachedComponentFinder<Toggle>("ContentSpace/TreasureBox/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Fishing,
        new CachedComponentFinder<Toggle>("ContentSpace/Fishing/TglCheckBox")
      },
      {
        MapPointNoticeFlag.InsectCatch,
        new CachedComponentFinder<Toggle>("ContentSpace/InsectCatch/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Inn,
        new CachedComponentFinder<Toggle>("ContentSpace/Inn/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Shop,
        new CachedComponentFinder<Toggle>("ContentSpace/Shop/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Mission,
        new CachedComponentFinder<Toggle>("ContentSpace/Mission/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Guide,
        new CachedComponentFinder<Toggle>("ContentSpace/Guide/TglCheckBox")
      },
      {
        MapPointNoticeFlag.ShowNear,
        new CachedComponentFinder<Toggle>("ContentSpace/InvisibilityPoint/TglCheckBox")
      },
      {
        MapPointNoticeFlag.FarAwayUnknown,
        new CachedComponentFinder<Toggle>("ContentSpace/TypeUnknown/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Blacksmith,
        new CachedComponentFinder<Toggle>("ContentSpace/BlackSmith/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Enhance,
        new CachedComponentFinder<Toggle>("ContentSpace/Enhance/TglCheckBox")
      },
      {
        MapPointNoticeFlag.Communication,
        new CachedComponentFinder<Toggle>("ContentSpace/Communication/TglCheckBox")
      },
    };

  public MapPointNoticeSetting(Transform parent)
  {
    parent_ = parent;

    foreach (var setting in cachedToggleSettings_)
    {
      var toggle = setting.Value.GetComponent(parent);
      // Copying the key into a local gives each listener its own flag to report.
      var type = setting.Key;
      toggle.onValueChanged.AddListener((bool check) =>
      {
        OnCheck(type, check);
      });
    }
  }

  public void SetPointNotice()
  {
    if (MapBody.Available)
    {
      MapPointNoticeFlag toggleState = Singleton<LocalSaveData.Body>.Instance.mapPointNoticeType_;
      foreach (var setting in cachedToggleSettings_)
      {
        // Sound is switched off around the programmatic change and restored afterwards, so syncing
        // from save data is silent.
        var toggle = setting.Value.GetComponent(parent_);
        var eventComponent = toggle.GetComponent<ToggleEventComponent>();
        eventComponent.IsCallSe = false;
        // Example: with Battle set in the saved flags, the enemy checkbox is turned on. If isOn
        // actually changes, Unity fires onValueChanged, and OnCheck writes the same value back and
        // saves again.
        toggle.isOn = (toggleState & setting.Key) != 0;
        eventComponent.ToggleEvent();
        eventComponent.IsCallSe = true;
      }
    }
  }

  private void OnCheck(MapPointNoticeFlag type, bool check)
  {
    if (MapBody.Available)
    {
      // SetFlag sets or clears one bit per toggle, and every single change is saved immediately.
      Singleton<LocalSaveData.Body>.Instance.mapPointNoticeType_ = Singleton<LocalSaveData.Body>.Instance.mapPointNoticeType_.SetFlag(type, check);
      Singleton<LocalSaveData.Body>.Instance.Save();
    }
  }
}
