/*
 * Moves and scales this window relative to the local position captured in Start, then hands
 * message display and hiding to the serialized monitor text.
 */
using UnityEngine;
using System.Collections;

public class BattleMonitorWindow : MonoBehaviour
{
    [SerializeField]
    private MapMonitorText monitorText_;

    private Vector2 basePosition_;

    private void Start()
    {
        // ShowMessage adds its offset to this captured position, so offsets never build up across
        // calls.
        basePosition_ = transform.localPosition;
    }

    public IEnumerator ShowMessage(string message, string characterName, int charaId, Vector2 offset, float scale, float speed, bool isPlaySe)
    {
        transform.SetLocalPos2D(basePosition_ + offset);
        transform.SetLocalScale2D(new Vector2(scale, scale));
        yield return monitorText_.ShowMessage(message, characterName, charaId, 0f, speed, isPlaySe);
    }

    public void HideMessage()
    {
        monitorText_.HideMessage();
    }
}
