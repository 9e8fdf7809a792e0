/*
 * Empty debug page type that adds no members to DebugPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleDebugAbnormal : DebugPage
{

}
