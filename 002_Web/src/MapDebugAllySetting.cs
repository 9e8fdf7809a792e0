/*
 * Declares a map debug ally setting that adds nothing to DebugBattleAllySetting.
 */
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class MapDebugAllySetting : DebugBattleAllySetting
{}
