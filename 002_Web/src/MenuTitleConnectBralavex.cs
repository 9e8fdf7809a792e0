/*
 * Handles the account take-over login. The player enters a mail address and password, and Apply
 * starts a coroutine on the dialog object that calls Bralavex.Login, asks for confirmation, then
 * calls Bralavex.AccountTransfer. On a successful transfer, the returned guest id is saved into
 * the user identifier and Success is set. Callers poll IsClose, which Cancel or a completed
 * transfer sets, and reset both flags with ClearClose.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuTitleConnectBralavex : MenuDialogBase
{
    public bool Success
    {
        get;
        internal set;
    }

    private TMP_InputField address_;
    private TMP_InputField password_;
    private bool isClose_;
    private starling.CachedGameObject cachedObj_ = new starling.CachedGameObject("UI/Title/BralavexLogin");

    public MenuTitleConnectBralavex(Transform parent)
        : base(parent)
    {
        Initialize(cachedObj_.I);
        RootObject.name = "BralavexLogin";
        isClose_ = false;
        Transform contentSpace = RootObject.transform.Find("ContentSpace/");
        address_ = contentSpace.Find("InputFieldMail").GetComponent<TMP_InputField>();
        // EmailAddress content type makes the field use mail-address input and character
        // validation.
        address_.contentType = TMP_InputField.ContentType.EmailAddress;
        password_ = contentSpace.Find("InputFieldPassword").GetComponent<TMP_InputField>();

        Button termsButton = contentSpace.Find("BtnInheritanceTerms").GetComponent<Button>();
        termsButton.onClick.AddListener(OpenAgreementURL);

        ApplyEvent.AddListener(ApplyButtonAction);
        CancelEvent.AddListener(CancelButtonAction);
        Success = false;
    }

    public bool IsClose
    {
        get { return isClose_; }
    }

    public void Destroy()
    {
        DestroyObject();
    }

    public void ClearClose()
    {
        Success = false;
        isClose_ = false;
    }

    void OpenAgreementURL()
    {
        MenuOpenURL.Open(MenuOpenURL.Url.InheritanceAgreement);
    }

    void CancelButtonAction()
    {
        isClose_ = true;
    }

    void ApplyButtonAction()
    {
        // The coroutine is hosted on a component added to RootObject, and each Apply press adds
        // another such component.
        MenuCoroutineComponent comp = RootObject.AddComponent<MenuCoroutineComponent>();
        comp.SetCoroutine(new MenuCoroutineFunc(ApplyButtonActionCoroutine));
    }

    IEnumerator ApplyButtonActionCoroutine()
    {
        string address = address_.text;
        string password = password_.text;

        // isError starts true, so a login whose callback never runs counts as a failure.
        bool isError = true;
        yield return Bralavex.Login(address, password, (bool result) => { isError = !result; });
        
        if( isError )
        {
            // On a failed login the selection is cleared and isClose_ is left unchanged, so the
            // dialog stays open for another try.
            ClearSelect();
            yield break;
        }

        int yesno = 0;
        string title = MixedTextMasterData.GetValue("MenuTitleBralavexLoginSuccess");
        string message = MixedTextMasterData.GetValue("LoadBralavexSuccessMessage");
        string yesText = MixedTextMasterData.GetValue("MenuMessageInheritance");
        string noText = MixedTextMasterData.GetValue("MenuMessageBack");
        yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(title, message, (int no) => yesno = no, yesText, noText);

        // 0 (back) clears the selection for another try, 1 continues to the transfer, and any
        // other value ends without clearing it.
        switch (yesno)
        {
            case 0:
                ClearSelect();
                yield break;
            case 1:
                break;
            default:
                yield break;
        }

        Bralavex.ResultAccountTransfer resultAccountTransfer = new Bralavex.ResultAccountTransfer();
        yield return Bralavex.AccountTransfer(resultAccountTransfer, address, password);
        // Success is set only after the identifier save finishes, and isClose_ is set on this path
        // only after a successful transfer.
        if ( !resultAccountTransfer.Error )
        {
            Singleton<UserIdentifier.Body>.Instance.guestId_ = resultAccountTransfer.GuestID;
            yield return Singleton<UserIdentifier.Body>.Instance.Save();
            this.Success = true;
        }
        else
        {
            ClearSelect();
            yield break;
        }

        isClose_ = true;
    }
}
