using UnityEngine;

/// <summary>
/// ActionTesterMapHud 邪悪なるクラス
/// </summary>
public class ActionTesterMapHud : MapHud
{
}
