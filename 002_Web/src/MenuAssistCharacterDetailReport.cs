/*
 * Runs the character introduction sub-panel, which is created once under the detail panel's
 * transform. The constructor instantiates the prefab, binds image taps to the shared voice object
 * and the back button to hiding, and leaves the panel inactive. Setup fills the name, description
 * and image and shows the panel, and BackButtonCallback hides it again. isShowing_ makes Setup do
 * nothing while the panel is already open.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using starling;

/// <summary>
/// アシストキャラクター詳細・紹介画面
/// </summary>
public class MenuAssistCharacterDetailReport
{
    private Transform parent_ = null;
    private GameObject object_ = null;
    private AssistCharacterData characterData_ = null;

    private readonly MenuAssistCharacterDetailVoice characterVoice_ = null;
    private Image characterImg_ = null;

    private bool isShowing_ = false;
    private CachedGameObject cacheObj_ = new CachedGameObject("UI/Assist/AssistIntroduction");

    public MenuAssistCharacterDetailReport(Transform parent, MenuAssistCharacterDetailVoice voice)
    {
        parent_ = parent;
        this.characterVoice_ = voice;

        // Each report instance creates and owns its own copy of the cached prefab under the given
        // parent.
        object_ = MenuInstantiateObject.Instantiate(parent_, cacheObj_.I, "AssistIntroduction");
        Transform root = object_.transform;

        // キャラ画像のクリックでボイス再生
        characterImg_ = root.Find("Chara").GetComponent<Image>();
        characterImg_.raycastTarget = true;
        MenuClickComponent charaBtn = characterImg_.gameObject.AddComponent<MenuClickComponent>();
        charaBtn.ClickEvent = this.characterVoice_.CallVoice;

        // 戻るボタン
        ExButton backBtn = root.Find("BtnBack").GetComponent<ExButton>();
        backBtn.onClick.AddListener(BackButtonCallback);

        characterData_ = null;
        isShowing_ = false;

        object_.SetActive(false);
    }

    /// <summary>
    /// データの登録
    /// </summary>
    /// <param name="data"></param>
    public void Setup(AssistCharacterData data, Sprite charaImg)
    {
        // A second Setup while the panel is open is ignored, so the content is not refreshed until
        // back has been pressed.
        if (isShowing_)
        {
            return;
        }
        isShowing_ = true;

        // 最前列に位置づける
        Transform root = object_.transform;
        // The last sibling is drawn in front of the detail panel's other children under the same
        // parent.
        root.SetAsLastSibling();

        // キャラクター情報
        characterData_ = data;

        // テキスト
        TextMeshProUGUI nameText = root.Find("Name/TextName").GetComponent<TextMeshProUGUI>();
        // data must be non-null here, because MasterData is read without a check.
        nameText.text = characterData_.MasterData.Name;

        TextMeshProUGUI descText = root.Find("YaorozuScroll/TextPlate/Center/Text").GetComponent<TextMeshProUGUI>();
        descText.text = characterData_.MasterData.Description;

        // 画像
        characterImg_.sprite = charaImg;

        // 表示
        object_.SetActive(true);
    }

    /// <summary>
    /// 戻るボタンのコールバック
    /// </summary>
    private void BackButtonCallback()
    {
        // 離れる
        object_.SetActive(false);
        // Clearing the flag lets the next Setup fill and open the panel again.
        isShowing_ = false;
    }

}
