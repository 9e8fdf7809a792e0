/*
 * Builds the email-and-password login form for account linking under a given parent. It tracks
 * progress in a small state machine that the owning page polls through IsBack and IsComplete.
 * Pressing the login button sends the stored guest id, address and password through
 * Bralavex.Login. The result decides whether the state returns to None or becomes Complete, and a
 * success is also saved locally. The owner must call ClearState to make the form usable again
 * after back or completion.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;


public class MenuInheritanceLink
{
  private MenuMilestone milestone_;
  private MenuAnimatorObject object_;
  private TMP_InputField address_;
  private TMP_InputField password_;
  private State stateId_;

  private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Option/InheritanceLogin");

  public MenuInheritanceLink(Transform parent)
  {
    // マイルストーン
    milestone_ = new MenuMilestone(parent, "BralavexLoginMilestone");
    milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleInheritanceLink");

    stateId_ = State.None;

    // 表示オブジェクト
    object_ = new MenuAnimatorObject(parent, cacheObj_.I, "InheritanceLogin");
    Transform root = object_.RootObject.transform;
    // アドレス
    address_ = root.Find("InputFieldMail").GetComponent<TMP_InputField>();
    address_.contentType = TMP_InputField.ContentType.EmailAddress;
    // パスワード
    password_ = root.Find("InputFieldPassword").GetComponent<TMP_InputField>();

    // 決定ボタン
    Button btn = root.Find("BtnLogin").GetComponent<Button>();
    btn.onClick.AddListener(SendButtonCallback);

    // 初期化
    SetActive(false);
  }

  public bool IsBack { get { return stateId_ == State.Back; } }
  public bool IsComplete { get { return stateId_ == State.Complete; } }

  public void SetActive(bool isActive)
  {
    // 表示オブジェクト
    if (isActive)
    {
      MenuManager.RegisterBackButtonAction(BackButtonCallback);
      object_.Animator.In();
      milestone_.SetActive(isActive);
    }
    else
    {
      object_.Animator.Out();
      milestone_.SetActive(isActive);
    }
  }

  // 基底戻る
  private void BackButtonCallback()
  {
    stateId_ = State.Back;
  }

  // 内部ステートの初期化
  public void ClearState()
  {
    stateId_ = State.None;
  }

  private void SendButtonCallback()
  {
    // Presses are ignored unless the form is idle, so a second tap while Sending, or after
    // Complete or Back, sends nothing.
    if (stateId_ != State.None)
      return;

    stateId_ = State.Sending;

    string addr = address_.text;
    string passwd = password_.text;
    bool isSuccess = false;

    Bralavex.Login(Singleton<UserIdentifier.Body>.Instance.guestId_, addr, passwd, (bool isTrue) =>
    {
      // The callback only records the result. The state is decided when the observable completes.
      isSuccess = isTrue;
    }).ToObservable().Subscribe(
      _ => { },
      exception =>
      {
        // On an error the form returns to None so the user can try again.
        stateId_ = State.None;
      },
    () =>
    {
      //成功時
      stateId_ = State.None;
      if (isSuccess == true)
      {
        stateId_ = State.Complete;

        //リンク完了していることを保存
        Singleton<LocalSaveData.Body>.Instance.isLinkedBralavex_ = true;
        Singleton<LocalSaveData.Body>.Instance.Save();
      }
   });
  }

  private enum State
  {
    None,     // 何も行動しない
    Sending,  // 送信中
    Complete, // 完了した
    Back,     // 戻る
  }
}
