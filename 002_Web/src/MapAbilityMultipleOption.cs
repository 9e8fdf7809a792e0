/*
 * Base for containers that keep one active entry per option key of type T, where the stronger
 * entry by magnitude wins each key. Subclasses supply how a key is derived and the comparer for
 * the table. Removal clears every key that points at the removed entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 状態異常を管理する
/// </summary>
public abstract class MapAbilityMultipleOption<T> : MapAbility where T : struct
{
        /// <summary>
        /// Tがもつ値の異常値
        /// </summary>
        /// <param name="owner">誰かの効果か</param>
        /// <returns></returns>
        protected abstract T GetOptionType(MapAbilityData data, QuestCharacterData owner);

        /// <summary>
        /// 良く分からないけどT用のダメコン
        /// </summary>
        /// <returns></returns>
        protected abstract IEqualityComparer<T> GetEqualityComparer();


        public MapAbilityMultipleOption()
        {
                // The abstract method is called inside the base constructor, so an override runs
                // before the subclass constructor body and must not rely on subclass fields.
                AbilityTable = new Dictionary<T, MapAbilityDataSet>(GetEqualityComparer());
        }

        /// <summary>
        /// どの状態異常がどんな状態か
        /// </summary>
        protected Dictionary<T, MapAbilityDataSet> AbilityTable { get; private set; }

        /// <summary>
        /// 新しい効果を加える
        /// </summary>
        /// <param name="ability">効果</param>
        protected override void AddAbilityImpl(MapAbilityDataSet ability)
        {
                // Replaces whatever entry held this key; AddAbility calls this only after
                // IsOverwritable has passed.
                AbilityTable[GetOptionType(ability.MasterData, ability.Owner)] = ability;
        }

        /// <summary>
        /// このインスタンスがもつ効果を返す
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<MapAbilityDataSet> GetAbilityData()
        {
                return AbilityTable.Values;
        }

        /// <summary>
        /// 上書きすんのか
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override bool IsOverwritable(MapAbilityDataSet ability)
        {
                var optionType = GetOptionType(ability.MasterData, ability.Owner);
                // An empty key always accepts. If the key holds 10, a new 15 replaces it and a new
                // 10 does not.
                return !HasAbility(optionType) || AbilityTable[optionType].IsOverwritable(ability.MasterData);
        }

        /// <summary>
        /// 何かしかのあびリティの効果量
        /// </summary>
        /// <returns></returns>
        public virtual int GetEffectValue(T optionType, int defaultValue)
        {
                return HasAbility(optionType) ? AbilityTable[optionType].MasterData.EffectValue : defaultValue;
        }

        /// <summary>
        /// 効果が存在するか
        /// </summary>
        /// <returns></returns>
        public bool HasAbility(T optionType)
        {
                return AbilityTable.ContainsKey(optionType);
        }

        /// <summary>
        /// 効果が存在するか
        /// </summary>
        /// <returns></returns>
        public override bool HasAbility()
        {
                return AbilityTable.HasAny();
        }

        /// <summary>
        /// 効果を削除
        /// </summary>
        /// <param name="ability"></param>
        protected override void RemoveAbility(MapAbilityDataSet ability)
        {
                // The matches are copied with ToList first because removing from the dictionary
                // while enumerating it would throw.
                foreach (var removal in AbilityTable.Where(x => x.Value == ability).ToList())
                {
                        AbilityTable.Remove(removal.Key);
                }
        }

        /// <summary>
        /// 有効な効果にあるか
        /// </summary>
        /// <param name="ability"></param>
        /// <returns></returns>
        protected override bool Contains(MapAbilityDataSet ability)
        {
                return AbilityTable.ContainsValue(ability);
        }
}
