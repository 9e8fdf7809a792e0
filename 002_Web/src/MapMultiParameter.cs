/*
 * ScriptableObject asset holding per-player fill and outline colors, looked up by using the player
 * id as an array index.
 */
using UnityEngine;

[System.Serializable]
public class MapMultiParameter : ScriptableObject {
    [SerializeField]
    Color[] playerColors_;
    [SerializeField]
    Color[] playerOutlineColor_;

    public Color GetPlayerColor(int playerId)
    {
        return
            GetColor(playerColors_, playerId);
    }

    public Color GetPlayerOutlineColor(int playerId)
    {
        return
            GetColor(playerOutlineColor_, playerId);
    }

    /// <summary>
    /// Falls back to white when the id is outside the array; for example, with two colors, id 2 or
    /// -1 gives white.
    /// </summary>
    private Color GetColor(Color[] colors, int playerId)
    {
        if (colors.Length == 0 || playerId < 0 || playerId >= colors.Length) {
            return Color.white;
        }
        return colors[playerId];
    }
}
