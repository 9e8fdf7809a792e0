/*
 * Gathering container whose key is the action type read from the master data's OptionValueInt.
 */
using System.Collections.Generic;

/// <summary>
/// マップ効果採取系を管理します
/// </summary>
public class MapAbilityGathering : MapAbilityMultipleOption<MapActionGatheringType>
{
        public MapAbilityGathering()
        {
        }

        protected override IEqualityComparer<MapActionGatheringType> GetEqualityComparer()
        {
                return NorneRel.EnumIntEqualityComparer<MapActionGatheringTypeEqualityComparer, MapActionGatheringType>.default_;
        }

        protected override MapActionGatheringType GetOptionType(MapAbilityData data, QuestCharacterData owner)
        {
                // The integer is cast without a range check, so an undefined value becomes a key
                // of its own.
                return (MapActionGatheringType)data.OptionValueInt;
        }
}
