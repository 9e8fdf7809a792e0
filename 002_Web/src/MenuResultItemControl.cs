/*
 * Shows the clear-reward drops as treasure slots and opens them in turn. The constructor builds
 * one slot per drop and registers duplicate characters with the shared ResultGetCharaChangeItem.
 * It then starts TreasureCoroutine on the root, which idles until Update first sets
 * isStartCoroutine_. The coroutine opens each unopened slot, pauses while a new-character scene is
 * active, and shows the change-item dialog before setting isComplete_. ProcSkip opens the
 * remaining slots at once. MenuResultReward supplies getNewCharacter_ through SetGetNewCharacter
 * right after construction, and both ProcSkip and the coroutine read it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

public class MenuResultItemControl
{
  // メンバ.
  /// <summary>報酬情報.</summary>
  private MenuResultData resultData_ = null;
  /// <summary>報酬(宝箱).</summary>
  private List<MenuResultTreasureControl> treasure_ = null;


  /// <summary>タイトルテキスト.</summary>
  TextMeshProUGUI titleText_ = null;

  /// <summary>ゲットキャラクター演出.</summary>
  private GetNewCharacter getNewCharacter_ = null;

  // 装備変更.
  private ResultGetCharaChangeItem changeItem_ = null;

  /// <summary>演出開始フラグ.</summary>
  private bool isStartCoroutine_ = false;
  /// <summary>終了判定.</summary>
  private bool isComplete_ = false;

  // キャッシュオブジェクト.
  private CachedGameObject cacheObj_ = new CachedGameObject("UI/Result/Parts/DropItem");

  /// <summary>
  /// コンストラクタ.
  /// </summary>
  /// <param name="root">親オブジェクト.</param>
  /// <param name="resultData">報酬情報.</param>
  public MenuResultItemControl(Transform root, MenuResultData resultData, ResultGetCharaChangeItem changeItem)
  {
    resultData_ = resultData;
    changeItem_ = changeItem;

    treasure_ = new List<MenuResultTreasureControl>();

    // タイトルテキスト.
    Transform trans = root.Find("Title");
    titleText_ = trans.GetComponent<TextMeshProUGUI>();

    // 報酬アイテム.
    GridLayoutGroup layoutGroup = root.Find("IconRemuneration").GetComponent<GridLayoutGroup>();
    if ( null != resultData_.ClearReward )
    {
      foreach ( DropItemData dropItemData in resultData_.ClearReward )
      {
        // Slot names follow the list position: Treasure0, Treasure1 and so on.
        MenuResultTreasureControl treasureControl = new MenuResultTreasureControl(
          layoutGroup.transform,
          cacheObj_.I,
          "Treasure" + treasure_.Count,
          dropItemData
        );

        // For a character drop the player already owns, a valid ConvertItem is shown as a
        // conversion on the slot's icon and count. Otherwise the drop is shown as a growth-limit
        // gain.
        if ( ItemType.Yaorozu == dropItemData.Type && false == dropItemData.IsNewYaorozu ) {
          Transform poss = treasureControl.RootObject.transform;
          Transform posChange = poss.Find( "ProveItem/PosCharaCombine" );
          if ( false == Web.ItemInfoEx.IsNullOrInvalid( dropItemData.ConvertItem ) ) {
            changeItem_.SetChangeItem( posChange, dropItemData, treasureControl.ItemIcon, treasureControl.ItemIconText );
          } else {
            changeItem_.SetGrowLimit( posChange, dropItemData );
          }
        }

        treasure_.Add(treasureControl);
      }
    }

    isComplete_ = false;
    isStartCoroutine_ = false;
    getNewCharacter_ = null;

    // 演出用コルーチン.
    MenuCoroutineComponent component = root.gameObject.AddComponent<MenuCoroutineComponent>();
    // The coroutine is created here but waits inside on isStartCoroutine_, so no slot opens before
    // the reward panel reaches the item stage.
    component.SetCoroutine(
      new MenuCoroutineFunc(TreasureCoroutine)
    );
  }

  /// <summary>
  /// 終了判定の取得.
  /// </summary>
  /// <returns>演出が終わった場合はtrueを返す.</returns>
  public bool IsComplete
  { get { return isComplete_; } }

  /// <summary>
  /// 更新.
  /// </summary>
  public void Update()
  {
    // 演出開始.
    isStartCoroutine_ = true;
  }

  /// <summary>
  /// スキップ処理.
  /// </summary>
  /// <returns>演出が終わった場合はtrueを返す.</returns>
  public bool ProcSkip()
  {
    // Once the coroutine has finished, every later skip reports completion immediately.
    if ( true == IsComplete ) {
      return true;
    }

    if ( true == getNewCharacter_.IsActive ) {
      // ゲットキャラクター演出中はスキップしない
      return false;
    }

    // The item sound plays only for the first slot opened by a single skip, not once per slot.
    bool first = false;
    foreach ( MenuResultTreasureControl treasure in treasure_ ) {
      if ( true == getNewCharacter_.IsActive ) {
        // ゲットキャラクター演出中はスキップしない
        return false;
      }

      if ( false == treasure.IsChanged() )
      {
        if ( first == false ) {
          AudioManager.PlaySe( Se.SItempopup );
          first = true;
        }
        treasure.SetChange();
        // Stops at the first new character so that its presentation can play. A later tap resumes
        // with the slots still unopened.
        if ( true == ShowNewCharacter( treasure.ItemData ) ) {
          return false;
        }
      }
    }

    // Also starts the coroutine if it has not started yet. Completion is reported only after the
    // coroutine has shown the change dialog, so a skip that opens every slot still returns false
    // until then.
    isStartCoroutine_ = true;
    return isComplete_;
  }

  /// <summary>
  /// 宝箱演出コルーチン.
  /// </summary>
  private IEnumerator TreasureCoroutine()
  {
    yield return new WaitUntil( () => isStartCoroutine_ );

    foreach ( MenuResultTreasureControl treasure in treasure_ )
    {
      // A slot is not opened while a new-character presentation from the previous slot is still
      // active.
      yield return new WaitWhile( () => getNewCharacter_.IsActive );

      if ( false == treasure.IsChanged() )
      {
        AudioManager.PlaySe( Se.SItempopup );
        treasure.SetChange();
        // The 0.5 second delay lets the opening animation run before any new-character
        // presentation starts.
        yield return new WaitForSeconds( 0.5f );
        ShowNewCharacter( treasure.ItemData );
        // Waits until the slot's After state has played to its end.
        yield return new WaitUntil( () => treasure.IsFinishedChange() );
      }
    }
    if ( true == getNewCharacter_.IsActive ) {
      yield return new WaitWhile( () => getNewCharacter_.IsActive );
    }

    // The conversion and growth-limit dialog comes last, after every slot has opened and the last
    // presentation has closed.
    yield return changeItem_.ShowItemChangeDialog();

    isComplete_ = true;
  }

  public void SetGetNewCharacter( GetNewCharacter getNewCharacter )
  {
    getNewCharacter_ = getNewCharacter;
  }

  private bool ShowNewCharacter( DropItemData itemData )
  {
    // Only new characters trigger the presentation, and only once a presenter has been supplied.
    if ( itemData.Type == ItemType.Yaorozu && itemData.IsNewYaorozu && null != getNewCharacter_ ) {
      getNewCharacter_.Set( itemData.Id );
      return true;
    }
    return false;
  }
}
