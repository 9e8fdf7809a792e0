/*
 * Coroutines that fill a character, equipment or material icon under a Transform with sprites from
 * the menu image data. Each public overload only chooses sync or async loading and forwards to a
 * private SetIconCoroutine. That coroutine hides the images by setting them clear, requests the
 * image data, and waits until every requested image is set. It then applies the sprites through
 * the matching icon utility and restores the prefab's colors, so the icon appears only when it is
 * complete.
 */
using System.Collections;
using UnityEngine;


public static class MenuIconSetUtility
{
	public static IEnumerator SetIconSync(Transform trans, YaorozuData data)
	{
        // The cast only selects the private overload, since the parameter already has that type.
        yield return SetIconCoroutine(trans, (YaorozuData)data, MenuImageLoadType.Sync);
	}

	public static IEnumerator SetIconSync(Transform trans, MenuEquipmentData data)
	{
        yield return SetIconCoroutine(trans, (MenuEquipmentData)data, MenuImageLoadType.Sync);
	}

	public static IEnumerator SetIconSync(Transform trans, MenuMaterialData data)
	{
        yield return SetIconCoroutine(trans, (MenuMaterialData)data, MenuImageLoadType.Sync);
	}

	public static IEnumerator SetIconAsync(Transform trans, YaorozuData data)
	{
        yield return SetIconCoroutine(trans, (YaorozuData)data, MenuImageLoadType.Async);
	}

	public static IEnumerator SetIconAsync(Transform trans, MenuEquipmentData data)
	{
        yield return SetIconCoroutine(trans, (MenuEquipmentData)data, MenuImageLoadType.Async);
	}

	public static IEnumerator SetIconAsync(Transform trans, MenuMaterialData data)
	{
        yield return SetIconCoroutine( trans, (MenuMaterialData)data, MenuImageLoadType.Async);
	}

    private static IEnumerator SetIconCoroutine(Transform trans, YaorozuData data, MenuImageLoadType typeId)
    {
        var image = new CharaIconUtility.ImageBundle(trans);

        // Clearing both colors keeps an old or empty sprite hidden while loading. The prefab
        // colors are copied back at the end.
        image.charaImage_.color = Color.clear;
        image.frameImage_.color = Color.clear;

        var chara = MenuCharacterData.GetCharacterImage(data, typeId);
        var frame = MenuCharacterData.GetFrameImage(data, typeId);
        var plate = MenuCharacterData.GetPlateImage(data, typeId);
        
        // When all three images are already set, the coroutine skips the WaitUntil instead of
        // waiting.
        if(!(chara.IsSetImage && frame.IsSetImage && plate.IsSetImage))
        {
            yield return new WaitUntil(() =>
            {
                return (chara.IsSetImage && frame.IsSetImage && plate.IsSetImage);
            });
        }

        // The UR flag is passed separately to SetIcon and is true only for rarity UR.
        bool isUR = (data.masterData_.character_.rarity_ == RarityValue.Type.UR);

        CharaIconUtility.SetIcon(trans, chara.Image, frame.Image, plate.Image, isUR);

        // The restored colors come from the icon prefab, so any tint on the prefab is reapplied
        // after loading.
        CharaIconUtility.ImageBundle defImg = CharaIconUtility.GetPrefabImageBundle();

        image.charaImage_.color = defImg.charaImage_.color;
        image.frameImage_.color = defImg.frameImage_.color;
    }

    private static IEnumerator SetIconCoroutine(Transform trans, MenuEquipmentData data, MenuImageLoadType typeId)
    {
        var image = new EquipmentIconUtility.IconImageBundle(trans);

        // Only the equipment image is hidden. The reinforce display is set after the sprite.
        image.equipImage_.color = Color.clear;

        var item = data.GetImage(typeId);

        if(!item.IsSetImage)
        {
            yield return new WaitUntil(() =>
            {
                return (item.IsSetImage);
            });
        }

        EquipmentIconUtility.SetIcon(trans, item.Image);

        // The reinforce level falls back to 0 when the wrapper or its underlying Data is null.
        int reinforceLv = 0;
        if (null != data && null != data.Data)
        {
            reinforceLv = data.Data.ReinforceLevel;
        }
        EquipmentIconUtility.SetEquipmentReinforce(trans, reinforceLv);

        EquipmentIconUtility.IconImageBundle defImg = EquipmentIconUtility.GetIconPrefabImageBundle();
        image.equipImage_.color = defImg.equipImage_.color;
    }

    private static IEnumerator SetIconCoroutine(Transform trans, MenuMaterialData info, MenuImageLoadType typeId)
    {
        var image = new MaterialIconUtility.ImageBundle(trans);

        // The material icon follows the same hide, wait, set and restore order with a single
        // image.
        image.itemImage_.color = Color.clear;

        var item = info.GetItemImage(typeId);

        if(!item.IsSetImage)
        {
            yield return new WaitUntil(() =>
            {
                return (item.IsSetImage);
            });
        }

        MaterialIconUtility.SetIcon(trans, item.Image);

        MaterialIconUtility.ImageBundle defImg = MaterialIconUtility.GetPrefabImageBundle();

        image.itemImage_.color = defImg.itemImage_.color;
    }
}
