using UnityEngine;

#if false // the build takes MapLoadResult.cs
public enum MapLoadResult
{
	Success = 0,
	LoadMapError,
	GpsError,
}
#endif
#region MapItemState

#if false // the build takes MapItemType.cs
public enum MapItemType
{
	None = 0,
	Item = 1,
	Article = 2, 
	Weapon = 3,
	Armor = 4,
	Accessory = 5,
	Money = 6,
	Piece = 7,
	ExchangeTicket = 8,
	SkillActiveItem = 9,
	SkillPassiveItem = 10,
	SpawnEnemy = 11,
	Forge = 12,
	PortalStone = 13,
	PortalStoneBase = 14,
	QuestMasterImage  = 15,
	Variable            = 16,
	ProfilePlayer       = 17,               //非クラス
	ProfileNpc          = 18,               //非クラス
	Gacha               = 19,
	Write               = 20,
	Quest               = 21,		//非クラス
	FieldQuestMasterImage = 22, //緯度経度位置用のマスターイメージ用。FieldQuestMasterImgeクラスを使用
	Book				= 23,
	MapPiece			= 24,
	//For meat
	Meat                = 25,    // 肉
	Herb                = 26,    // 薬草
	NormalChest         = 27,    // 通常宝箱
	LoopChest           = 28,    // ループ宝箱
	KeyItem				= 29,
	QuestVariable		= 30,
	PortalGate    		= 31,
	Abnormal            = 32,
	Ability				= 33,
	CreateAp			= 34,
	QuestCreateAp		= 35,
	Mining				= 36,
	Fishing				= 37,
	InsectCatch		    = 38,
	HoleDig				= 39,
	HpHeal              = 40,
	SpHeal				= 41,
	HpSpHeal			= 42,
	/// <summary>
	/// Values from here on follow on from 42 (43, 44, and so on); putting new members before this
	/// point shifts them.
	/// </summary>
	TurnBoard,			            //ターンアレイUI
	SpawnBoss,
	MapMessageWindow,               //マップ上に出すメッセージウインドウ。クエスト出現と連動
	WarpPortal,
	Npc,
	BreakableItem,
}
#endif

public static class MapItemProperty
{
    public static bool IsActiveUseType(this MapItemType type)
    {
        switch (type)
        {
            case MapItemType.Variable:
            case MapItemType.QuestVariable:
            case MapItemType.Abnormal:
            case MapItemType.Ability:
            case MapItemType.CreateAp:
            case MapItemType.QuestCreateAp:
            case MapItemType.HpHeal:
            case MapItemType.SpHeal:
            case MapItemType.HpSpHeal: return true;

            default: return false;
        }
    }

    public static bool IsMultiSyncItem(this MapItemType type)
    {
        // Only these two types are synced in multiplayer, and IsBaseMapItem excludes them too.
        return type == MapItemType.Quest || type == MapItemType.MapPiece;
    }

    //ゲーム開始時にMapItemManagerにあらかじめインスタンス化されているものかどうか
    //isCreatedは除く
    public static bool IsBaseMapItem(this MapItemType type)
    {
        // Quest, MapPiece and KeyItem are created later; every other type, None included, counts
        // as base.
        return type != MapItemType.Quest
            && type != MapItemType.MapPiece
            && type != MapItemType.KeyItem
            ;
    }

    public static bool IsGatherItem(this MapItemType type)
    {
        switch (type)
        {
            case MapItemType.Mining:
            case MapItemType.Fishing:
            case MapItemType.InsectCatch:
            case MapItemType.HoleDig: return true;

            default: return false;
        }

    }

    public static MapItemType GetMapItemType(this MapActionGatheringType type)
        {
            switch (type)
            {
                case MapActionGatheringType.Mining: return MapItemType.Mining;
                case MapActionGatheringType.Fishing: return MapItemType.Fishing;
                case MapActionGatheringType.InsectCatch: return MapItemType.InsectCatch;
                case MapActionGatheringType.HoleDig: return MapItemType.HoleDig;
            }
            // Any gathering type not listed falls back to Fishing.
            return MapItemType.Fishing;
        }

    public static int GetMaxCount(this MapItemType type)
    {
        switch (type)
        {
            case MapItemType.MapPiece:
                return 1; //同じパターンなので強制的に１個
        }

        // No limit for every type except MapPiece.
        return int.MaxValue;
    }
};

#endregion

public static class MapLoadResultEx
{
	public static bool IsSuccess(this MapLoadResult self) { return self == MapLoadResult.Success; }
	public static bool IsMapError(this MapLoadResult self) { return self == MapLoadResult.LoadMapError || self == MapLoadResult.GpsError; }	
}
