/*
 * Holds one assist character icon plate, instantiated from the shared icon prefab, together with a
 * party sign drawn on it. Initialize recreates the plate, forces the icon to the empty id 0 and
 * adds the party sign hidden. SetCharaIcon changes the icon only when the id differs. For a valid
 * id it loads the sprite through MenuImageManager in a coroutine, and for an invalid id it clears
 * the icon.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// アシストキャラアイコン
/// </summary>
public class MenuAssistCharacterIcon : MonoBehaviour
{
    private GameObject object_ = null;
    private ExButton button_ = null;
    private MenuAssistCharacterPartySign sign_ = null;
    private int characterId_ = 0;

    public MenuAssistCharacterPartySign PartySign
    {
        get { return sign_; }
    }

    public void Initialize()
    {
        // プレートのインスタンシエート
        if (this.object_ != null)
        {
            // Re-initializing destroys the previous plate. The old party sign, parented to it, is
            // destroyed with it, so only one plate exists under this transform.
            GameObject.Destroy(this.object_);
            this.object_ = null;
        }

        this.object_ = MenuInstantiateObject.Instantiate(this.transform, AssistCharacterIconUtility.IconPrefab, "AssistCharaIcon");
        this.button_ = this.object_.GetComponent<ExButton>();
        this.characterId_ = 0;

        // アイコンの指定(データを指していない注意)
        this.SetCharaIconImpl(this.characterId_);

        // パーティ表示中・編成モードのサイン
        this.sign_ = new MenuAssistCharacterPartySign(this.object_.transform);
        this.sign_.SetActive(false);
    }

    public void SetCharaIcon(int characterId)
    {
        // An unchanged id is skipped, e.g. SetCharaIcon(0) right after Initialize does nothing.
        if (this.characterId_ == characterId) { return; }
        this.SetCharaIconImpl(characterId);
    }

    private void SetCharaIconImpl(int characterId)
    {
        this.characterId_ = characterId;
        if (UniqueMasterData.IsValidId(this.characterId_))
        {
            // The coroutine's first step, up to its first wait, runs inside StartCoroutine, so it
            // requests the image for the id just stored.
            StartCoroutine(SetCharaIconCoroutine());
        }
        else
        {
            AssistCharacterIconUtility.SetIcon(object_.transform, null);
        }
    }

    /// <summary>
    /// スプライトをセットする(MenuImageHolderData)
    /// </summary>
    private IEnumerator SetCharaIconCoroutine()
    {
        MenuImageHolderData holdData = Singleton<MenuImageManager>.Instance.GetIconAssistChara(this.characterId_, MenuImageLoadType.Sync);
        if (!holdData.IsSetImage)
        {
            // If the image is not ready yet, the coroutine polls each frame until MenuImageManager
            // marks it as set.
            yield return new WaitUntil(() => { return holdData.IsSetImage; });
        }
        AssistCharacterIconUtility.SetIcon(object_.transform, holdData.Image);

        yield return null;
    }

    public ExButton GetButton()
    {
        return this.button_;
    }
}
