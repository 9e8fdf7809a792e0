/*
 * Declares an empty DebugPage subclass, so all its behaviour comes from DebugPage.
 */
using UnityEngine;
using UnityEngine.UI;
using Stores;


public class DebugBattleAllySetting : DebugPage
{
}
