/*
 * Base for gift lists that build character, equipment, material, item, present, ticket and
 * assist-character icons under a given Transform. Each protected coroutine first fetches the
 * MenuImageManager singleton and skips all setup when it is null. Otherwise it hides the icon,
 * requests sprites, waits until they are set, fills the icon and restores the prefab colors. The
 * character, equipment, material and assist coroutines also send the icon's ExButton click and
 * long press to one shared callback. That callback reads the action set by SetButtonAction only
 * when the icon is tapped.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuSetGiftIcon
{
    /// <summary>
    /// Read only when the icon is tapped, so it may be set or replaced after the icons are built. A
    /// null value makes taps do nothing.
    /// </summary>
    private Action buttonAction_;

    public MenuSetGiftIcon()
    {
        this.buttonAction_ = null;
    }

    public void SetButtonAction(Action buttonAction)
    {
        buttonAction_ = buttonAction;
    }

    /// <summary>
    /// One listener serves both click and long press, so the two gestures run the same action.
    /// </summary>
    private void ButtonActionCallback()
    {
        if (buttonAction_ == null) { return; }
        buttonAction_();
    }

    protected IEnumerator SetYaorozuIconCoroutine(Transform trans, YaorozuItemData data, bool isInteractable)
    {
        // With no manager, the icon is left untouched and the coroutine only yields its final
        // frame.
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            CharaIconUtility.ImageBundle image = new CharaIconUtility.ImageBundle(trans);

            image.charaImage_.color = Color.clear;
            image.frameImage_.color = Color.clear;

            // All three images are requested with sync loading. The assist-character coroutine
            // below asks for async loading instead.
            MenuImageHolderData chara = imgMngr.GetIconChara(data.MasterData.character_.id_, MenuImageLoadType.Sync);
            MenuImageHolderData frame = imgMngr.GetIconCharaFrame(data.MasterData.character_.element_, data.MasterData.character_.rarity_, MenuImageLoadType.Sync);
            MenuImageHolderData plate = imgMngr.GetIconCharaPlate(data.MasterData.character_.rarity_, MenuImageLoadType.Sync);

            if (!(chara.IsSetImage && frame.IsSetImage && plate.IsSetImage))
            {
                yield return new WaitUntil(() =>
                {
                    return (chara.IsSetImage && frame.IsSetImage && plate.IsSetImage);
                });
            }

            bool isUR = (data.MasterData.character_.rarity_ == RarityValue.Type.UR);

            // Sets interactability before the sprites are applied and the colors are restored.
            CharaIconUtility.SetInteractableWithoutDisabled(trans, isInteractable);
            CharaIconUtility.SetIcon(trans, chara.Image, frame.Image, plate.Image, isUR);

            ExButton exBtn = trans.GetComponent<ExButton>();
            if (exBtn != null)
            {
                // AddListener appends, so running this coroutine again on the same icon registers
                // the callback once more and a tap then runs the action more than once.
                exBtn.onClick.AddListener(ButtonActionCallback);
                exBtn.OnLongPress.AddListener(ButtonActionCallback);
            }

            CharaIconUtility.ImageBundle defImg = CharaIconUtility.GetPrefabImageBundle();

            image.charaImage_.color = defImg.charaImage_.color;
            image.frameImage_.color = defImg.frameImage_.color;
        }

        // This final yield makes every path, including a null manager, end one frame later.
        yield return null;
    }

    protected IEnumerator SetEquipmentIconCoroutine(Transform trans, EquipmentItemData data, bool isInteractable)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            EquipmentIconUtility.IconImageBundle image = new EquipmentIconUtility.IconImageBundle(trans);

            image.equipImage_.color = Color.clear;

            // The equipment icon is looked up by the master data's icon name through the "_Icon"
            // path.
            MenuImageHolderData item = imgMngr.GetIconEquipment(data.MasterData.icon_, MenuImageLoadType.Sync);

            if (!item.IsSetImage)
            {
                yield return new WaitUntil(() =>
                {
                    return (item.IsSetImage);
                });
            }

            EquipmentIconUtility.SetInteractableWithoutDisabled(trans, isInteractable);
            // Gift equipment always shows reinforce level 0, while MenuIconSetUtility reads the
            // real level from the item.
            EquipmentIconUtility.SetEquipmentReinforce(trans, 0);
            EquipmentIconUtility.SetIcon(trans, item.Image);

            ExButton exBtn = trans.GetComponent<ExButton>();
            if (exBtn != null)
            {
                exBtn.onClick.AddListener(ButtonActionCallback);
                exBtn.OnLongPress.AddListener(ButtonActionCallback);
            }

            EquipmentIconUtility.IconImageBundle defImg = EquipmentIconUtility.GetIconPrefabImageBundle();
            image.equipImage_.color = defImg.equipImage_.color;
        }

        yield return null;
    }

    protected IEnumerator SetMaterialIconCoroutine(Transform trans, MaterialItemData data, bool isInteractable)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            MaterialIconUtility.ImageBundle image = new MaterialIconUtility.ImageBundle(trans);
            image.itemImage_.color = Color.clear;

            // The material icon is looked up by the master data's icon name in the Material
            // folder.
            MenuImageHolderData item = imgMngr.GetIconMaterial(data.MasterData.iconName_, MenuImageLoadType.Sync);

            if (!item.IsSetImage)
            {
                yield return new WaitUntil(() =>
                {
                    return (item.IsSetImage);
                });
            }

            MaterialIconUtility.SetInteractableWithoutDisabled(trans, isInteractable);
            MaterialIconUtility.SetIcon(trans, item.Image);

            ExButton exBtn = trans.GetComponent<ExButton>();
            if (exBtn != null)
            {
                exBtn.onClick.AddListener(ButtonActionCallback);
                exBtn.OnLongPress.AddListener(ButtonActionCallback);
            }

            MaterialIconUtility.ImageBundle defImg = MaterialIconUtility.GetPrefabImageBundle();
            image.itemImage_.color = defImg.itemImage_.color;
        }

        yield return null;
    }


    protected IEnumerator SetItemIconCoroutine(Transform trans, string iconName)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            ItemIconUtility.ImageBundle image = new ItemIconUtility.ImageBundle(trans);
            // The prefab bundle is fetched before the wait and is used afterwards only for its
            // color.
            ItemIconUtility.ImageBundle defImage = ItemIconUtility.GetPrefabImageBundle();

            image.iconImage_.color = Color.clear;

            MenuImageHolderData img = imgMngr.GetIconConsumableItem(iconName, MenuImageLoadType.Sync);

            if (!img.IsSetImage)
            {
                yield return new WaitUntil(() =>
                {
                    return (img.IsSetImage);
                });
            }


            // Item icons are always made non-interactable here and get no button listeners.
            ItemIconUtility.SetInteractableWithoutDisabled(trans, false);

            // The sprite is assigned directly to the image instead of through an icon utility
            // SetIcon.
            image.iconImage_.sprite = img.Image;
            image.iconImage_.color = defImage.iconImage_.color;
        }

        yield return null;
    }

    protected IEnumerator SetPresentItemIconCoroutine(Transform trans, string iconName)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            ItemIconUtility.ImageBundle image = new ItemIconUtility.ImageBundle(trans);
            ItemIconUtility.ImageBundle defImage = ItemIconUtility.GetPrefabImageBundle();

            image.iconImage_.color = Color.clear;

            // Same flow as SetItemIconCoroutine, but this uses the present-item icon folder.
            MenuImageHolderData img = imgMngr.GetIconPresentItem(iconName, MenuImageLoadType.Sync);

            if (!img.IsSetImage)
            {
                yield return new WaitUntil(() =>
                {
                    return (img.IsSetImage);
                });
            }


            ItemIconUtility.SetInteractableWithoutDisabled(trans, false);

            image.iconImage_.sprite = img.Image;
            image.iconImage_.color = defImage.iconImage_.color;
        }

        yield return null;
    }

    protected IEnumerator SetTicketIconCoroutine(Transform trans, int charaId)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            WarTicketIconUtility.ImageBundle image = new WarTicketIconUtility.ImageBundle(trans);

            image.itemImage_.color = Color.clear;
            image.frameImage_.color = Color.clear;

            // For a charaId of zero or less, the character holder loads the shared IconChaBlank
            // sprite.
            MenuImageHolderData chara = imgMngr.GetIconChara(charaId, MenuImageLoadType.Sync);

            MenuImageHolderData frame;

            // A missing character or a sprite whose name contains "Blank" takes the plain ticket
            // image; a real character takes the frame drawn over it. A missing character is not
            // waited for and shows no character image.
            if (chara == null || chara.Image.name.IndexOf("Blank") >= 0)
            {
                frame = imgMngr.GetIconConsumableItem("TicketBattle", MenuImageLoadType.Sync);
            }
            else
            {
                frame = imgMngr.GetIconConsumableItem("TicketBattleFrame", MenuImageLoadType.Sync);
            }

            // A null chara counts as ready, so in that case only the frame is waited for.
            if (!((chara == null || chara.IsSetImage) && frame.IsSetImage))
            {
                yield return new WaitUntil(() =>
                {
                    return ((chara == null || chara.IsSetImage) && frame.IsSetImage);
                });
            }

            // The ticket's item image shows the character, and the frame image shows the chosen
            // ticket sprite.
            image.itemImage_.sprite = (chara != null) ? chara.Image : null;
            image.frameImage_.sprite = frame.Image;

            WarTicketIconUtility.ImageBundle defImg = WarTicketIconUtility.GetPrefabImageBundle();

            // With no character data, the item image stays clear and only the ticket image is
            // visible.
            image.itemImage_.color = (chara != null) ? defImg.itemImage_.color : Color.clear;
            image.frameImage_.color = defImg.frameImage_.color;
        }

        yield return null;
    }

    protected IEnumerator SetAssistCharacterIconCoroutine(Transform trans, AssistCharacterItemData data, bool isInteractable)
    {
        MenuImageManager imgMngr = Singleton<MenuImageManager>.Instance;

        if (imgMngr != null)
        {
            // Only the base icon image is hidden and restored here; there is no separate frame.
            Image image = IconUtility.GetIconComponentBase(trans);

            image.color = Color.clear;

            // Asks for async loading by the assist character's master id, unlike the sync requests
            // in the other coroutines.
            MenuImageHolderData holdData = Singleton<MenuImageManager>.Instance.GetIconAssistChara(
                data.MasterId, MenuImageLoadType.Async);

            if (!holdData.IsSetImage)
            {
                yield return new WaitUntil(() =>
                {
                    return (holdData.IsSetImage);
                });
            }

            AssistCharacterIconUtility.SetInteractableWithoutDisabled(trans, isInteractable);
            AssistCharacterIconUtility.SetIcon(trans, holdData.Image);

            ExButton exBtn = trans.GetComponent<ExButton>();
            if (exBtn != null)
            {
                exBtn.onClick.AddListener(ButtonActionCallback);
                exBtn.OnLongPress.AddListener(ButtonActionCallback);
            }

            // The restored color comes from the base image of the assist-icon prefab.
            Image defImg = IconUtility.GetIconComponentBase(AssistCharacterIconUtility.IconPrefab.transform);
            image.color = defImg.color;
        }

        yield return null;
    }
}
