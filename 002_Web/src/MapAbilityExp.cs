/*
 * Additive exp container that accepts an event-limited entry only while its event is active.
 */
using System.Linq;

/// <summary>
/// マップ効果キャラクターEXP倍加を管理します
/// </summary>
public class MapAbilityExp : MapAbilityMultiple
{
        public MapAbilityExp(int[] activeEventIds)
        {
                // A null array is treated as no active events, so event-limited entries are never
                // accepted.
                ActiveEventIds = activeEventIds ?? new int[0];
        }

        public int[] ActiveEventIds { get; private set; }

        /// <summary>
        /// 上書き可能か
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected override bool IsOverwritable(MapAbilityDataSet ability)
        {
                //イベントは別の計算式
                return !UniqueMasterData.IsValidId(ability.MasterData.OptionValueInt) //イベントイベントID指定が無いならイベントID有効判定はなし
                        || ActiveEventIds.Any(x => x == ability.MasterData.OptionValueInt); //開催中のイベント限定効果なら値があるか、そうでないなら存在しない
        }
}
