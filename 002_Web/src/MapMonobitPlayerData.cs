/*
 * Serializable per-player record for a network room: the network and character IDs, name, unique
 * ID, the recruit and lock area point IDs (with -1 meaning none), last activity time and a retire
 * flag. InRoom checks presence against the MonobitNetwork state.
 */
using System.Linq;
using System;
using PelnoTia;
using UnityEngine;

[Serializable]
public class MapMonobitPlayerData
{
    [SerializeField] int monobitId_;
    /// <summary>
    /// 誰のキャラで誰のIDだったかなどの管理
    /// </summary>
    [SerializeField] int charaId_;
    [SerializeField] string playerName_;
    [SerializeField] ulong playerUniqueId_;

    public MapMonobitPlayerData(int monobitId, int charaId, string name, ulong playerUniqueId)
    {
        MonobitId = monobitId;
        CharaId = charaId;
        PlayerName = name;
        // Activity time starts as the local clock at construction.
        ActiveTime = DateTime.Now;
        PlayerUniqueId = playerUniqueId;
        IsRetire = false;
        // Resets both area point IDs to -1.
        Clear();
    }

    /// <summary>
    /// 誰のキャラで誰のIDだったかなどの管理
    /// </summary>
    public int MonobitId { get { return monobitId_; } private set { monobitId_ = value; } }

    /// <summary>
    /// 誰のキャラで誰のIDだったかなどの管理
    /// </summary>
    public int CharaId { get { return charaId_; } private set { charaId_ = value; } }

    public string PlayerName { get { return playerName_; } private set { playerName_ = value; } }
    public ulong PlayerUniqueId { get { return playerUniqueId_; } private set { playerUniqueId_ = value; } }

    /// <summary> 誘うApLocalVariablesのユニークID </summary>
    public int RecruitApLocalVariableUniqId { get { return recruitApId_; } set { recruitApId_ = value; } }
    [SerializeField] int recruitApId_ = -1;

    /// <summary> 参加が確定したAreaPointLocalVariablesのユニークID </summary>
    public int LockApLocalVariableUniqId { get { return lockApId_; } set { lockApId_ = value; } }
    [SerializeField] int lockApId_ = -1;

    /// <summary> そのプレイヤーが最後に活動していた時刻 </summary>
    public DateTime ActiveTime { get { return activeTime_; } set { activeTime_ = value; } }
    [SerializeField] DateTime activeTime_;

    public bool IsRetire { get { return isRetire_; } set { isRetire_ = value; } }
    [SerializeField] bool isRetire_;

    public bool InRoom
    {
        get
        {
            // For the local player the room flag is used; for others, the player must appear in
            // the player list with a matching ID.
            if (MonobitId == MonobitNetwork.player.ID) return MonobitNetwork.inRoom;
            return MonobitNetwork.playerList.SelfOrEmpty().Any(x => x.ID == MonobitId);
        }
    }

    /// <summary> 受注可能となったApIdを破棄 </summary>
    public void Clear()
    {
        RecruitApLocalVariableUniqId = -1;
        LockApLocalVariableUniqId = -1;
    }

    /// <summary>
    /// Lets callers write if (data) as a null check.
    /// </summary>
    public static implicit operator bool(MapMonobitPlayerData self)
    {
        return self != null;
    }

    public override string ToString()
    {
        // The text form contains only the network ID.
        return MonobitId.ToString();
    }
}
