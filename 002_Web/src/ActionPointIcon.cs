/*
 * Map icon for one action point, built on Sprite2DButton. A click runs the point's action, and a
 * long press on a disabled button opens the guide dialog for it. Initialize must be called before
 * either handler can run, because it stores the MapActionPoint they both use. CheckSwitchIcon
 * shows the button child while the icon is interactable and the unknown icon otherwise, and
 * SetActive keeps the icon turned against the map's bearing.
 */
using System.Diagnostics;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

public class ActionPointIcon : Sprite2DButton
{
  CachedTransformFinder cachedButton_ = new CachedTransformFinder("BtnActionPoint");
  CachedComponentFinder<SpriteRenderer> cachedNormalSprite_ = new CachedComponentFinder<SpriteRenderer>("BtnActionPoint/Normal/Icon");
  GameObject cachedUnknownIcon_;

  [SerializeField]
  ActionPointIconTransition apTransition_ = new ActionPointIconTransition();

  Transform CachedButton { get { return cachedButton_.I(transform); } }
  SpriteRenderer CachedNormalSprite { get { return cachedNormalSprite_.GetComponentInChildren(this.transform); } }
  /// <summary>
  /// The unknown icon is created from the manager's parameters on first access and cached after
  /// that.
  /// </summary>
  GameObject UnknownIcon { get { return cachedUnknownIcon_ ?? (cachedUnknownIcon_ = SingletonBehaviour<ActionPointManager>.Instance.Param.CreateUnknownIcon(transform)); } }

  MapActionPoint ActionPoint { get; set; }

  protected override Sprite2DButtonTransition Transition
  {
    get { return apTransition_; }
  }

  
  protected override void Awake()
  {
    base.Awake();

    // The color transition tints the normal sprite found under the button child.
    this.apTransition_.SetTargetGraphic(this.CachedNormalSprite);
  }

  public void CheckSwitchIcon()
  {
    var flag = this.Interactable;
    var button = this.CachedButton.gameObject;
    if (button.activeSelf != flag)
    {
      button.SetActive(this.Interactable);
    }

    // Reading UnknownIcon here creates it on the first call, and SetActive runs only when the
    // state differs.
    if (this.UnknownIcon.activeSelf == flag)
    {
      this.UnknownIcon.SetActive(!flag);
    }
  }

  public void SetActive(bool visible)
  {
    if (this.gameObject.activeSelf != visible)
    {
      this.gameObject.SetActive(visible);
    }
    // Rotates by the negative map bearing to cancel the map's rotation, and it runs even when
    // visibility does not change.
    this.SetRotate(-MapField.Bearing);
  }

  public void ExecuteAction()
  {
    // An open guide dialog blocks actions, and OpenGuideDialog in turn is blocked while an action
    // runs.
    if (SingletonBehaviour<MapGuideManager>.Instance.IsOpenGuideDialog)
    {
      return;
    }
    MapActionExecuter.PlayActionOrSkip(ActionPoint.ActionData);
    ActionPoint.ActionData.PlayActionSe();
  }

  public void OpenGuideDialog()
  {
    if (MapActionExecuter.UnderActing)
    {
      return;
    }
    var mc = MapBody.GetMultiController();
    var playerId = mc.PlayerId;
    this.StartCoroutine(SingletonBehaviour<MapGuideManager>.Instance.OpenGuideDialog(this.ActionPoint, playerId));
    AudioManager.PlaySe(Se.SOk);
  }

  public void Initialize(MapActionPoint actionPoint, Sprite sprite, System.Func<PointerEventData, bool> handlerCheck)
  {
    this.ActionPoint = actionPoint;
    if (sprite != null)
    {
      this.CachedNormalSprite.sprite = sprite;
    }

    // Listeners are added on each call, so Initialize should run once per icon.
    this.OnClick.AddListener(this.ExecuteAction);
    this.gameObject.layer = 9;
    this.PointHandlerCheck = handlerCheck;

    this.OnDisabledLongPress.AddListener(this.OpenGuideDialog);
  }

  public void SetRotate(float degree)
  {
    this.transform.localEulerAngles = Vector3.forward * degree;
  }
  
  /// <summary>
  /// Calls to this method are compiled away unless TL_DEBUG is defined.
  /// </summary>
  [Conditional("TL_DEBUG")]
  void SET_DEBUG()
  {
    OnDisableClick.AddListener(() =>{});
  }
}
