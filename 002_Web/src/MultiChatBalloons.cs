/*
 * Builds chat log balloons by cloning prefabs under one shared parent. The base class clones a
 * prefab, sets its text, sizes its height to fit the text, and reparents it while keeping the
 * prefab's local position and scale. The icon variant also adds the sender's name plate and a
 * character icon. The icon images are filled in later by a coroutine attached to the balloon. Each
 * concrete class picks one cached prefab: plain information lines, the local player's messages, or
 * other players' messages.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class MultiChatBalloons
{
    private Transform parent_;

    public MultiChatBalloons(Transform parent)
    {
        parent_ = parent;
    }

    /// <summary>
    /// The number is used only in the clone's name, as in "ChatLog7".
    /// </summary>
    protected GameObject Instantiate(GameObject origin, int no, string message, Vector2 sizeOffset)
    {

        var obj = Object.Instantiate(origin);
        obj.name = "ChatLog" + no;

        var layout = obj.transform.Find("TextLayout");
        var grp = layout.GetComponent<VerticalLayoutGroup>();
        var text = layout.Find("Text").GetComponent<TextMeshProUGUI>();
        text.text = message;

        var rectTransform = obj.transform as RectTransform;
        // Width keeps the prefab's own width and adds only the horizontal offset.
        float w = rectTransform.sizeDelta.x + sizeOffset.x;
        // Height fits the text plus vertical padding and offset, with a floor of 140: text 60
        // high, padding 20 and 20, offset 30 gives 130, which is raised to 140.
        float h = Mathf.Max(text.preferredHeight + grp.padding.top + grp.padding.bottom + sizeOffset.y, 140.0f);
        rectTransform.sizeDelta = new Vector2(w, h);

        Vector3 origin_pos = new Vector3(origin.transform.localPosition.x, origin.transform.localPosition.y, origin.transform.localPosition.z);
        Vector3 origin_scale = new Vector3(origin.transform.localScale.x, origin.transform.localScale.y, origin.transform.localScale.z);
        // SetParent keeps the world position by default, so the prefab's local position and scale,
        // copied beforehand, are applied again after reparenting.
        rectTransform.SetParent(this.parent_);
        rectTransform.localPosition = origin_pos;
        rectTransform.localScale = origin_scale;
        return obj;
    }
}

public abstract class MultiChatBalloonsIcon : MultiChatBalloons
{
    public MultiChatBalloonsIcon(Transform parent) : base(parent) { }

    public abstract GameObject Set(GameObject nameOrg, int messageNo, string message, MultiChatMemberParam member);

    protected GameObject Instantiate(GameObject layoutOrg, GameObject nameOrg, int messageNo, string message, MultiChatMemberParam member)
    {
        var nameRect = nameOrg.transform as RectTransform;
        // The name plate's height is passed as the vertical offset, so the balloon grows to make
        // room for the name above the text.
        var obj = base.Instantiate(layoutOrg, messageNo, message, new Vector2(0, nameRect.sizeDelta.y));

        var layout = obj.transform.Find("IconName/Layout");
        var nameObj = MenuInstantiateObject.Instantiate(layout.Find("PosMapPlayerName"), nameOrg, "PlayerNameColor");

        TextMeshProUGUI NameText = nameObj.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        NameText.text = member.Name;

        var posRect = layout.Find("PosIcon") as RectTransform;
        var iconObj = new MenuInstantiateObject(posRect, CharaIconUtility.IconPrefab, "CharaIcon", posRect.sizeDelta);
        CharaIconUtility.SetInteractableWithoutDisabled(iconObj.GetObject().transform, false);

        // The icon setup coroutine runs on a component added to the balloon itself rather than on
        // this plain class, which cannot run coroutines.
        var coroutine = obj.AddComponent<MenuCoroutineComponent>();
        coroutine.SetCoroutine(new MenuCoroutineFunc<Transform, MultiChatMemberParam>(IconSetCoroutine, iconObj.GetObject().transform, member));
        return obj;
    }

    private System.Collections.IEnumerator IconSetCoroutine(Transform root, MultiChatMemberParam member)
    {
        CharaIconUtility.ImageBundle image = new CharaIconUtility.ImageBundle(root);
        CharaIconUtility.ImageBundle defImage = CharaIconUtility.GetPrefabImageBundle();

        // The icon and frame are made fully transparent so nothing shows until all images are
        // ready; they get the prefab's default colours back at the end.
        image.charaImage_.color = new Color32(0, 0, 0, 0);
        image.frameImage_.color = new Color32(0, 0, 0, 0);

        var icon = member.GetCharacterImage();
        var frame = member.GetFrameImage();
        var plate = member.GetPlateImage();

        // The wait is skipped when all three images are already set, so icons that are already
        // loaded appear in the same frame.
        if (!icon.IsSetImage || !frame.IsSetImage || !plate.IsSetImage)
        {
            yield return new WaitUntil(() => (icon.IsSetImage && frame.IsSetImage && plate.IsSetImage));
        }

        // The UR flag comes from the member's character rarity.
        CharaIconUtility.SetIcon(root, icon.Image, frame.Image, plate.Image, isUR: (member.MasterData.character_.rarity_ == RarityValue.Type.UR));

        image.charaImage_.color = defImage.charaImage_.color;
        image.frameImage_.color = defImage.frameImage_.color;
    }
}

public class MultiChatBalloonsInfo : MultiChatBalloons
{
    /// <summary>
    /// Information lines use their own cached prefab, with no name plate or icon.
    /// </summary>
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Map/Chat/ChatWindowLog");

    public MultiChatBalloonsInfo(Transform parent) : base(parent) { }

    public GameObject Set(int no, string message)
    {
        return Instantiate(cacheObj_.I, no, message, Vector2.zero);
    }
}

public class MultiChatBalloonsOthers : MultiChatBalloonsIcon
{
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Map/Chat/ChatWindowRight");

    public MultiChatBalloonsOthers(Transform parent) : base(parent) { }

    public override GameObject Set(GameObject nameOrg, int messageNo, string message, MultiChatMemberParam member)
    {
        return Instantiate(cacheObj_.I, nameOrg, messageNo, message, member); ;
    }
}

public class MultiChatBalloonsSelf : MultiChatBalloonsIcon
{
    private starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("UI/Map/Chat/ChatWindowLeft");

    public MultiChatBalloonsSelf(Transform parent) : base(parent) { }

    public override GameObject Set(GameObject nameOrg, int messageNo, string message, MultiChatMemberParam member)
    {
        return Instantiate(cacheObj_.I, nameOrg, messageNo, message, member);
    }
}
