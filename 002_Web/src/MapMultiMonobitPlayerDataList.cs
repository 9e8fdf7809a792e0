/*
 * Serializable wrapper that carries an array of per-player send data as one object, with the array
 * set only through the constructor.
 */
using UnityEngine;

[System.Serializable]
public class MapMultiMonobitPlayerDataList {
    [SerializeField]
    MapSendMonobitPlayerData[] players_;
    public MapMultiMonobitPlayerDataList(MapSendMonobitPlayerData[] players)
    {
        Players = players;
    }


    public MapSendMonobitPlayerData[] Players
    {
        get
        {
            return players_;
        }
        private set
        {
            players_ = value;
        }
    }
}
