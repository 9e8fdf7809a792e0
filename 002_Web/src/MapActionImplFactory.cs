/*
 * Turns an action point's kind into an action kind, and builds the implementation object that
 * matches an action's data. ActionPointType2ActionType is an extension method that maps each point
 * kind to the action kind of the same name. CreateAction switches on the data's type_ and builds
 * the matching derived class, passing the data and owner straight through. The two methods share
 * no state.
 */
using UnityEngine;

public static class MapActionImplFactory
{
    /// <summary>
    /// アクションポイントのタイプから、アクションのタイプを取得する。
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static MapActionType ActionPointType2ActionType(this MapActionPointType type)
    {
        switch (type) {
            case MapActionPointType.Battle: return MapActionType.Battle;
            case MapActionPointType.Gathering: return MapActionType.Gathering;
            case MapActionPointType.Inn: return MapActionType.Inn;
            case MapActionPointType.Shop: return MapActionType.Shop;
            case MapActionPointType.TreasureBox: return MapActionType.TreasureBox;
            case MapActionPointType.Blacksmith: return MapActionType.Blacksmith;
            case MapActionPointType.Enhance: return MapActionType.Enhance;
            case MapActionPointType.Pharmacy: return MapActionType.Pharmacy;
            case MapActionPointType.Npc: return MapActionType.Npc;
            case MapActionPointType.Communication: return MapActionType.Communication;
            case MapActionPointType.MultiBattle: return MapActionType.MultiBattle;
            case MapActionPointType.MultiTreasureBox: return MapActionType.MultiTreasureBox;
            case MapActionPointType.MultiNpc: return MapActionType.MultiNpc;
            // Any point kind without a case here falls back to Battle instead of failing, so a
            // kind added to the enum without a case becomes a battle.
            default: return MapActionType.Battle;
        }
    }

    /// <summary>
    /// アクションのタイプに応じた、派生型を生成する。
    /// </summary>
    /// <param name="data"></param>
    /// <param name="owner"></param>
    /// <returns></returns>
    public static MapActionImpl CreateAction(MapActionData data, MapAction owner)
    {
        switch (data.type_) {
            case MapActionType.Battle: return new MapActionBattleImpl(data, owner);
            case MapActionType.TreasureBox: return new MapActionTreasureBoxImpl(data, owner);
            case MapActionType.Gathering: return new MapActionGatheringImpl(data, owner);
            case MapActionType.Shop: return new MapActionShopImpl(data, owner);
            case MapActionType.Inn: return new MapActionInnImpl(data, owner);
            case MapActionType.Blacksmith: return new MapActionBlacksmithImpl(data, owner);
            case MapActionType.Enhance: return new MapActionEnhanceImpl(data, owner);
            case MapActionType.Pharmacy: return new MapActionPharmacyImpl(data, owner);
            case MapActionType.Npc: return new MapActionNpcImpl(data, owner);
            case MapActionType.Communication: return new MapActionCommunicationImpl(data, owner);
            case MapActionType.MultiBattle: return new MapActionMultiBattleImpl(data, owner);
            case MapActionType.MultiTreasureBox: return new MapActionMultiTreasureBoxImpl(data, owner);
            case MapActionType.MultiNpc: return new MapActionMultiNpcImpl(data, owner);
        }
        // An action kind without a case reaches here, and the caller gets null instead of an
        // object.
        return null;
    }
}
