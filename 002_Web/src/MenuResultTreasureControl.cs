/*
 * Controls one treasure slot. The slot shows an item icon with its count and moves through the
 * Animator states Before, Change and After by triggers. SetChange fires Change unless the slot is
 * already in Change or After. IsChanged reports a slot that is opening or opened. IsFinishedChange
 * latches true once the After state has played to its end. Only Animator layer 0 is checked.
 */
using UnityEngine;
using TMPro;

public class MenuResultTreasureControl
{
  // メンバ.
  private DropItemData data_ = null;
  private GameObject object_ = null;
  private Animator animator_ = null;
  private bool isFinishedChange_ = false;

  private ItemIcon itemIcon_;
  private TextMeshProUGUI itemIconText_;

  private const string beforeTrigger_ = "Before";
  private const string changeTrigger_ = "Change";
  private const string afterTrigger_ = "After";

  /// <summary>
  /// コンストラクタ.
  /// </summary>
  /// <param name="origin">アイテムプレハブ(ゲームオブジェクト).</param>
  public MenuResultTreasureControl(Transform parent, GameObject origin, string name, DropItemData itemData)
  {
    object_ = MenuInstantiateObject.Instantiate(parent, origin, name);

    Transform item = object_.transform.Find("ProveItem");
    // アイコン調整
    Transform icon = item.Find( "PosItemIcon" );
    itemIcon_ = new ItemIcon();
    itemIcon_.Initialize( icon );
    itemIcon_.SetItem( itemData.Type, itemData.ItemData );
    itemIconText_ = item.Find( "Text" ).GetComponent<TextMeshProUGUI>();
    itemIconText_.text = itemData.Num.ToString();

    var info = new MenuGiftItem.ItemInfo(itemData.Type, itemData.Id, itemData.Num);
    // The count text is hidden for items whose info says the count is not used.
    itemIconText_.gameObject.SetActive(info.IsUseCount);
    data_ = itemData;

    animator_ = object_.GetComponent<Animator>();
    isFinishedChange_ = false;
  }

  public DropItemData ItemData
  { get { return data_; } }
  public GameObject RootObject
  { get { return object_; } }
  public ItemIcon ItemIcon
  { get { return itemIcon_; } }
  public TextMeshProUGUI ItemIconText
  { get { return itemIconText_; } }

  /// <summary>
  /// 変更状態か.
  /// </summary>
  /// <returns>変更後の場合はtrueを返す.</returns>
  public bool IsChanged()
  {
    if ( true == isFinishedChange_ ) {
      return true;
    }

    // Both the Change and the After state count as changed, so a slot that is still animating is
    // not opened twice.
    return IsAnimatorStateName(afterTrigger_) || IsAnimatorStateName(changeTrigger_);
  }

  /// <summary>
  /// 変更が終了したか.
  /// </summary>
  /// <returns>終了していればtrueを返す.</returns>
  public bool IsFinishedChange()
  {
    if ( true == isFinishedChange_ ) {
      return true;
    }
    // Only the After state can finish. normalizedTime reaching 1 means one full play: 0.6 returns
    // false, while a later 1.02 returns true and is kept in isFinishedChange_.
    if ( false == IsAnimatorStateName(afterTrigger_) ) {
      return false;
    }
    // 演出が終了しているかで判定
    isFinishedChange_ = animator_.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f;
    return isFinishedChange_;
  }

  /// <summary>
  /// 変更状態にするのを試行.
  /// </summary>
  public void SetChange()
  {
    if ( true == IsAnimatorStateName(afterTrigger_) ) {
      return;
    }
    if ( true == IsAnimatorStateName(changeTrigger_) ) {
      return;
    }

    // Stale Before and After triggers are cleared first, so only the Change transition can fire.
    animator_.ResetTrigger(afterTrigger_);
    animator_.ResetTrigger(beforeTrigger_);
    animator_.SetTrigger(changeTrigger_);
  }

  /// <summary>
  /// 変更状態にする.
  /// </summary>
  public void SetAfter()
  {
    if ( true == IsAnimatorStateName(afterTrigger_) ) {
      return;
    }

    animator_.ResetTrigger(changeTrigger_);
    animator_.ResetTrigger(beforeTrigger_);
    animator_.SetTrigger(afterTrigger_);
  }

  /// <summary>
  /// ステートの文字列を比較.
  /// </summary>
  /// <returns>同じならtrueを返す.</returns>
  private bool IsAnimatorStateName(string name)
  {
    // Compares the current state of layer 0 only, not a state being transitioned to.
    return animator_.GetCurrentAnimatorStateInfo(0).IsName(name);
  }

  /// <summary>
  /// アイテム削除.
  /// </summary>
  public void DestroyObject()
  {
    // After this call, animator_ is null, and every state check in this class reads it. The slot
    // must not be queried any more.
    animator_ = null;
    GameObject.Destroy(object_);
    object_ = null;
  }
}
