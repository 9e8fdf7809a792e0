/*
 * Puts a transparent swipe panel over a parent rect and turns each drag into one result. Update is
 * polled each frame and returns true only on the frame a result first appears. On release, a
 * horizontal move that passes MenuSwipeComponent.IsMoveCheck gives MoveRight for a non-negative
 * rate and MoveLeft otherwise, and anything else gives Toggle. On the next frame with no drag, the
 * result resets to None.
 */
using UnityEngine;

public class MenuEquipmentTableTabSwipe
{
    /// <summary>
    /// スワイプ結果
    /// </summary>
    public enum Result
    {
        None = 0,
        Toggle,     // トグル
        MoveLeft,   // 左に移動
        MoveRight,  // 右に移動
    }

    private readonly MenuSwipeComponent swipe_ = null;
    private readonly MenuPanelObject panel_ = null;
    private bool isDrag_ = false;
    private MenuEquipmentTableTabSwipe.Result resultId_ = Result.None;
    public MenuEquipmentTableTabSwipe(RectTransform parent)
    {
        Vector2 panelSize = new Vector2(parent.sizeDelta.x, parent.sizeDelta.y);
        Vector3 panelOffsetPos = new Vector3(panelSize.x * 0.5f, 0f, 0f);
        // The panel keeps the parent's size, is offset by half its width and uses a clear colour.
        panel_ = new MenuPanelObject(parent, "SwipePanel", panelOffsetPos, panelSize, Color.clear);
        swipe_ = panel_.Object.AddComponent<MenuSwipeComponent>();
    }

    public Result ResultId
    {
        get { return resultId_; }
    }

    public Vector2 PointerPos
    {
        get { return swipe_.PointerPos; }
    }

    public bool Update()
    {
        MenuEquipmentTableTabSwipe.Result oldResult = resultId_;

        if (!isDrag_)
        {
            // There was no drag last frame, so the result and the swipe rate are cleared.
            resultId_ = Result.None;
            swipe_.ClearRate();
        }
        else if (!swipe_.IsDragOn)
        {
            // Dragging last frame but not now means the drag ended this frame.
            bool isMove = MenuSwipeComponent.IsMoveCheck(Mathf.Abs(swipe_.Rate.x), swipe_.LastDragSecond);
            if (isMove)
            {
                resultId_ = (swipe_.Rate.x >= 0.0f) ? Result.MoveRight : Result.MoveLeft;
            }

            // A release that fails the move check counts as a tap-like Toggle.
            if (resultId_ == Result.None)
            {
                resultId_ = Result.Toggle;
            }
        }

        isDrag_ = swipe_.IsDragOn;

        // For example, on the release frame old is None and new is MoveLeft, so this returns true.
        // On the next frame both are None, so it returns false.
        return oldResult == Result.None && resultId_ != Result.None;
    }
}
