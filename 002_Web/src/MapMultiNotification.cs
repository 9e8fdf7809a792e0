/*
 * Shows one multiplayer notification at a time. WaitForNotificate hides both text layouts, then
 * Setup picks a title and texts from MixedTextMasterData for the info's type. Setup fills either
 * the one-line or the two-line column and copies the returned string to the chat log. The
 * coroutine then plays "In", waits, plays "Out" and hides the columns again. When Setup returns
 * false, nothing is animated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MapMultiNotification : MonoBehaviour
{
  public enum MultiType
  {
    // 再参加
    ReEnter,
    // 棄権
    Retire,
    // 参加者切断
    Disconnect,
    // 参加者勧誘
    Recruit,
    // アイテム取得
    ItemGet,
  }

  /// <summary>
  /// Immutable notification data. The item constructor chains to the general one with type ItemGet
  /// and isRetire false. The general constructor leaves addItemSuccess_ at its default of true.
  /// </summary>
  public class NotifMultiInfo
  {
    public readonly MultiType type_;
    public readonly string playerName_;
    public readonly int playerId_;
    // アイテム取得用
    public readonly ItemType itemType_;
    public readonly string itemName_;
    public readonly int itemNum_;
    /// <summary>
    /// Only read for Disconnect: a disconnect of a player who already retired produces no
    /// notification.
    /// </summary>
    public readonly bool isRetire_;
    // アイテムを取得できなかった時に使う
    public readonly bool addItemSuccess_ = true;

    public NotifMultiInfo(MultiType type, int playerId, string playerName, bool isRetire)
    {
      type_ = type;
      playerId_ = playerId;
      playerName_ = playerName;
      isRetire_ = isRetire;
    }
    public NotifMultiInfo(int playerId, string playerName, ItemType itemType, string itemName, int itemNum, bool addItemSuccess)
      : this(MultiType.ItemGet, playerId, playerName, false)
    {
      itemType_ = itemType;
      itemName_ = itemName;
      itemNum_ = itemNum;
      addItemSuccess_ = addItemSuccess;
    }
  }

  private CachedComponentFinder<Animator> cachedAnim_ =
    new CachedComponentFinder<Animator>("Layout/MapMultiNoticeCurrentList");
  private CachedComponentFinder<TextMeshProUGUI> cachedTitle_ =
    new CachedComponentFinder<TextMeshProUGUI>("Layout/MapMultiNoticeCurrentList/TextTitle");
  private NotifColumn oneLineNotif_;
  private NotifColumn twoLineNofif_;

  private Animator CachedAnim
  {
    get
    {
      return cachedAnim_.GetComponent(transform);
    }
  }

  private string Title
  {
    set
    {
      NullEx.N(cachedTitle_.GetComponent(transform), (TextMeshProUGUI t) => { t.text = value; return value; });
    }
  }

  private NotifColumn OneLineNotif
  {
    get
    {
      // Both columns are created on first use and then reused. The one-line column passes null for
      // its third text name.
      return oneLineNotif_ ?? (oneLineNotif_ = new NotifColumn(transform.Find("Layout/MapMultiNoticeCurrentList/TextOneLine"),
          "TextPlayerName", "TextAchievement", null));
    }
  }
  private NotifColumn TwoLineNotif
  {
    get
    {
      return twoLineNofif_ ?? (twoLineNofif_ = new NotifColumn(transform.Find("Layout/MapMultiNoticeCurrentList/TextTwoLine"),
          "TextUpper/TextPlayerName", "TextUpper/TextPostPosition", "TextAchievement"));
    }
  }

  public IEnumerator WaitForNotificate(NotifMultiInfo info)
  {
    DisableColumns();
	
    if(Setup(info))
    {
      yield return null;
      yield return CachedAnim.PlayUpdate("In");
      // The display time comes from MissionNotifTime, with 3 seconds used when MapHud.GetParam
      // yields nothing.
      yield return new WaitForSeconds(NullEx.N(MapHud.GetParam(), 3f, (MapHudParameter p) => { return p.MissionNotifTime; }));
      yield return CachedAnim.PlayUpdate("Out");

      // Hiding again after "Out" means the next notification starts from both columns off,
      // matching the call at the top.
      DisableColumns();
    }
  }

  bool Setup(NotifMultiInfo info)
  {
    string log = null;
    // ret only becomes false in the retired-disconnect branch, and log then stays null, so nothing
    // reaches the chat log either.
    bool ret = true;
    switch (info.type_)
    {
      case MultiType.Disconnect:
        if (info.isRetire_)
        {
          ret = false;
        }
        else
        {
          Title = MixedTextMasterData.GetValue("MultiNotifDisconnectTitle");
          log = OneLineNotif.Setup(info.playerId_, info.playerName_, MixedTextMasterData.GetValue("MultiNotifDisconnect"));
        }
        break;
      case MultiType.Retire:
        Title = MixedTextMasterData.GetValue("MultiNotifRetireTitle");
        log = OneLineNotif.Setup(info.playerId_, info.playerName_, MixedTextMasterData.GetValue("MultiNotifRetire"));
        break;
      case MultiType.ReEnter:
        // Compares the local controller's PlayerId with the info. Your own re-entry uses different
        // texts and an empty player name.
        if (NullEx.N(MapBody.GetMultiController(), (MapMultiController x)=>{ return x.PlayerId == info.playerId_; }))
        {
          Title = MixedTextMasterData.GetValue("MultiNotifReEnterOwnTitle");
          log = OneLineNotif.Setup(info.playerId_, string.Empty, MixedTextMasterData.GetValue("MultiNotifReEnterOwn"));
        }
        else
        { 
          Title = MixedTextMasterData.GetValue("MultiNotifReEnterTitle");
          log = OneLineNotif.Setup(info.playerId_, info.playerName_, MixedTextMasterData.GetValue("MultiNotifReEnter"));
        }
        break;
      case MultiType.Recruit:
        Title = MixedTextMasterData.GetValue("MultiNotifRecruitTitle");
        // The master text holds two parts separated by '/'. They become the third and fourth
        // arguments of the two-line column's Setup.
        string[] notifText = MixedTextMasterData.GetValue("MultiNotifRecruit").Split('/');
        log = TwoLineNotif.Setup(info.playerId_, info.playerName_, notifText[0], notifText[1]);
        break;
      case MultiType.ItemGet:
        Title = MixedTextMasterData.GetValue("MultiNotifItemGetTitle");
        if (info.addItemSuccess_)
        {
          string[] Text = MixedTextMasterData.GetValue("MultiNotifItemGet").Split('/');
          // The second part is a format string that gets the item type name, item name and count.
          // The failed variant below gets only the item name.
          log = TwoLineNotif.Setup(info.playerId_, info.playerName_, Text[0], Text[1].Formats(ItemType2Name(info.itemType_), info.itemName_, info.itemNum_));
        }
        else
        {
          string[] Text = MixedTextMasterData.GetValue("MultiNotifItemGetFailed").Split('/');
          log = TwoLineNotif.Setup(info.playerId_, info.playerName_, Text[0], Text[1].Formats(info.itemName_));
        }
        break;
    }

    // The column's Setup returns the text to log. Empty results are not logged.
    if (!log.IsNullOrEmpty())
    {
      MultiChatLogs.SetInformation(log);
    }
    return ret;
  }
  
  private void DisableColumns()
  {
    OneLineNotif.SetActive(false);
    TwoLineNotif.SetActive(false);
  }

  static string ItemType2Name(ItemType type)
  {
    return string.Empty;
  }

}
