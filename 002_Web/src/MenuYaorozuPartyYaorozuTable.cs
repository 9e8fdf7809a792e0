/*
 * Wraps a character selection table used to fill one slot of a party, and sends the change to the
 * server. SetupTable builds the table on its first call and must run before Update, which is
 * polled each frame. Pressing OK starts a coroutine that builds all three slot ids and posts a
 * party update request. Only if that request completes does it write the members back into the
 * local party data and run the success callback. A flag blocks Update while the coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TMPro;

using Web;

public class MenuYaorozuPartyYaorozuTable
{
  // テーブル
  public MenuYaorozuSelectTable SelectTable
  {
    get { return table_; }
  }


  // コンストラクタ
  public MenuYaorozuPartyYaorozuTable(
    Transform parent,
    Action webOpSuccessAction
  ) {
    parent_    = parent;
    table_     = null;
    party_     = null;
    isDoCoroutine_ = false;
    webOp_ = new MenuWebUtility<RequestYaorozuPartyUpdate, ResponseYaorozuPartyUpdate>();
    webOpSuccessAction_ = webOpSuccessAction;
    return ;
  } // MenuYaorozuPartyYaorozuTable()


  // テーブルセットアップ
  public void SetupTable(MenuYaorozuParty party)
  {
    // テーブル未生成時に生成
    if(table_ == null) {
      MenuProperty.SortType sortType = Singleton<MenuLocalDataUtility>.Instance.GetSortType(MenuLocalDataUtility.Sort.PartyEdit);
      // SetSaveData is passed in so the table can store a newly chosen sort type under the
      // PartyEdit key.
      table_ = new MenuYaorozuSelectTable(parent_, MenuResidentData.YaorozuParty, sortType , SetSaveData, null);
      table_.Title.text = MixedTextMasterData.GetValue("MenuTitlePartySelect");
      // The party is stored only on this first build. Later calls keep it and just refresh the
      // selected party index.
      party_ = party;

      table_.BtnCtrl.SetOkText("外す");
      // OK acts as the remove button, so no separate cancel button is shown.
      table_.BtnCtrl.UseCancelButton(false);
    }
    table_.SetSelectPartyIndex(party_.Layout.PartyIndex);

    return ;
  } // SetupTable()


  // 更新関数
  public void Update()
  {
    if (isDoCoroutine_)
    {
      return;
    }

    table_.Update();
    // A long tap is left to the table itself and is not treated as a selection.
    if(table_.IsLongTap) {
      return ;
    }

    switch(table_.IsSelect) {

    case MenuSelectTableBtnCtrl.Select.Ok:
    {
      // The coroutine runs on a component added to the parent object.
      MenuCoroutineComponent comp = parent_.gameObject.AddComponent<MenuCoroutineComponent>();
      comp.SetCoroutine(new MenuCoroutineFunc(UpdateCoroutine));
      break;
    }
    case MenuSelectTableBtnCtrl.Select.Cancel:
    {
      table_.ClearSelect();
      break;
    }
    default:
      break;
    }
    return ;
  } // Update()


  // 画面更新の関数
  IEnumerator UpdateCoroutine()
  {
    isDoCoroutine_ = true;

    // 情報の取得
    MenuCharacterData menuCharaData = null;
    PartyData partyList = Singleton<LoadUserData>.Instance.Data.PartyList[party_.Layout.PartyIndex];
    int slotIndex       = party_.Layout.GetSelectIndex();
    int yaorozuUId      = 0;
    // With no selected entry, the id stays 0, and MakeWebPartyMember writes that 0 into the slot
    // to empty it.
    if (table_.SelectInfo != null)
    {
      yaorozuUId       = table_.SelectInfo.CharacterData.Data.MasterId;
    }
    // The selection has already been read above, so it can be cleared here.
    table_.ClearSelectInfo();

    // 更新用パラメータの作成
    RequestYaorozuPartyUpdate.PartyMember[] partyMember = MakeWebPartyMember(partyList, slotIndex, yaorozuUId);

    // Web通信
    {
      RequestYaorozuPartyUpdate request = new RequestYaorozuPartyUpdate
      {
        party_id = partyList.UniqueId,
        party_member = partyMember
      };
      yield return webOp_.ExecuteCoroutine(request);

      if (webOp_.Result == MenuWebUtility<RequestYaorozuPartyUpdate, ResponseYaorozuPartyUpdate>.ResultId.Complete)
      {
        // 成功したらデータの入れ替え
        foreach (RequestYaorozuPartyUpdate.PartyMember member in partyMember)
        {
          // yaorozu_num is 1-based, so slot number 1 maps to index 0.
          int index = member.yaorozu_num - 1;
          menuCharaData = Singleton<LoadUserData>.Instance.Data.YaorozuList.GetItemOrDefault(member.yaorozu_id);

          partyList.Set(menuCharaData, index);
        }

        if (webOpSuccessAction_ != null)
        {
          webOpSuccessAction_();
        }
      }
    }

    // 表示情報を初期化
    table_.ClearSelectInfo();
    // Runs whether or not the request succeeded; the flag reset after it lets Update poll again.
    table_.ClearSelect();

    isDoCoroutine_ = false;

    yield break;
  } // UpdateCoroutine()



  // 送信情報の作成
  RequestYaorozuPartyUpdate.PartyMember[] MakeWebPartyMember(PartyData partyData, int slotIndex, int yaorozuUId)
  {
    // 表示要素の作成
    int[] ids = new int[3];
    // The party's list must have no more than three entries, and empty slots stay 0.
    for (int i = 0; i < partyData.YaorozuList.Length; i++)
    {
      MenuCharacterData data = partyData.YaorozuList[i];
      if (data == null)
      {
        continue;
      }
      ids[i] = data.Data.MasterId;
    }

    // 今表示されているidなら置き換える
    if (yaorozuUId != 0)
    {
      // A character already in another slot is taken out of it, so the change moves it instead of
      // duplicating it. For example, with ids 11, 22, 33, slot 0 and id 33, the ids become 11, 22,
      // 0 and then 33, 22, 0.
      int findIndex = ids.FindIndex(yaorozuUId);
      if (findIndex != -1)
      {
        ids[findIndex] = 0;
      }
    }

    // 対象のパーティのスロットを入れ替える
    ids[slotIndex] = yaorozuUId;

    // Web通信
    RequestYaorozuPartyUpdate.PartyMember[] partyMember = new RequestYaorozuPartyUpdate.PartyMember[3];
    partyMember[0] = new RequestYaorozuPartyUpdate.PartyMember
    {
      yaorozu_num = 1,
      yaorozu_id = ids[0]
    };

    partyMember[1] = new RequestYaorozuPartyUpdate.PartyMember
    {
      yaorozu_num = 2,
      yaorozu_id = ids[1]
    };

    partyMember[2] = new RequestYaorozuPartyUpdate.PartyMember
    {
      yaorozu_num = 3,
      yaorozu_id = ids[2]
    };

    return partyMember;
  } // MakeWebPartyMember()


  // セーブデータ予約
  void SetSaveData(MenuProperty.SortType type)
  {
    // セーブ情報を指定
    Singleton<MenuLocalDataUtility>.Instance.SetSortType(MenuLocalDataUtility.Sort.PartyEdit, type);
    return ;
  } // SetSaveData()


  // メンバ変数
  MenuYaorozuSelectTable table_;
  Transform             parent_;      // 親データ
  MenuYaorozuParty      party_;       // パーティ
  Action            webOpSuccessAction_;
  MenuWebUtility<RequestYaorozuPartyUpdate, ResponseYaorozuPartyUpdate> webOp_;


  bool isDoCoroutine_;
}
