/*
 * Builds and runs the assist character detail panel. Initialize instantiates the cached prefab
 * through MenuAnimatorObject, wires the back, introduction and character-image buttons, and leaves
 * the root at zero scale. SetAssistCharacterData fills the name and action texts and resets the
 * shared voice cycler to the character's master id. It then starts an asynchronous sprite load,
 * and the SetImage callback shows the image and enables the introduction button. SetActive records
 * the flag, plays the in or out animation in a coroutine and shows the menu header/footer exactly
 * when the panel is hidden. Initialize must run first, because every other method uses the fields
 * it sets.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

/// <summary>
/// アシストキャラクター詳細画面
/// </summary>
public class MenuAssistCharacterDetail : MonoBehaviour
{
    private AssistCharacterData characterData_ = null;
    private MenuAnimatorObject animObject_ = null;
    private MenuAssistCharacterDetailReport detailReport_ = null;
    private MenuAssistCharacterDetailVoice characterVoice_ = null;
    private MenuHeaderFooter menuHeaderFooter_ = null;

    private TextMeshProUGUI nameText_ = null;
    private TextMeshProUGUI cmdNameText_ = null;
    private TextMeshProUGUI cmdDescText_ = null;
    private Image charaImg_ = null;
    private ExButton backBtn_ = null;
    private ExButton reportBtn_ = null;
    private CachedGameObject cacheObj_ = new CachedGameObject("UI/Assist/AssistDetail");
    private bool isActive_ = false;

    public bool IsActive { get { return isActive_; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        animObject_ = new MenuAnimatorObject(transform, cacheObj_.I, "AssistDetail");
        Transform root = animObject_.RootObject.transform;
        // Starting at zero scale means nothing from the panel is visible right after Initialize.
        root.localScale = Vector3.zero;

        backBtn_ = root.Find("BtnBack").GetComponent<ExButton>();
        backBtn_.onClick.AddListener(BackButtonCallback);

        // The header/footer is captured only if MenuRoot exists and its header/footer is active at
        // this moment. Otherwise menuHeaderFooter_ stays null, and SetActive never touches it.
        if (SingletonBehaviour<MenuRoot>.IsValid && MenuRoot.HeaderFooter.IsActive)
        {
            menuHeaderFooter_ = MenuRoot.HeaderFooter;
        }

        nameText_ = root.Find("Name/TextName").GetComponent<TextMeshProUGUI>();

        // キャラ画像のクリックでボイス再生
        charaImg_ = root.Find("Chara").GetComponent<Image>();
        charaImg_.color = Color.clear;	// spriteにnullが入った際にwhiteで表示されないように
        // raycastTarget must be on for the Image to receive the pointer events that the added
        // MenuClickComponent reacts to.
        charaImg_.raycastTarget = true;
        characterVoice_ = new MenuAssistCharacterDetailVoice();
        MenuClickComponent charaBtn = charaImg_.gameObject.AddComponent<MenuClickComponent>();
        // A tap calls CallVoice on the shared voice object, which plays nothing until
        // SetAssistCharacterData has given it a valid master id.
        charaBtn.ClickEvent = this.characterVoice_.CallVoice;

        // The report panel receives this same voice instance, so taps on either image advance one
        // shared voice index.
        detailReport_ = new MenuAssistCharacterDetailReport(transform, this.characterVoice_);
        reportBtn_ = root.Find("BtnIntroduction").GetComponent<ExButton>();
        // The lambda reads characterData_ and charaImg_.sprite at click time, so it uses whatever
        // character is shown when the button is pressed.
        reportBtn_.onClick.AddListener(() => { detailReport_.Setup(characterData_, charaImg_.sprite); });
        reportBtn_.interactable = false;	// キャラが表示されるまで制御

        cmdNameText_ = root.Find("Action/Name").GetComponent<TextMeshProUGUI>();
        cmdDescText_ = root.Find("Description/Text").GetComponent<TextMeshProUGUI>();

        isActive_ = false;
    }

    /// <summary>
    /// バックボタン処理
    /// </summary>
    private void BackButtonCallback()
    {
        // 離れる
        SetActive(false);
    }

    /// <summary>
    /// 表示・非表示
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive(bool isActive)
    {
        // The flag changes at once, before the animation has finished, so IsActive reflects the
        // request, not the visible state.
        isActive_ = isActive;

        // Each call starts a new coroutine and does not stop any earlier one still waiting.
        StartCoroutine(SetActiveCoroutine(isActive));

        if (menuHeaderFooter_ != null)
        {
            menuHeaderFooter_.SetActive(!isActive);
        }
    }

    private IEnumerator SetActiveCoroutine(bool isActive)
    {
        MenuInOutAnimator animator = animObject_.Animator;
        if (isActive)
        {
            // Moving the root to the last sibling draws it above the other children of the same
            // parent.
            animObject_.RootObject.transform.SetAsLastSibling();
            animator.In();
            // The coroutine keeps waiting while animator layer 0 is not yet in the "Show" state.
            yield return new WaitWhile(() => { return !animator.IsName(0, "Show"); });
        }
        else
        {
            animator.Out();
            yield return new WaitWhile(() => { return !animator.IsName(0, "Hide"); });
        }

        yield return null;
    }

    /// <summary>
    /// キャラ情報を登録
    /// </summary>
    public void SetAssistCharacterData(MenuAssistCharacterData characterData)
    {
        // A null wrapper is ignored. Otherwise the call forwards to the overload that takes the
        // wrapped Data.
        if (characterData == null) { return; }
        SetAssistCharacterData(characterData.Data);
    }

    /// <summary>
    /// キャラ情報を登録
    /// </summary>
    public void SetAssistCharacterData(AssistCharacterData characterData)
    {
        // Null data is ignored, so the previously set character stays on screen.
        if (characterData == null) { return; }

        // データの登録
        characterData_ = characterData;
        // Setup also resets the voice index, so the first tap for a new character plays Speech1.
        this.characterVoice_.Setup(characterData_.MasterData.Id);

        // 各画面要素への登録
        AssistCharacterMasterData masterData = characterData_.MasterData;

        // キャラクター名
        nameText_.text = masterData.Name;

        // アクション情報
        AssistActionMasterData actionData = AssistActionMasterData.Load(masterData.ActionIds.GetElementAtOrDefault(0));
        AssistCommandData action = AssistCommandData.Load(actionData);
        // The action texts are written only when a command could be loaded. Otherwise the texts
        // from the previous character remain.
        if(action != null) {
            cmdNameText_.text = action.Name;
            cmdDescText_.text = actionData.Description;
        }

        // スプライトデータの取得設定
        ResourceLoader.LoadAsync<Sprite>(masterData.Id, SetImage, ResourceLoader.DataFolder.ChaImage);
    }

    /// <summary>
    /// Callback for the asynchronous sprite load started at the end of SetAssistCharacterData.
    /// </summary>
    private void SetImage(Sprite image)
    {
        charaImg_.sprite = image;
        // White makes the sprite draw in its own colours, replacing the clear colour that hid the
        // empty image since Initialize.
        charaImg_.color = Color.white;

        // Once enabled, the button stays enabled for later characters, since nothing in this class
        // turns it off again.
        reportBtn_.interactable = true;
    }
}
