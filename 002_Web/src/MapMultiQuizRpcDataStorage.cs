/*
 * Keeps quiz receive data per room id, creating a room's entry on first access; PushAnswer goes
 * through that same lookup and files the answer under the player id in that room's answer
 * dictionary.
 */
using System.Collections.Generic;

public class MapMultiQuizRpcDataStorage {
    private Dictionary<int, MapMultiQuizRpcRecieveData> storage_ =
            new Dictionary<int, MapMultiQuizRpcRecieveData>();

    public void PushAnswer(int playerId, int roomId, MapMultiQuizAnswerData answer)
    {
        GetStorageOf(roomId).Answers.Push(playerId, answer);
    }

    public MapMultiQuizRpcRecieveData GetStorageOf(int roomId)
    {
        var result = storage_.GetValueOrDefault(roomId);
        if (result == null) {
            result = new MapMultiQuizRpcRecieveData();
            storage_[roomId] = result;
        }
        return result;
    }

    /// <summary>
    /// Drops every room, so later GetStorageOf calls start fresh entries.
    /// </summary>
    public void Clear()
    {
        storage_.Clear();
    }
}
