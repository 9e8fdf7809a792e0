/*
 * Places the party mark prefab on top of the given parent's other children. Its text is set from
 * the MenuMessageInParty entry of the mixed text master data, and SetActive only toggles its
 * visibility.
 */
using UnityEngine;
using TMPro;
using starling;

/// <summary>
/// 陰陽玉プレートの円の上に乗っているPARTY Mark
/// </summary>
public class MenuAssistCharacterPartySign
{
    private GameObject object_ = null;
    private TextMeshProUGUI modeText_ = null;							// 表示テキスト 編成中は文言が変わる

    private CachedGameObject cacheObj_ = new CachedGameObject("UI/ListBox/Mark/Mode");

    public MenuAssistCharacterPartySign(Transform parent)
    {
        object_ = MenuInstantiateObject.Instantiate(parent, this.cacheObj_.I, "Mode");

        Transform root = object_.transform;
        // The last sibling is drawn over the plate's other children.
        root.SetAsLastSibling();

        modeText_ = root.Find("Text").GetComponent<TextMeshProUGUI>();
        modeText_.text = MixedTextMasterData.GetValue("MenuMessageInParty");	// 表示文言の初期化
    }

    public void SetActive(bool isActive)
    {
        // The guard skips the toggle when no object is held.
        if (object_ == null) { return; }
        object_.SetActive(isActive);
    }
}
