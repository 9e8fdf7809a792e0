/*
 * A scrolling log backed by a fixed pool of hidden Text rows under Viewport/Content.
 * CreateFromPrefab instantiates the UI/LogView resource and builds the pool. AddText fills the
 * rows in order and, once all are used, recycles the oldest row as the newest. Clear only hides
 * the rows and rewinds the fill position, so the pool is reused.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class LogView : MonoBehaviour
{
    /// <summary>
    /// used_ is the number of rows filled so far, counted from the head of texts_.
    /// </summary>
    private int used_ = 0;
    private LinkedList<Text> texts_ = new LinkedList<Text>();

    private RectTransform content_ = null;
    private ScrollRect scrollRect_ = null;

    public bool AutoScroll { get; set; }

    private void Awake()
    {
        scrollRect_ = GetComponent<ScrollRect>();
        content_ = transform.Find("Viewport/Content").GetComponent<RectTransform>();
    }

    private void AddSlots(int num)
    {
        // Existing rows are destroyed first, so calling AddSlots again replaces the pool instead
        // of adding to it.
        foreach (var t in texts_)
        {
            t.transform.parent = null;
            Destroy(t.gameObject);
        }

        texts_.Clear();
            
        var font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        foreach (var i in Enumerable.Range(0, num))
        {
            // Rows are named element0000, element0001 and so on, and each starts inactive until
            // AddText fills it.
            var tv = new GameObject(
                string.Format("element{0:D4}", i),
                typeof(Text),
                typeof(LayoutElement)
                ).GetComponent<Text>();
            tv.resizeTextForBestFit = true;
            tv.transform.SetParent(content_, false);

            tv.font = font;
            tv.gameObject.SetActive(false);
            texts_.AddLast(tv);
        }

        used_ = 0;
    }

    public void AddText(string value)
    {
        if (used_ < texts_.Count)
        {
            // ElementAt walks the linked list from its head, so finding the row costs time in
            // proportion to its position.
            var t = texts_.ElementAt(used_++);
            t.text = value;
            t.gameObject.SetActive(true);
        }
        else
        {
            // When the pool is full, the head row, which is the oldest, gets the new text and the
            // same node is moved to the tail. With three rows A, B, C, adding D gives the order B,
            // C, D.
            var node = texts_.AtNode(0);
            node.Value.text = value;
            texts_.RemoveFirst();
            texts_.AddLast(node);

            var i = 0;
            // Sibling indices are renumbered to match the list order, so the recycled row is drawn
            // last, at the bottom of the layout.
            foreach (var t in texts_)
            {
                t.transform.SetSiblingIndex(i++);
            }
        }

        if (AutoScroll)
        {
            // Scrolling to the bottom (normalized position 0) waits one frame, so layout has a
            // frame to take in the new row first.
            Observable.TimerFrame(1, FrameCountType.Update)
                .Subscribe(_ => scrollRect_.verticalNormalizedPosition = 0.0f);
        }
    }

    public void Clear()
    {
        foreach (var t in texts_)
        {
            t.gameObject.SetActive(false);
        }
        used_ = 0;
    }

    public static LogView CreateFromPrefab(int num)
    {
        LogView logView = null;

        var resource = ResourceLoader.Load<GameObject>("UI/LogView", ResourceLoader.DataFolder.Root);
        // A missing prefab throws. If the prefab has no LogView component, null is returned and no
        // rows are built.
        if (resource == null)
        {
            throw new Exception("UI/LogViewがみつかりません");
        }

        logView = Instantiate(resource).GetComponent<LogView>();
        if (logView != null)
        {
            logView.AddSlots(num);
        }

        return logView;
    }
}
