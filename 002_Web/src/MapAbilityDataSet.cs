/*
 * Pairs a map ability master record with the character that owns it and compares effect strength
 * by magnitude.
 */
using UnityEngine;

/// <summary>
/// 2つを紐づけた
/// </summary>
public class MapAbilityDataSet
{
        public MapAbilityDataSet(MapAbilityData data, QuestCharacterData owner)
        {
                Owner = owner;
                MasterData = data;
        }

        public QuestCharacterData Owner { get; private set; }
        public MapAbilityData MasterData { get; private set; }

        /// <summary>
        /// 上書き可能か
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public virtual bool IsOverwritable(MapAbilityData data)
        {
                // The sign is ignored and a tie keeps the held entry: with a held -20 a new 10 is
                // rejected, and with a held 5 a new -8 replaces it.
                return Mathf.Abs(MasterData.EffectValue) < Mathf.Abs(data.EffectValue);
        }
}
