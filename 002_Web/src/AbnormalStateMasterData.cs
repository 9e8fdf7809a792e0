/*
 * Defines one row of the abnormal-state master table and the bundle that holds every row. A lookup
 * by string id loads the whole AbnormalState asset through the bundle and scans it for the first
 * matching row. The bundle's per-row validation resolves each effect and icon name to a loaded
 * resource, checks the linked id for one type, and requires every type to map to a real category.
 */
using System;
using System.Linq;
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用


[Serializable]
public class AbnormalStateMasterData
{
	[MasterDataField()]
	public string id_;

    [MasterDataField()]
    public string name_;

    [MasterDataField()]
    public CommandProperty.AbnormalCategory category_;

	[MasterDataField()]
	public CommandProperty.AbnormalType type_;

	public CommandProperty.AbnormalType Type
	{ 
		get{return type_;}
	}

    [MasterDataField(ManualConvert = true)]
    public int optionValue_;

    [MasterDataField()]
    public int effectValue_;

    [MasterDataField()]
    public bool isRepair_;

    [MasterDataField()]
    public bool isRemove_;

    [MasterDataField()]
    public string bulletEffect_;

    [MasterDataField()]
    public string charaEffect_;

    [MasterDataField()]
    public string iconName_;

    [MasterDataField()]
    public string additionalId_;

    public static AbnormalStateMasterData Load(string id)
    {
        return AbnormalStateMasterDataBundle.Load(id);
    }
}


public class AbnormalStateMasterDataBundle : MasterDataBundle<AbnormalStateMasterData>
{
	public const string fileName_ = "AbnormalState";

    /// <summary>
    /// Returns null without loading anything when the id fails UniqueMasterData.IsValidId.
    /// Otherwise it reloads the bundle and returns the first row whose id_ equals id, or null when
    /// none does, so duplicate ids resolve to the earliest row.
    /// </summary>
    public static AbnormalStateMasterData Load(string id)
    {
        if (UniqueMasterData.IsValidId(id) == false) {
            return null;
        }

        var bundle = Load();
        return bundle.values_.FirstOrDefault((x) => x.id_ == id);
    }

    public static AbnormalStateMasterDataBundle Load()
    {
        return ResourceLoader.Load<AbnormalStateMasterDataBundle>
            (fileName_, ResourceLoader.DataFolder.AbnormalState); 
    }


    protected override void VALID_CHECK_IMPL(int index, AbnormalStateMasterData element)
    {
        this.ASSERT_CHECK(CommandEffectData.LoadBulletEffect, element.bulletEffect_, "BulletEffect", true);
        this.ASSERT_CHECK(LOAD_CONDITION_EFFECT, element.charaEffect_, "CharaEffect", true);
        // The icon name is resolved through the same ConditionEffect/ prefab path as the character
        // effect.
        this.ASSERT_CHECK(LOAD_CONDITION_EFFECT, element.iconName_, "CharaEffect", true);

        // Only CursedFlame rows have their additionalId_ checked, by resolving it as another
        // abnormal-state row through Load.
        if (element.Type == CommandProperty.AbnormalType.CursedFlame) {
            this.ASSERT_CHECK(Load, element.additionalId_, "AdditionalId", false);
        }
        // Every row's type must map to a category other than None.
        this.ASSERT_CHECK_IS_TRUE(CommandProperty.ToAbnormalCategory(element.Type) != CommandProperty.AbnormalCategory.None, "AbnormalType");
    }

    /// <summary>
    /// Prefixes the name with ConditionEffect/ and loads it from the Effect data folder.
    /// </summary>
    private static GameObject LOAD_CONDITION_EFFECT(string name)
    {
        return ResourceLoader.Load<GameObject>("ConditionEffect/" + name, ResourceLoader.DataFolder.Effect);
    }
}
