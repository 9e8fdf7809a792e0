/*
 * Builds one MapAbility container for each map effect type from a party's abilities and answers
 * gameplay queries from them. The constructor feeds each character's map abilities into the table
 * keyed by effect type, and CreateAbility chooses the container kind for each new type. Queries
 * fetch a container of the expected subclass and fall back to a default value when it is missing,
 * empty or of another kind. ReloadAbility replaces one character's entries in every container.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;


/// <summary>
/// キャラのマップ効果を操作するクラス
/// </summary>
public class MapAbilityController
{
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="party">パーティ編成</param>
        public MapAbilityController(List<QuestCharacterData> party, QuestGameData quest)
        {
                AbilityTable = new Dictionary<AbilityProperty.MapAbilityType, MapAbility>(NorneRel.EnumIntEqualityComparer<MapAbilityTypeEqualityComparer, AbilityProperty.MapAbilityType>.default_);
                foreach (var yaorozu in party)
                {
                        // Runs before AddAbility reads the character's map ability list.
                        yaorozu.CharaData.BindAbility();
                        AddAbility(yaorozu, quest);
                }
        }

        /// <summary>
        /// マップ効果毎の情報の集合
        /// </summary>
        Dictionary<AbilityProperty.MapAbilityType, MapAbility> AbilityTable { get; set; }

        /// <summary>
        /// あびタブルを追加
        /// </summary>
        /// <param name="yaorozu">キャラ</param>
        void AddAbility(QuestCharacterData yaorozu, QuestGameData quest)
        { 
                // A container is created for the first ability of a type; later abilities of that
                // type, from any character, share it. Each ability is wrapped together with its
                // owner.
                foreach (var ability in yaorozu.CharaData.AllMapAbilityList)
                {
                        if (!AbilityTable.ContainsKey(ability.EffectType))
                        {
                                AbilityTable[ability.EffectType] = CreateAbility(ability.EffectType, quest);
                        }

                        var header = AbilityTable[ability.EffectType];
                        header.AddAbility(new MapAbilityDataSet(ability, yaorozu));
                }
        }

        /// <summary>
        /// AbilityTypeに応じたインスタンスを作成
        /// </summary>
        /// <param name="type">AbilityProperty.MapAbilityType</param>
        /// <returns>あびリテぃ</returns>
        MapAbility CreateAbility(AbilityProperty.MapAbilityType effectType, QuestGameData quest)
        {
                MapAbility ability = null;

                // Gathering is tested first, then exp; a type matched by both filters becomes a
                // gathering container, and every other type becomes a single container.
                if (MapAbilityFilter.IsGathering(effectType))
                {
                        ability = new MapAbilityGathering();
                }
                else if (MapAbilityFilter.IsExpType(effectType))
                {
                        // Receives the quest's active event ids as they are when this container is
                        // first created.
                        ability = new MapAbilityExp(quest.ActiveEventIds);
                }
                else
                {
                        ability = new MapAbilitySingle();
                }

                return ability;
        }


        /// <summary>
        /// 効果を探す
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="type"></param>
        /// <returns></returns>
        T GetAbility<T>(AbilityProperty.MapAbilityType type) where T : MapAbility
        {
                // Returns null when no container holds an active entry, and also when the stored
                // container is not a T. For example, asking for MapAbilityMultiple where a
                // MapAbilitySingle is stored gives null.
                if (!HasAbility(type))
                {
                        return null;
                }
                return AbilityTable[type] as T;
        }

        /// <summary>
        /// マルチプルの読み出し
        /// </summary>
        /// <typeparam name="T">選択肢</typeparam>
        /// <param name="ability">目的の能力</param>
        /// <param name="option">選択肢</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns></returns>
        int GetEffectValueWithOption<T>(MapAbilityMultipleOption<T> ability, T option, int defaultValue = 0) where T : struct
        {
                if (ability == null)
                {
                        return defaultValue;
                }
                return ability.GetEffectValue(option, defaultValue);
        }

        //採取
        int GetEffectValueByGather(AbilityProperty.MapAbilityType type, MapActionGatheringType option, int defaultValue = 0)
        {
                return GetEffectValueWithOption(GetAbility<MapAbilityGathering>(type), option, defaultValue);
        }

        /// <summary>
        /// シングルの読み出し
        /// </summary>
        /// <param name="ability">目的の効果</param>
        /// <param name="defaultValue">デフォルト値</param>
        /// <returns></returns>
        int GetEffectValue(MapAbilitySingle ability, int defaultValue = 0)
        {
                if (ability == null)
                {
                        return defaultValue;
                }
                return ability == null ? defaultValue : ability.GetEffectValue();
        }
        int GetEffectValueBySingle(AbilityProperty.MapAbilityType type, int defaultValue = 0)
        {
                return GetEffectValue(GetAbility<MapAbilitySingle>(type), defaultValue);
        }

        /// <summary>
        /// アビリティの再計算をする
        /// </summary>
        /// <param name="yaorozu">キャラ</param>
        public void ReloadAbility(QuestCharacterData yaorozu, QuestGameData quest)
        {
                // Every container first drops this character's entries, letting other characters'
                // inactive entries take over, and then the character's current abilities are added
                // again as new entries. Containers that end up empty stay in the table.
                foreach(var ability in AbilityTable.Values)
                {
                        ability.RemoveAbilityOf(yaorozu);
                }
                AddAbility(yaorozu, quest);
        }

        /// <summary>
        /// マップ効果が存在するか
        /// </summary>
        /// <param name="type">マップ効果の種類</param>
        /// <returns>効果の有無</returns>
        public bool HasAbility(AbilityProperty.MapAbilityType type)
        {
                var ability = AbilityTable.GetValueOrDefault(type);
                return ability.N(t => t.HasAbility());
        }
        /// <summary>
        /// A null selector yields nothing. Only active entries are searched, across all types. The
        /// same master data can appear more than once when several characters hold it.
        /// </summary>
        public IEnumerable<MapAbilityData> GetAbilityData(Func<MapAbilityData, bool> selector)
        {
                if (selector == null)
                {
                        yield break;
                }

                foreach (var ability in AbilityTable.Values)
                {
                        foreach (var data in ability.GetAbilityData())
                        {
                                if (selector(data.MasterData))
                                {
                                        yield return data.MasterData;
                                }
                        }
                }
        }
        /// <summary>
        /// Stops at the first active entry whose master data matches; a null selector gives false.
        /// </summary>
        public bool ExistAbility(Func<MapAbilityData, bool> selector)
        {
                if (selector == null)
                {
                        return false;
                }

                foreach (var ability in AbilityTable.Values)
                {
                        foreach (var data in ability.GetAbilityData())
                        {
                                if (selector(data.MasterData))
                                {
                                        return true;
                                }
                        }
                }

                return false;
        }


        /// <summary>
        /// 宝箱のアンロック確率の計算
        /// </summary>
        /// <returns></returns>
        public int GetTreasureUnlockOddsPercent()
        {
                // The active entry's value when UnlockOdds is held in a single container,
                // otherwise 0.
                return GetEffectValueBySingle(AbilityProperty.MapAbilityType.UnlockOdds);
        }

        /// <summary>
        /// そもそもアイテム採取判定が必要か
        /// </summary>
        /// <param name="type">採取アクションの種類</param>
        /// <returns>必要かのbool値</returns>
        public bool NoNeedPickItem(MapActionGatheringType type)
        {
                // True only when the NoNeedPickItem container is a gathering container that holds
                // an entry for this action type.
                MapAbilityGathering table = GetAbility<MapAbilityGathering>(AbilityProperty.MapAbilityType.NoNeedPickItem);
                return table == null ? false : table.HasAbility(type);
        }

        /// <summary>
        /// 宝箱アンロック処理に鍵が必要か
        /// </summary>
        /// <returns></returns>
        public bool NoNeedTresureKey()
        {
                return HasAbility(AbilityProperty.MapAbilityType.NoNeedTreasureKey);
        }
        /// <summary>
        /// 追加でドロップするアイテムの数
        /// </summary>
        /// <returns>数量</returns>
        public int GetAdditionalPickItemNum()
        {
                int num = 0;
                // Two independent rolls, each using the effect value or 0 when the effect is
                // absent, so the result is -1, 0 or 1.
                if (RandomUtility.CoinToss(GetEffectValueBySingle(AbilityProperty.MapAbilityType.PickItemUp)))
                {
                        num ++;
                }
                if (RandomUtility.CoinToss(GetEffectValueBySingle(AbilityProperty.MapAbilityType.PickItemDown)))
                {
                        num --;
                }
                return num;
        }

        /// <summary>
        /// 引くと引換券の確率を変更する倍率
        /// </summary>
        /// <returns>倍率</returns>
        public float GetChangeFeeOddsRate()
        {
                // The integer value is added before the float division: ChangeFee 20 gives 1.2,
                // -30 gives 0.7, and no effect gives 1.0.
                return (100 + GetEffectValueBySingle(AbilityProperty.MapAbilityType.ChangeFee)) / 100f;
        }


        /// <summary>
        /// 個人にかかる経験値上昇の割合
        /// </summary>
        /// <param name="yaorozu">キャラクター</param>
        /// <returns>割合</returns>
        public int GetSelfExpUpPercent(QuestCharacterData yaorozu)
        {
                // Adds up only this character's active entries; for example, entries of 10 and 5
                // owned by the character give 15.
                var multiple = GetAbility<MapAbilityMultiple>(AbilityProperty.MapAbilityType.SelfExpUp);
                if(multiple == null)
                {
                        return 0;
                }
                return multiple.GetAbilityData().Where(x => x.Owner == yaorozu).Sum(x => x.MasterData.EffectValue);
        }

        /// <summary>
        /// 全体にかかる経験値上昇の割合
        /// </summary>
        /// <returns>割合</returns>
        public int GetEntireExpUpPercent()
        {
                // Adds up the active entries of every owner.
                var multiple = GetAbility<MapAbilityMultiple>(AbilityProperty.MapAbilityType.EntireExpUp);
                if (multiple == null)
                {
                        return 0;
                }

                return multiple.GetAbilityData().Sum(x => x.MasterData.EffectValue);
        }
}
