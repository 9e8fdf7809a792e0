/*
 * Holds one sound-effect set row as public fields: an id, a sound name and an overlay flag.
 */
using System;
using UnityEngine;

[Serializable]
public class CommandEffectSeSetMasterData
{
    [MasterDataField] public string id_;
    [MasterDataField] public string seName_; // nameはダメ。missionDataでidにnameと入っているデータがあるから
    [MasterDataField] public bool isCannnelOverlay_;
}
