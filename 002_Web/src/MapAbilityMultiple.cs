using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 効果値の強弱で上書きするものではなく加算していく効果を管理するクラス
/// </summary>
public class MapAbilityMultiple : MapAbility
{
        public MapAbilityMultiple()
        {
                ValidAbilities = new HashSet<MapAbilityDataSet>();
        }
        /// <summary>
        /// 有効なマップ効果達
        /// </summary>
        HashSet<MapAbilityDataSet> ValidAbilities { get; set; }

        /// <summary>
        /// 新しい効果を加える
        /// </summary>
        /// <param name="ability">効果</param>
        protected override void AddAbilityImpl(MapAbilityDataSet ability)
        {
                ValidAbilities.Add(ability);
        }

        /// <summary>
        /// このインスタンスがもつ効果を返す
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<MapAbilityDataSet> GetAbilityData()
        {
                return ValidAbilities;
        }

        /// <summary>
        /// 上書き可能か
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override bool IsOverwritable(MapAbilityDataSet ability)
        {
                // Always true, so every added ability enters the active set.
                return true;
        }

        /// <summary>
        /// 効果が存在するか
        /// </summary>
        /// <returns></returns>
        public override bool HasAbility()
        {
                return ValidAbilities.HasAny(); ;
        }

        /// <summary>
        /// 効果を削除
        /// </summary>
        /// <param name="ability"></param>
        protected override void RemoveAbility(MapAbilityDataSet ability)
        {
                ValidAbilities.Remove(ability);
        }

        /// <summary>
        /// 有効な効果にあるか
        /// </summary>
        /// <param name="ability"></param>
        /// <returns></returns>
        protected override bool Contains(MapAbilityDataSet ability)
        {
                return ValidAbilities.Contains(ability);
        }
}
