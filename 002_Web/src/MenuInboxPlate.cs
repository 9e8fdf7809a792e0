/*
 * Wraps one inbox list row. The constructor clones a prefab under the parent, names the clone with
 * the id and hooks the row's Button to ButtonCallback. Setup must run before the first click: it
 * fills the title, date and icons under the Normal child and stores the message and the callback
 * that a click invokes. A click clears the new mark the first time and then passes the message and
 * id to that callback. DestroyObject removes the clone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


//! 受信ボックスのプレート
public class MenuInboxPlate
{
  //------------------------------------------------------------------------------------------//
  public enum State
  {
    None,       // 無し
    Present,    // プレゼント
    Received    // 受け取り済み
  }

  private GameObject object_;

  private int id_;

  private string message_;
  private bool isNew_;
  private UnityAction<string, int> execute_;

  private State stateId_;



  //--------------------------------------------------------------------------------------------//
  public MenuInboxPlate(Transform parent, GameObject origin, int id)
  {
    object_ = MenuInstantiateObject.Instantiate(parent, origin, "InboxPlate" + id);

    id_ = id;

    Button button = object_.GetComponent<Button>();
    button.onClick.AddListener(ButtonCallback);
  }



  //--------------------------------------------------------------------------------------------//
  public int Id { get { return id_; } }
  public bool IsShowNew { get { return isNew_; } }
  public State PresentStateId { get { return stateId_; } }



  //--------------------------------------------------------------------------------------------//
  public void Setup(string headline, DateTime date, bool isNew, State stateId, string message, UnityAction<string, int> execute)
  {
    // プレート(通常時)
    Transform plate = object_.transform.Find("Normal");

    // 件名
    TMPro.TextMeshProUGUI textTitle = plate.Find("TextTitle").GetComponent<TMPro.TextMeshProUGUI>();
    textTitle.text = headline;

    // 日付
    TMPro.TextMeshProUGUI textDate = plate.Find("TextDate").GetComponent<TMPro.TextMeshProUGUI>();
    // Month and day are not zero-padded, so month 3, day 7 shows as Y/3/7.
    textDate.text = date.Year + "/" + date.Month + "/" + date.Day;

    // アイコン
    isNew_ = isNew;
    GameObject iconNew = plate.Find("IconNew").gameObject;
    iconNew.SetActive(isNew_);

    stateId_ = stateId;
    GameObject iconPresent = plate.Find("IconPresent").gameObject;
    // The present icon shows for both Present and Received, and the received icon shows only for
    // Received, so None hides both.
    iconPresent.SetActive(stateId_ != State.None);
    GameObject iconReceived = plate.Find("IconReceived").gameObject;
    iconReceived.SetActive(stateId_ == State.Received);

    // メッセージ
    message_ = message;

    // 実行
    execute_ = execute;
  }



  // ボタンのコールバック
  private void ButtonCallback()
  {
    // Clearing the flag keeps IsShowNew false after the first click, so later clicks skip the icon
    // lookup.
    if (isNew_)
    { // ＮＥＷマーク消す
      isNew_ = false;
      Transform plate = object_.transform.Find("Normal");
      GameObject iconNew = plate.Find("IconNew").gameObject;
      iconNew.SetActive(isNew_);
    }

    // 画面遷移を実行
    execute_.Invoke(message_, id_);
  }



  //--------------------------------------------------------------------------------------------//
  public void DestroyObject()
  {
    if (object_ != null)
    {
      UnityEngine.Object.Destroy(object_);
      // Nulling the field turns a second DestroyObject call into a no-op.
      object_ = null;
    }
  }
}
