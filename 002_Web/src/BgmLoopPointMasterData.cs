/*
 * Stores per-BGM loop start and end positions, counted in samples, in rows of a bundle.
 */
using System;
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用

/// <summary>
/// BGMのループポイントを持たせるデータ
/// </summary>
[Serializable]
public class BgmLoopPointMasterData
{
    [MasterDataField()]
    public string bgmName_;
    [MasterDataField()]
    public int loopStartSample_;
    [MasterDataField()]
    public int loopEndSample_;
}

/// <summary>
/// マスターデータ バンドル
/// </summary>
[Serializable]
public class BgmLoopPointMasterDataBundle : MasterDataBundle<BgmLoopPointMasterData>
{
    /// <summary>
    /// No row is checked, so start and end samples are accepted in any order.
    /// </summary>
    protected override void VALID_CHECK_IMPL(int index, BgmLoopPointMasterData element)
    {
    }
}
