/*
 * Serializable cache record pairing an assist character id with its command-count object; the
 * count field starts as a new instance, so it holds null only if a caller assigns null.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleAssistCharaCacheData
{
    public class Table : SerializableCollections.SerializableDictionary<int, int> { }

    [SerializeField]
    private int assistCharaId_;
    [SerializeField]
    private BattleAssistCharacterData.CommandCount count_ = new BattleAssistCharacterData.CommandCount();

    public int AssistCharaId { get { return assistCharaId_; } set { assistCharaId_ = value; } }
    public BattleAssistCharacterData.CommandCount AssistCommandCount { get { return count_; } set { count_ = value; } }
}
