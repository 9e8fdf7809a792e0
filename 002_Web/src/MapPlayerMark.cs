/*
 * Shows one other multiplayer player's position on the map HUD. The constructor creates a coloured
 * arrow and a name label picked by player id, and trims long names. It also converts the
 * GuideRange rectangle to world space once. Each Update shows the name beside the character while
 * the character is inside that rectangle. Otherwise it shows an arrow clamped to the rectangle's
 * edge and plays In or Out based on the player's recruit id. Destroy removes both created objects.
 */
using UnityEngine;
using TMPro;
using starling;

public class MapPlayerMark {
  private Transform charaPos_; private Transform namePos_;
  private GameObject arrow_; private GameObject name_;
  private RectTransform guideRange_;
  private Rect guideRangeRect_;
  private int playerId_;
  
  /// <summary>
  /// Indexed by playerId, so ids must be 0 to 3; any other id throws when the arrays are indexed.
  /// </summary>
  private readonly CachedGameObject[] ArrowPrefabs = new [] {
    new CachedGameObject("UI/Map/Guide/GuideArrowMultiGreen"),
    new CachedGameObject("UI/Map/Guide/GuideArrowMultiBlue"),
    new CachedGameObject("UI/Map/Guide/GuideArrowMultiPink"),
    new CachedGameObject("UI/Map/Guide/GuideArrowMultiYellow"),
  };
  
  private readonly CachedGameObject[] NamePrefabs = new [] {
    new CachedGameObject("UI/Map/PlayerName/MapPlayeNameGreen"),
    new CachedGameObject("UI/Map/PlayerName/MapPlayeNameBlue"),
    new CachedGameObject("UI/Map/PlayerName/MapPlayeNamePink"),
    new CachedGameObject("UI/Map/PlayerName/MapPlayeNameYellow"),
  };
  
  private CachedComponentFinder<Animator> cachedArrowAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
  
  public MapPlayerMark(int playerId, string playerName, 
    Transform playerMark, Transform charaPos, Transform namePos) {

    playerId_ = playerId;

    charaPos_ = charaPos;
    namePos_ = namePos;

    arrow_ = GameObject.Instantiate(ArrowPrefabs[playerId].I, playerMark, false);
    name_ = GameObject.Instantiate(NamePrefabs[playerId].I, playerMark, false);

    arrow_.SetActive(false);
    name_.SetActive(false);

    var modPlayerName = playerName;
    // Names longer than 7 characters keep 5 plus an ellipsis. For example, "ABCDEFGHI" becomes
    // "ABCDE…", while 6- or 7-character names stay unchanged.
    if(playerName.Length > 7) {
      modPlayerName = playerName.Substring(0, 5) + "…";
    }

    name_.GetComponentInChildren<TextMeshProUGUI>().text = modPlayerName;

    guideRange_ = playerMark.Find("GuideRange").GetComponent<RectTransform>();
    // The rectangle is computed once here from the map camera, and Update reuses it.
    var corners = new[] {
      CameraUtility.ScreenToWorldPoint(MapBody.GetMapCamera(), guideRange_.offsetMin),
      CameraUtility.ScreenToWorldPoint(MapBody.GetMapCamera(), guideRange_.offsetMax)
    };

    guideRangeRect_ = new Rect(corners[0].x, corners[0].y, corners[1].x - corners[0].x, corners[1].y - corners[0].y);
  }

  private Animator ArrowAnimator {
    get {
      return cachedArrowAnimator_.GetComponentInChildren(arrow_.transform);
    }
  }

  public void Destroy() {
    GameObject.Destroy(arrow_);
    GameObject.Destroy(name_);
  }

  public void Update() {
    // Does nothing outside a connected multiplayer map.
    if(arrow_ == null ||
       MapBody.IsValid == false || MapBody.IsMultiConnect == false) return;

    // Containment uses only the x and y of the character position.
    var contains = guideRangeRect_.Contains(charaPos_.position);
    arrow_.SetActive(!contains);
    name_.SetActive(contains);

    if(!contains) {
      // Pins the arrow to the nearest edge point. For example, x=15 in a rect from -10 to 10 gives
      // x=10.
      var pos = new Vector2(
        Mathf.Clamp(charaPos_.position.x, guideRangeRect_.xMin, guideRangeRect_.xMax),
        Mathf.Clamp(charaPos_.position.y, guideRangeRect_.yMin, guideRangeRect_.yMax));
      // The angle is measured from the world origin toward the character, not from the clamped
      // arrow position.
      var angle = Mathf.Atan2(charaPos_.position.y, charaPos_.position.x) * Mathf.Rad2Deg - 90.0f;

      arrow_.transform.SetPos2D(pos);
      arrow_.transform.SetLocalEulerAngleZ(angle);

      // The arrow plays In only while the player is known and has a recruit id of 0 or more. The
      // state checks keep the trigger from firing again every frame.
      if(MapBody.GetMultiController().Players.ContainsKey(playerId_) 
         && MapBody.GetMultiController().Players[playerId_].RecruitApLocalVariableUniqId >= 0)
      {
        if(!ArrowAnimator.IsState("In") && !ArrowAnimator.IsState("Show"))
          ArrowAnimator.SetTrigger("In");
      } else {
        if(!ArrowAnimator.IsState("Out") && !ArrowAnimator.IsState("Hide"))
          ArrowAnimator.SetTrigger("Out");
      }
    } else {
      name_.transform.SetPos2D(namePos_.position);
    }
  }
}
