/*
 * Tracks, per player slot, drop items a player has not yet received, and is serializable so it can
 * travel inside MapSendResoreData. The slots form a fixed array indexed by player id. Every access
 * first checks the id with In; ids it rejects are ignored by writes, and reads return an empty
 * sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NorneRel;

[System.Serializable]
public class MapMultiSendUnRecievedDropHistory {
    [SerializeField]
    Value[] storage_;

    public MapMultiSendUnRecievedDropHistory()
    {
        // Builds four separate Value slots from the factory, one per player id.
        storage_ = EnumerableEx.DeepRepeat(() => new Value(), 4).ToArray();
    }

    public void AddRange(int playerId, Web.Reward rewards)
    {
        AddRange(playerId, rewards.ToDropItemList(true).Select(DropItemDataEx.CreateCache));
    }

    public void AddRange(int playerId, IEnumerable<QuestItemCacheData> values)
    {
        if (storage_.In(playerId)) {
            storage_[playerId].storage_.AddRange(values);
        }
    }
    public void Add(int playerId, QuestItemCacheData value)
    {
        if (storage_.In(playerId)) {
            storage_[playerId].storage_.Add(value);
        }
    }

    /// <summary>
    /// Returns the live list, so later Add or Remove calls change what a caller already holds.
    /// </summary>
    public IEnumerable<QuestItemCacheData> GetValueOrEmpty(int playerId)
    {
        if (storage_.In(playerId)) {
            return storage_[playerId].storage_;
        }
        return NorneRel.ArrayEmpty<QuestItemCacheData>.empty_;
    }

    /// <summary>
    /// Empties the slot instead of removing it, so the player id stays usable.
    /// </summary>
    public void Remove(int playerId)
    {
        if (storage_.In(playerId)) {
            storage_[playerId].storage_.Clear();
        }
    }

    public override string ToString()
    {
        return
            storage_.Select((x, i) => "(Key:{0}, Value:{1})".Formats(i, x.storage_.ToJoinedString(",")))
                    .ToJoinedString(",");
    }

    [System.Serializable]
    public class Value {
        [SerializeField]
        public List<QuestItemCacheData> storage_ = new List<QuestItemCacheData>();
    }
}
