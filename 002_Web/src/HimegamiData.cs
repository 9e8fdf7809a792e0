using System;
using UnityEngine;

/// <summary>
/// 姫神システム用データ
/// </summary>
[Serializable]
public class HimegamiData
{
    /// <summary>
    /// 姫神を構築
    /// </summary>
    public HimegamiData(int id, CommandData command)
    {
        ID = id;
        Command = command;
        // The cut-in sprite is loaded from the BattleCutin folder by this same ID as soon as the
        // object is built.
        Image = ResourceLoader.Load<Sprite>(id, ResourceLoader.DataFolder.BattleCutin);
    }

    /// <summary>
    /// ID
    /// </summary>
    public int ID { get; private set; }

    /// <summary>
    /// コマンド情報
    /// </summary>
    public CommandData Command
    {
        get;
        private set;
    }

    /// <summary>
    /// 画像
    /// </summary>
    public Sprite Image
    {
        get;
        private set;
    }
}
