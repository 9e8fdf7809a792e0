using UnityEngine.UI;
using CyreLor.UI;
using UniRx;
using UniRx.Triggers;
using Battle.ParameterObject;

/// <summary>
/// All behaviour comes from DebugBattleAllySetting.
/// </summary>
public class MapDebugAllySetting : DebugBattleAllySetting
{}
