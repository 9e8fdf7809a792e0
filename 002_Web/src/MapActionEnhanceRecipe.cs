/*
 * Drives the recipe panel for one enhancement step. ShowCharaRecipe replaces the character plate,
 * destroys the material rows from the previous call, creates one row for each filled material slot
 * of the master data, and shows the zenny cost. Rows are parented under slots Material00 to
 * Material04 under Material/RecipeSpace. IsEnableEnhance combines every row's stock check with the
 * player's zenny, and relies on ShowCharaRecipe having set enhance_ and materialList_ first.
 */
using System.Collections.Generic;
using UnityEngine;

using TMPro;

public class MapActionEnhanceRecipe
{
    private Transform transform_;
    private GameObject instanceObject_;
    /// <summary>
    /// One prefab shared by all material rows; each filled slot instantiates its own copy.
    /// </summary>
    private readonly starling.CachedGameObject EnhanceMaterialPrefab = new starling.CachedGameObject("UI/Map/ActionPoint/ActionPointWindowEnhanceMaterial");

    private QuestCharacterData yaorozu_;
    private EnhanceData enhance_;
    private MapActionEnhanceCharaPlate charaPlate_;
    /// <summary>
    /// Rows owned by this panel; their GameObjects are destroyed in ClearMaterialList.
    /// </summary>
    private List<MapActionEnhanceMaterial> materialList_;

    public MapActionEnhanceRecipe(GameObject gameobj)
    {
        instanceObject_ = gameobj;
        transform_ = instanceObject_.transform;
    }

    private CachedComponentFinder<Transform> cachedEnhanceChara_ = new CachedComponentFinder<Transform>("PosEnhanceCharaPlate");
    private Transform EnhanceChara
    {
        get { return cachedEnhanceChara_.GetComponent(transform_); }
    }

    private CachedComponentFinder<TextMeshProUGUI> cachedNeedZennyText_ = new CachedComponentFinder<TextMeshProUGUI>("Material/Price/Plate/Body/ValGroup/Val");
    private TextMeshProUGUI NeedZennyText
    {
        get { return cachedNeedZennyText_.GetComponentInChildren(transform_); }
    }

    public void SetActive(bool active)
    {
        if (instanceObject_)
        {
            instanceObject_.SetActive(active);
        }
    }

    /// <summary>
    /// Returns false if any row lacks stock or the player's zenny is below the cost. With no rows
    /// only zenny matters; for example, 900 zenny against a cost of 1000 gives false.
    /// </summary>
    public bool IsEnableEnhance()
    {
        foreach (var data in materialList_)
        {
            if (!data.EnableEnhance)
            {
                return false;
            }
        }

        if (LoadUserData.Player.Zenny < enhance_.MasterData.zenny_)
        {
            return false;
        }

        return true;
    }

    public void ShowCharaRecipe(QuestCharacterData yaorozu, EnhanceData enhance)
    {
        yaorozu_ = yaorozu;
        enhance_ = enhance;
        if (charaPlate_ != null)
        {
            // The old plate's icon is destroyed before the plate is replaced, so the previous
            // character's icon does not remain on screen.
            charaPlate_.DestroyCharaIcon();
        }
        charaPlate_ = null;
        charaPlate_ = new MapActionEnhanceCharaPlate(EnhanceChara, yaorozu_, null);
        // Must run before materialList_ is reassigned, or the old row objects would stay in the
        // scene with nothing referencing them.
        ClearMaterialList();

        materialList_ = new List<MapActionEnhanceMaterial>();
        SetEnhanceDataMaterial();
        NeedZennyText.text = enhance_.MasterData.zenny_.ToString();
    }

    public void SetEnhanceDataMaterial()
    {
        if (enhance_ == null)
        {
            return;
        }

        // Five slots, matching the five cases in the two getters below.
        for (int i = 0; i < 5; i++)
        {
            // A slot with either a zero id or a zero count is empty; id 12 with count 0 yields no
            // row.
            if (GetEnhanceMaterialItemID(i) == 0 || GetEnhanceMaterialItemNum(i) == 0)
            {
                continue;
            }

            // Passing false keeps the prefab's local layout under the slot instead of keeping its
            // world position.
            var obj = GameObject.Instantiate(EnhanceMaterialPrefab.I, GetMaterialTranceform(i), false) as GameObject;
            if (obj != null)
            {
                materialList_.Add(new MapActionEnhanceMaterial(obj.transform, GetEnhanceMaterialItemID(i), GetEnhanceMaterialItemNum(i)));
            }
        }
    }

    /// <summary>
    /// Returns 0 without enhance data or for an index outside 0 to 4, which SetEnhanceDataMaterial
    /// treats as an empty slot.
    /// </summary>
    public int GetEnhanceMaterialItemID(int index)
    {
        if (enhance_ == null)
        {
            return 0;
        }

        switch (index)
        {
            case 0:
                return enhance_.MasterData.materialId1_;
            case 1:
                return enhance_.MasterData.materialId2_;
            case 2:
                return enhance_.MasterData.materialId3_;
            case 3:
                return enhance_.MasterData.materialId4_;
            case 4:
                return enhance_.MasterData.materialId5_;
        }

        return 0;
    }

    public int GetEnhanceMaterialItemNum(int index)
    {
        if (enhance_ == null)
        {
            return 0;
        }

        switch (index)
        {
            case 0:
                return enhance_.MasterData.needCount1_;
            case 1:
                return enhance_.MasterData.needCount2_;
            case 2:
                return enhance_.MasterData.needCount3_;
            case 3:
                return enhance_.MasterData.needCount4_;
            case 4:
                return enhance_.MasterData.needCount5_;
        }

        return 0;
    }

    /// <summary>
    /// Index 2 gives "Material/RecipeSpace/Material02"; a new finder is built on every call, so
    /// nothing is cached between calls.
    /// </summary>
    public Transform GetMaterialTranceform(int index)
    {
        var finder = new CachedComponentFinder<Transform>(string.Format("Material/RecipeSpace/Material0{0}", index.ToString()));
        return finder.GetComponent(transform_);
    }

    /// <summary>
    /// Destroys each row's GameObject, then empties the list; a null or empty list is left as is.
    /// </summary>
    private void ClearMaterialList()
    {
        if (materialList_.IsNullOrEmpty() == false)
        {
            foreach (var data in materialList_)
                GameObject.Destroy(data.InstanceObject);
            materialList_.Clear();
        }
    }
}
