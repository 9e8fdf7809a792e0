/*
 * A header panel used during map actions, holding an ability button and a Zenny counter. Show
 * first rebuilds the ability button from the abilities that match the given filter type. It then
 * shows or hides the button and the counter by filter type, writes the player's DisplayZenny, and
 * opens the dialog. Show and Hide only ask the animator for Open or Close when it is not already
 * in, or moving into, the target state. Both coroutines then wait until that resting state is
 * reached, so callers can yield on them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MapActionHeader : AnimatorDialog {
  /// <summary>
  /// Pairs an action type with the ability filter its header should use; the filter defaults to
  /// None.
  /// </summary>
  public class Option {
    public readonly MapAbilityFilterType abilityType_;
    public readonly MapActionType actionType_;

    public Option(MapActionType actionType, 
      MapAbilityFilterType abilityType = MapAbilityFilterType.None) {
      abilityType_ = abilityType;
      actionType_ = actionType;
    }
  }
  
  private CachedComponentFinder<Button> cachedAbilityButton_ = 
    new CachedComponentFinder<Button>("MapAbility/BtnMapAbility");

  private CachedComponentFinder<RectTransform> cachedZenny_ =
    new CachedComponentFinder<RectTransform>("Zenny");
  private CachedComponentFinder<TextMeshProUGUI> cachedZennyText_ =
    new CachedComponentFinder<TextMeshProUGUI>("TextVal");

  private Button CachedAbilityButton { get { return cachedAbilityButton_.GetComponent(transform); } }
  private RectTransform CachedZenny { get { return cachedZenny_.GetComponent(transform); } }
  private TextMeshProUGUI CachedZennyText { get { return cachedZennyText_.GetComponent(CachedZenny); } }
  
  public IEnumerator Hide() {
    if(!IsState(hideState_) && !IsState(outState_))
      Close();
    
    // The wait runs even when Close was skipped, so a caller yielding here resumes only once the
    // hide state is reached.
    yield return new WaitUntil(() => IsState(hideState_));
  }

  private void SetupAbilityButton(MapAbilityFilterType type) {
    // Old listeners are removed first so that repeated Show calls do not stack handlers from
    // earlier filter types.
    CachedAbilityButton.onClick.RemoveAllListeners();
    var ability = MapAbilityFilter.GetFilteredAbility(MapBody.GetGameData(), type);
    // With no matching abilities the button is disabled and gets no listener. Otherwise the click
    // opens the window with the list computed during this Show call.
    CachedAbilityButton.interactable = ability.Count > 0;
    if(ability.Count > 0) {
      CachedAbilityButton.onClick.AddListener(() =>
        SingletonBehaviour<MapAbilityMenu>.Instance.OpenAbilityWindow(ability));
    }
  }
  
  public IEnumerator Show(MapAbilityFilterType abilityType = MapAbilityFilterType.None) {
    SetupAbilityButton(abilityType);
    
    // Blacksmith hides the button entirely, even though SetupAbilityButton has already configured
    // it.
    CachedAbilityButton.gameObject.SetActive(IsAbilityButtonActive(abilityType));
    CachedZenny.gameObject.SetActive(IsZennyActive(abilityType));
    // The counter is written once per Show and is not refreshed while the header stays open.
    CachedZennyText.text = LoadUserData.Player.DisplayZenny.ToString();
    
    if(!IsState(showState_) && !IsState(inState_))
      Open();

    yield return new WaitUntil(() => IsState(showState_));
  }

  private bool IsAbilityButtonActive(MapAbilityFilterType abilityType) {
    return abilityType != MapAbilityFilterType.Blacksmith;
  }

  private bool IsZennyActive(MapAbilityFilterType abilityType) {
    // The Zenny counter appears only for Fee, Blacksmith and MultiTreasureZenny; every other
    // filter hides it.
    return abilityType == MapAbilityFilterType.Fee ||
           abilityType == MapAbilityFilterType.Blacksmith ||
           abilityType == MapAbilityFilterType.MultiTreasureZenny;
  }
}
