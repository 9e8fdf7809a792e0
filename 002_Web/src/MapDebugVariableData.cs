/*
 * Debug page whose title depends on the serialized variable type: global, quest, or local for any
 * other value. Game gives the running map body's game data, or null when no map body exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapDebugVariableData : DebugPage
{
    [SerializeField]
    private ActionVariableType variableType_;

    public override string Name
    {
        get
        {
            switch (variableType_)
            {
                case ActionVariableType.Global:
                    return "グローバル変数";
                case ActionVariableType.Quest:
                    return "クエスト変数";
                default:
                    return "ローカル変数";
            }
        }
    }

    /// <summary> 実行中のゲームデータを出力する </summary>
    public static QuestGameData Game
    {
        get
        {
            return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.GameData : null;
        }
    }
}
