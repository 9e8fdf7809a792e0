/*
 * Builds and runs the menu's equipment performance overlay, plus a plate type that puts an empty
 * equipment slot with a button into a parent. MenuEquipmentPerformance creates a transition object
 * under the parent and nests the performance object inside it. It fills one icon per material slot
 * and one equipment icon, and lays a full-screen invisible tap catcher on top. The expected order
 * is: the constructor, then Setup to load icons for one equipment, then SetActive(true) to play
 * the transition in, then Animate to run the performance. A tap sets IsEnd, which only counts
 * while IsActive is true and cuts Animate short.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using starling;

public class MenuEquipmentEmptyPlate : MenuEquipmentPlate
{
  private ExButton       button_;

  public ExButton Button
  {
    get { return button_; }
  }

  readonly CachedGameObject cacheObj_ = new CachedGameObject("UI/Equipment/EquipUnitEmpty");
  public MenuEquipmentEmptyPlate(Transform parent)
  {
    // Initialize must run before Root is read, so the button lookup comes after it.
    Initialize(parent, cacheObj_.I, "EquipUnitEmpty" );
    button_ = Root.Find( "Btn" ).GetComponent<ExButton>();
  }
}
public class MenuEquipmentPerformance
{
  private class Impl
  {
    public GameObject object_;
    public Animator         animator_;
  }
  private Impl         transition_;
  private Impl         performance_;
  private GameObject     tapObj_;
  private MenuEquipmentData       equipData_;
  private GameObject     equipIcon_;
  private GameObject[]       elementIcon_;

  public bool IsEnd    { get; private set; }
  public bool IsActive { get; private set; }

  readonly CachedGameObject cacheTrans_   = new CachedGameObject("UI/_Common/Transition/Transition");
  readonly CachedGameObject cachePerform_ = new CachedGameObject("UI/Equipment/EquipmentPerformance");
  public MenuEquipmentPerformance(Transform parent) {
    transition_ = new Impl();
    performance_ = new Impl();

    transition_.object_ = MenuInstantiateObject.Instantiate(parent, cacheTrans_.I, "Transition" );
    transition_.animator_ = transition_.object_.GetComponent< Animator >();

    // The performance object is a child of the transition object, so the transition's In/Out
    // animation also moves the performance.
    performance_.object_ = MenuInstantiateObject.Instantiate(transition_.object_.transform, cachePerform_.I, "EquipmentPerfomance" );
    performance_.animator_ = performance_.object_.GetComponent< Animator >();

    MenuInstantiateObject instantiate;
    var perTran = performance_.object_.transform;
    var material = perTran.Find( "Material" );
    // One icon slot is made per child of "Material"; each child must contain a "PosMaterialIcon"
    // RectTransform.
    elementIcon_ = new GameObject[ material.childCount ];
    for( int i = 0; i < material.childCount; ++i ) {
      RectTransform iconTran = material.GetChild( i ).Find( "PosMaterialIcon" ) as RectTransform;
      instantiate = new MenuInstantiateObject(iconTran, EquipmentIconUtility.IconPrefab, "ElementIcon", iconTran.sizeDelta);
      elementIcon_[ i ] = instantiate.GetObject();
    }
    
    var equipment = perTran.Find( "Equipment" );
    equipment.gameObject.SetActive( true );
    RectTransform equipTran = equipment.GetChild( 0 ) as RectTransform;
    instantiate = new MenuInstantiateObject(equipTran, EquipmentIconUtility.IconPrefab, "Icon", equipTran.sizeDelta);
    equipIcon_ = instantiate.GetObject();
    EquipmentIconUtility.SetInteractableWithoutDisabled( equipIcon_.transform, false );

    // The flash sound coroutine is attached to the effect object itself, so it runs on that
    // object's component rather than on this plain class.
    var flashObj = perTran.Find( "EffectFlash" ).gameObject;
    MenuCoroutineComponent cmpnt = flashObj.AddComponent< MenuCoroutineComponent >();
    cmpnt.SetCoroutine( new MenuCoroutineFunc<GameObject>( CallFlashSe, flashObj ) );

    // A full-screen tap catcher is sized to Screen.width by Screen.height and placed last among
    // the transition's children. It draws above its siblings and catches taps over them.
    tapObj_ = new GameObject("TapObject" );
    RectTransform tapTran = tapObj_.AddComponent< RectTransform >();
    tapTran.SetParent(transition_.object_.transform );
    tapTran.localPosition = new Vector3(0.0f,0.0f,0.0f);
    tapTran.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
    tapTran.sizeDelta = new Vector2( Screen.width, Screen.height );
    tapTran.SetAsLastSibling();

    Image tapImg = tapObj_.AddComponent< Image >();
    // Alpha 0 keeps the Image invisible while still giving the click component a surface to
    // receive taps.
    tapImg.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
    MenuClickComponent tapCmp = tapObj_.AddComponent< MenuClickComponent >();
    tapCmp.ClickEvent = TapCallback;

    IsActive = false;
    tapObj_.SetActive(false);
    performance_.object_.SetActive(false);
    IsEnd = false;
  }
  public void Setup(MenuEquipmentData equipData) {
    equipData_ = equipData;

    // Slots with index below NeedAmount are shown and load their icon. For example, with 4 slots
    // and NeedAmount 2, slots 0 and 1 load and slots 2 and 3 are hidden.
    for(int i = 0; i < elementIcon_.Length; ++i) {
      var obj = elementIcon_[ i ];
      if( i < equipData_.Data.NeedAmount ) {
        obj.SetActive( true );
        // Each Setup call adds another coroutine component to the icon to run the synchronous icon
        // load.
        var com = obj.AddComponent< MenuCoroutineComponent >();
        com.SetCoroutine( new MenuCoroutineFunc<Transform, MenuEquipmentData>(MenuIconSetUtility.SetIconSync, obj.transform, equipData) );
      }
      else {
        obj.SetActive( false );
      }
    }
    
    var equipCom = equipIcon_.AddComponent< MenuCoroutineComponent >();
    equipCom.SetCoroutine( new MenuCoroutineFunc<Transform, MenuEquipmentData>(MenuIconSetUtility.SetIconSync, equipIcon_.transform, equipData) );
  }
  public IEnumerator Animate() {
    performance_.object_.SetActive(true);

    // Waits on layer 0 until a tap sets IsEnd or the current state's normalizedTime reaches 1.0.
    // At 0.5 it keeps waiting; at 1.0 it stops.
    yield return new WaitWhile(() => !IsEnd && performance_.animator_.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f);

    performance_.object_.SetActive(false);
    // IsEnd is cleared so the next Animate call waits again instead of ending at once.
    IsEnd = false;
  }
  void TapCallback() {
    // Taps are ignored until SetActive(true) has run.
    if(!IsActive) { return; }

    IsEnd = true;
  }
  public void SetActive(bool isActive) {
    // Repeated calls with the same state fire no trigger, so "In" or "Out" is sent once per
    // change.
    if(IsActive == isActive) { return; }
    
    if(isActive) {
      transition_.animator_.SetTrigger( "In" );
    }
    else {
      transition_.animator_.SetTrigger( "Out" );
    }
    tapObj_.SetActive(isActive);
    IsActive = isActive;
  }
  public void RegisterAnimationEvent( UnityAction action ) {
    var evt = performance_.object_.GetComponent<MenuGetItemAnimationEvent>();
    // When the performance object has no MenuGetItemAnimationEvent, the action is silently not
    // registered.
    if(evt == null ) { return; }
    evt.RegisteredAction = action;
  }
  IEnumerator CallFlashSe(GameObject obj) {
    var canvas = obj.GetComponent< CanvasGroup >();
    // Without a CanvasGroup no sound plays.
    if( canvas == null ) { yield break; }
    // The sound plays once the group's alpha drops to 0.9 or below. At 1.0 it still waits; at 0.85
    // it plays.
    yield return new WaitWhile(() => canvas.alpha > 0.9f );

    AudioManager.PlaySe("SFlash", -1);

    yield return null;
  }
}
/// <summary>
/// Owns one instantiated object for a plate. Root and SetActive need Initialize to have been called
/// first.
/// </summary>
public abstract class MenuEquipmentPlate
{
  private Transform        root_;
  private GameObject   object_;

  protected MenuEquipmentPlate()
  {
  }

  public Transform Root
  {
    get { return root_; }
  }
  protected void Initialize(Transform parent, GameObject origin, string name)
  {
    object_ = MenuInstantiateObject.Instantiate(parent, origin, name);
    root_ = object_.transform;
  }
  public void SetActive(bool isActive)
  {
    object_.SetActive(isActive);
  }
  public void DestroyObject()
  {
    // A second DestroyObject call finds object_ null and does nothing.
    if (object_ == null)
      return;

    GameObject.DestroyObject(object_);
    root_ = null;
    object_ = null;
  }
}
