/*
 * Holds at most one active entry, the strongest by magnitude among the entries accepted so far.
 */
using System.Collections.Generic;

public class MapAbilitySingle : MapAbility
{
        public MapAbilitySingle()
        {

        }

        public MapAbilityDataSet AbilitySet { get; private set; }

        protected override bool IsOverwritable(MapAbilityDataSet data)
        {
                return AbilitySet == null || AbilitySet.IsOverwritable(data.MasterData);
        }

        protected override void AddAbilityImpl(MapAbilityDataSet ability)
        {
                AbilitySet = ability;
        }

        public override IEnumerable<MapAbilityDataSet> GetAbilityData()
        {
                if (AbilitySet != null)
                {
                        yield return AbilitySet;
                }
        }

        public int GetEffectValue()
        {
                // Expects an active entry; the controller reaches this only after HasAbility has
                // returned true.
                return AbilitySet.MasterData.EffectValue;
        }

        /// <summary>
        /// 効果が存在するか
        /// </summary>
        /// <returns></returns>
        public override bool HasAbility()
        {
                return AbilitySet != null;
        }

        protected override void RemoveAbility(MapAbilityDataSet ability)
        {
                // Removing an inactive entry leaves the slot unchanged.
                if (AbilitySet == ability)
                {
                        AbilitySet = null;
                }
        }

        protected override bool Contains(MapAbilityDataSet ability)
        {
                return AbilitySet == ability;
        }
}
