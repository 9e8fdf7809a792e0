/*
 * Manages two monitor text boxes, top and bottom, keyed by MonitorWindowPosition in a dictionary
 * that is built in Awake from the serialized fields. ShowMessage first hides whichever box is
 * showing and then delegates the message to the chosen box. Hiding and waiting for the hide are
 * forwarded to the box at the given position. The dictionary has only Top and Bottom, so any other
 * position throws when indexed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapMonitorWindow : MonoBehaviour
{
    [SerializeField]
    private MapMonitorText topMonitorText_;
    [SerializeField]
    private MapMonitorText bottomMonitorText_;

    private Dictionary<MonitorWindowPosition, MapMonitorText> MonitorTexts { get; set; }

    void Awake()
    {
        MonitorTexts = new Dictionary<MonitorWindowPosition, MapMonitorText>()
        {
            { MonitorWindowPosition.Top, topMonitorText_ },
            { MonitorWindowPosition.Bottom, bottomMonitorText_ }
        };
    }

    public IEnumerator ShowMessage(
            MonitorWindowPosition pos,
            string message,
            string characterName,
            int charaId,
            float offset = 0f,
            float speed = 0.01f,
            bool isPlaySe = false)
    {
        // 会話時には常に他方の会話ウィンドウを閉じる
        SetDisable();

        // The box at pos is itself disabled by SetDisable if it was showing, so a new message
        // always starts from a hidden box.
        yield return MonitorTexts[pos].ShowMessage(
            message,
            characterName,
            charaId,
            offset,
            speed,
            isPlaySe);
    }

    public void HideMessage(MonitorWindowPosition pos)
    {
        MonitorTexts[pos].HideMessage();
    }

    public IEnumerator WaitForHidemessage(MonitorWindowPosition pos)
    {
        yield return MonitorTexts[pos].WaitForHideMessage();
    }

    /// <summary>
    /// 2つのうち表示中のモニターを非表示にします
    /// </summary>
    public void SetDisable()
    {
        // Only boxes whose IsShow reports true get SetEnable(false); hidden boxes are not touched.
        foreach (var text in MonitorTexts.Values.Where(x => x.IsShow()))
        {
            text.SetEnable(false);
        }
    }
}
