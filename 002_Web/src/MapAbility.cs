/*
 * Base class for the map-effect container of one effect type. AllAbilities records every entry
 * ever offered, whether it became active or not. Subclasses keep the active subset and decide
 * through IsOverwritable whether a new entry takes effect. RemoveAbilityOf drops one character's
 * entries and then offers the inactive leftovers again, so an effect that was outranked earlier
 * can become active.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// マップ上で効果を発揮するアビリティ。
/// </summary>
public abstract class MapAbility
{
        public MapAbility()
        {
                AllAbilities = new List<MapAbilityDataSet>();
        }

        List<MapAbilityDataSet> AllAbilities { get; set; }

        /// <summary>
        /// 新しい効果を加える
        /// </summary>
        /// <param name="ability">効果</param>
        /// <returns>実際に有効になったか</returns>
        public bool AddAbility(MapAbilityDataSet ability)
        {
                // A null entry is ignored and never recorded.
                if (ability == null)
                {
                        return false;
                }
                // The entry is recorded before the overwrite check, so a rejected entry can still
                // become active later in RemoveAbilityOf.
                AllAbilities.Add(ability);

                if (!IsOverwritable(ability))
                {
                        return false;
                }
                AddAbilityImpl(ability);
                return true;
        }
        protected abstract void AddAbilityImpl(MapAbilityDataSet ability);

        /// <summary>
        /// 上書き可能ならtrueを返す
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected abstract bool IsOverwritable(MapAbilityDataSet data);

        /// <summary>
        /// このインスタンスがもつ効果を返す
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<MapAbilityDataSet> GetAbilityData();

        /// <summary>
        /// 効果が存在するか
        /// </summary>
        /// <returns></returns>
        public abstract bool HasAbility();

        /// <summary>
        /// 指定したキャラの効果を削除
        /// </summary>
        /// <param name="owner"></param>
        public void RemoveAbilityOf(QuestCharacterData owner)
        {
                AllAbilities.RemoveAllWith(a => a.Owner == owner,
                                       a => RemoveAbility(a));

                // Where is lazy, so Contains is checked for each item after the earlier ones were
                // added again. For a single container with leftovers of 10 and 30, the 10 fills
                // the empty slot and then the 30 replaces it.
                var activeRemain = AllAbilities.Where(x => !Contains(x));
                foreach (var x in activeRemain)
                {
                        if (IsOverwritable(x))
                        {
                                AddAbilityImpl(x);
                        }
                }
        }

        /// <summary>
        /// 効果を削除
        /// </summary>
        /// <param name="ability"></param>
        protected abstract void RemoveAbility(MapAbilityDataSet ability);

        /// <summary>
        /// 有効な効果にあるか
        /// </summary>
        /// <param name="ability"></param>
        /// <returns></returns>
        protected abstract bool Contains(MapAbilityDataSet ability);
}
