/*
 * Builds the scrollable list of grace rows once the owned-character data is ready, hiding graces
 * that involve locked characters. It then sets the list height and the matched and shown counts.
 * Setup runs SetupCoroutine once through RunStream. The coroutine spreads row creation over frames
 * with a time watcher and picks the compact or wide row type by member count.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuGraceMatchingLayout : RunningStream
{
  private readonly Transform parent_;
  private readonly VerticalLayoutGroup layoutGrp_;
  private readonly TextMeshProUGUI numText_;
  private readonly TextMeshProUGUI sumText_;
  private readonly MenuYaorozuPictureBookDataList dataList_;
  private List<MenuGraceMatchingGroup> groupList_;
  private bool isSetup_;

  public MenuGraceMatchingLayout(Transform parent, TextMeshProUGUI numText, TextMeshProUGUI sumText, MenuYaorozuPictureBookDataList dataList)
  {
    parent_ = parent;
    numText_ = numText;
    sumText_ = sumText;
    dataList_ = dataList;
    groupList_ = new List<MenuGraceMatchingGroup>();
    layoutGrp_ = parent_.Find("Viewport/List").GetComponent<VerticalLayoutGroup>();
    GameObject obj = parent_.gameObject;
    // RectMask2D on the scroll area clips rows that scroll outside it.
    obj.AddComponent<RectMask2D>();

    isSetup_ = false;
  }

  public void Setup()
  {
    if (isSetup_)
      return;

    isSetup_ = true;
    RunStream(SetupCoroutine);
  }

  private IEnumerator SetupCoroutine()
  {
    // 所持するやおよろずのマスターデータリストが準備されるまで待機
    yield return new WaitUntil(() => {return dataList_.IsSetup;});

    RectTransform rt = layoutGrp_.transform as RectTransform;

    // グレイスの一覧を取得
    List<GraceMatchingData> graceDataList = GraceMatchingBundle.DataList;

    float height = 0f;
    MenuTimeWatcher timeWatch = new MenuTimeWatcher(200);

    bool isSet = false;
    // The time is read once, so every event check in this pass compares against the same moment.
    System.DateTime nowTime = System.DateTime.Now;

    List<YaorozuData> yaorozuList = dataList_.DataList.Select(data => data.CharacterData.Data).ToList();

    // 各グレイスの表示を生成するため、適切に中断を保たせる
    foreach (GraceMatchingData graceData in graceDataList)
    {
      // Each grace starts visible and is hidden by the first member that fails a check.
      isSet = true;

      GraceMatchingMasterData masterData = graceData.MasterData;
      string objectName = "GraceMatchingGroup" + graceData.MasterData.id_.ToString();

      //　グレイスの対象のキャラが図鑑の解放条件を満たしていない場合は表示しない
      foreach (int masterId in masterData.yaorozus_)
      {
        YaorozuData yaorozuData = yaorozuList.Find(item => item.MasterId == masterId);
        // A member who is not in the owned list does not hide the grace, and a grace with no
        // members listed stays visible.
        if (yaorozuData == null)
          continue;

        // 図鑑解放条件を審査
        if (yaorozuData.masterData_.pictureBookId_ == 0)
        {
          isSet = false;
          break;
        }

        // イベントキャラクターで、イベントの開始時期を満たしていない場合は、図鑑を解放されていても再度ロックし直す
        if (yaorozuData.masterData_.eventId_ != 0)
        {
          EventMasterData eventMasterData = MenuResidentData.EventMaster.Get(yaorozuData.masterData_.eventId_);
          // A missing event record is treated like an event that has not started yet.
          if (eventMasterData == null || nowTime.CompareTo(eventMasterData.StartDate) < 0)
          {
            isSet = false;
            break;
          }
        }
      }

      if (isSet)
      {
        if (masterData.yaorozus_.Length <= 5)
        {
          // 6体以上と、5体以下でグレイスの表示方法が異なるために分岐
          MenuGraceMatchingUnitMin min = new MenuGraceMatchingUnitMin(rt, graceData, yaorozuList);
          min.Setup(objectName, numText_);
          height += min.Height;
          groupList_.Add(min);
        }
        else
        {
          // グレイスの表示
          MenuGraceMatchingUnitMax max = new MenuGraceMatchingUnitMax(rt, graceData, yaorozuList);
          max.Setup(objectName, numText_);
          height += max.Height;
          groupList_.Add(max);
        }
      }

      //  スイッチング処理
      if (timeWatch.IsOver())
      {
        timeWatch.Set();
        yield return null;
      }
    }

    // 高さを修正する
    height += layoutGrp_.padding.top + layoutGrp_.padding.bottom;
    // For example, three rows 100 high with padding 10 and 10 and spacing 5 give 300 + 20 + 5 × 2
    // = 330. Max keeps an empty list at padding only.
    height += layoutGrp_.spacing * Mathf.Max(0, groupList_.Count - 1);
    rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);

    // The matched count covers every grace in the bundle, including hidden ones, while the total
    // counts only the rows actually shown.
    int numCount = GraceMatchingBundle.DataList.Where(matchData => matchData.IsMatching).Count();
    numText_.text = numCount.ToString();
    sumText_.text = groupList_.Count.ToString();

    yield return null;
  }
}
