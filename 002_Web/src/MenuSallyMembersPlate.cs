/*
 * Builds the two party plates from one prefab and fills them with a party's number and four
 * character slots. Each plate gets four icon slots, created non-interactable and blank. Filling a
 * slot shows its level, HP and strength, while a null slot gets dashes. Icons for real characters
 * are set through a coroutine component on the icon object. SwitchFrontToBack swaps the two plate
 * references so the caller can alternate them while swiping.
 */
using UnityEngine;
using TMPro;

public class MenuSallyMembersPlate {
    public MenuSallyMembersPlate(Transform root) {
        // 顔アイコンのオリジナル
        var iconOrg = ResourceLoader.Load<GameObject>("UI/BattleSelect/Parts/PartyMembers", ResourceLoader.DataFolder.Root);
        var rect = iconOrg.transform as RectTransform;
        // The prefab's rect supplies Rectangle, which MenuSallyMembers uses to size its swipe.
        Rectangle = rect.rect;

        // Both plates start hidden. Filling a plate activates it.
        FrontPlate = Create(iconOrg, root, "MembersPlate0");
        FrontPlate.SetActive(false);

        BackPlate = Create(iconOrg, root, "MembersPlate1");
        BackPlate.SetActive(false);
    }

    public GameObject FrontPlate {
        get; private set;
    }

    public GameObject BackPlate {
        get; private set;
    }

    public Rect Rectangle {
        get; private set;
    }

    private GameObject Create(GameObject plateOrg, Transform parent, string name) {
        var result = MenuInstantiateObject.Instantiate(parent, plateOrg, name);
        // Each plate has four slots named CharacterPlate00 to CharacterPlate03. Each slot gets a
        // CharaIcon instance sized to its holder, made non-interactable and cleared.
        for(int i = 0; i < 4; i++) {
            Transform iconTrs = result.transform.Find("CharacterPlate0" + i.ToString());
            Transform gridIcon = iconTrs.Find("PosCharaIcon");
            // キャラアイコン生成
            RectTransform gridIconRect = gridIcon as RectTransform;
            MenuInstantiateObject iconObj = new MenuInstantiateObject(
                gridIconRect,
                CharaIconUtility.IconPrefab,
                "CharaIcon",
                gridIconRect.sizeDelta
                );
            CharaIconUtility.SetInteractableWithoutDisabled(iconObj.GetObject().transform, false);
            // アイコンにセットアップしとく
            CharaIconUtility.SetIcon(iconObj.GetObject().transform, null, null, null);
        }
        return result;
    }

    /// <summary>
    /// The old front is hidden before the swap, so after it the new back plate is inactive.
    /// </summary>
    public void SwitchFrontToBack() {
        FrontPlate.SetActive(false);
        var temp = FrontPlate;
        FrontPlate = BackPlate;
        BackPlate = temp;
    }

    public void SetupFrontPlate(int partyIndex, MenuCharacterData[] members) {
        SetYaorozuData(FrontPlate, partyIndex, members);
    }

    public void SetupBackPlate(int partyIndex, MenuCharacterData[] members) {
        SetYaorozuData(BackPlate, partyIndex, members);
    }

    /// <summary>
    /// Activates the plate and writes the 1-based party number: index 0 shows "1". members must
    /// hold at least four entries, one per slot.
    /// </summary>
    private void SetYaorozuData(GameObject plate, int partyIndex, MenuCharacterData[] members) {
        plate.SetActive(true);

        // 番号
        TextMeshProUGUI partyNumber = plate.transform.Find("PartyText/PartyNumber").GetComponent<TextMeshProUGUI>();
        partyNumber.text = (partyIndex + 1).ToString();

        for(int i = 0; i < 4; i++) {
            MenuCharacterData partyData = members[i];
            Transform iconTrs = plate.transform.Find("CharacterPlate0" + i.ToString());

            // アイコン
            var iconHandler = iconTrs.Find("PosCharaIcon/CharaIcon").GetComponent<MenuInstantiateObjectComponent>();
            SetIcon(iconHandler.GetObject(), partyData);

            // レベル文字
            TextMeshProUGUI lvCountText = iconTrs.Find("LvCount").GetComponent<TextMeshProUGUI>();
            // HP文字
            TextMeshProUGUI hpCountText = iconTrs.Find("Hp/Body/HpCount").GetComponent<TextMeshProUGUI>();
            // 攻撃力の文字
            TextMeshProUGUI powCountText = iconTrs.Find("Strength/Body/StrengthCount").GetComponent<TextMeshProUGUI>();

            if(partyData != null) {
                lvCountText.gameObject.SetActive(true);
                lvCountText.text = partyData.Status.Level.ToString();
                hpCountText.text = partyData.Status.Hp.ToString();
                powCountText.text = partyData.Status.Strength.ToString();
            }
            else {
                lvCountText.gameObject.SetActive(false);
                hpCountText.text = "------";
                powCountText.text = "------";
            }
        }
    }

    /// <summary>
    /// A null member clears the icon right away. Otherwise a coroutine component is added to the
    /// icon object to set it from the character's data.
    /// </summary>
    private void SetIcon(GameObject obj, MenuCharacterData member) {
        if(member == null) {
            CharaIconUtility.SetIcon(obj.transform, null, null, null);
        }
        else {
            var comp = obj.AddComponent<MenuCoroutineComponent>();
            comp.SetCoroutine(new MenuCoroutineFunc<Transform, YaorozuData>(MenuIconSetUtility.SetIconSync, obj.transform, member.Data));
        }
    }
}
