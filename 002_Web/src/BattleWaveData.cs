/*
 * Builds the enemy list for one battle wave from an EnemyGroupMasterData record and exposes the
 * wave's background, BGM and boss. The constructor reads aragamiIdTbl_, enemyTagTbl_ and
 * enemyPlacementTbl_ at the same index, so the tag and placement tables must be at least as long
 * as aragamiIdTbl_. Each entry's AlignmentOrder is its index in that table.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleWaveData {

    public EnemyGroupMasterData MasterData { get; private set; }
    public List<BattleAragamiData> EnemyDataList { get; private set; }

    public BattleWaveData(EnemyGroupMasterData master) {
        this.MasterData = master;
        EnemyDataList = new List<BattleAragamiData>();
        for (var i = 0; i < master.aragamiIdTbl_.Length; ++i) {
            var eData = GetEnemyData(master.aragamiIdTbl_[i], master.enemyTagTbl_[i], i,
                                     master.enemyPlacementTbl_[i]);
            EnemyDataList.Add(eData);
        }
        // ボスフラグ設定
        if (HasBoss)
            EnemyDataList[master.bossNo_ - 1].Boss = true;
    }

    public bool HasBoss {
        // bossNo_ is one-based, and 0 or less means no boss: bossNo_ 2 marks EnemyDataList[1].
        get { return this.MasterData.bossNo_ > 0; }
    }

    public string BgPrefabName {
        get { return this.MasterData.bgFileName_; }
    }

    public string BgmName { get { return this.MasterData.bgmFileName_;} }

    public int BossCharaId {
        // Uses the same one-based index, so it is valid only when HasBoss is true.
        get { return EnemyDataList[MasterData.bossNo_ - 1].MasterData.id_; }
    }

    public void SetEnemyPosition(int enemyNo, Vector2 pos) {
        EnemyDataList[enemyNo].Pos = pos;
        // Writes the position to the master table as well as the runtime entry, so the shared
        // master record is changed too.
        MasterData.enemyPlacementTbl_[enemyNo] = pos;
    }

    public static BattleAragamiData GetEnemyData(string aragamiId, int tagNumber, int alignmentOrder, Vector2 pos) {
        var masterData = AragamiData.Load(aragamiId);
        if (masterData == null) {
            // An unknown id yields null, and the constructor adds that null to EnemyDataList as it
            // is.
            return null;
        }

        return new BattleAragamiData(masterData) {
            TagNumber = tagNumber,
            AlignmentOrder = alignmentOrder,
            Pos = pos
        };
    }
}
