/*
 * Spawns the map's chat button under this object and, each frame, drives its show/hide and
 * new-message animations from map and chat state. SetUp instantiates the button, wires its click
 * to open the chat log, and subscribes to this component's update stream. That subscription is the
 * only caller of the two animator helpers. Both helpers check the current animator states before
 * setting a trigger, so a trigger fires once per transition instead of every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class MapChatButton : MonoBehaviour
{
    private readonly starling.CachedGameObject chatButtonPrefab_ = new starling.CachedGameObject("UI/Map/Chat/BtnChat");
    private CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
    private CachedComponentFinder<Animator> cachedFloatAnimator_ = new CachedComponentFinder<Animator>("FloatAnim");
    private CachedComponentFinder<Button> cachedButton_ = new CachedComponentFinder<Button>("FloatAnim/Btn");
    /// <summary>
    /// Null until SetUp runs; the three component properties resolve through it, so none of them
    /// may be read earlier.
    /// </summary>
    private GameObject chatButton_;

    private Animator CachedAnimator { get { return cachedAnimator_.GetComponent(chatButton_.transform); } }
    private Animator FloatAnimator { get { return cachedFloatAnimator_.GetComponent(chatButton_.transform); } }
    private Button CachedButton { get { return cachedButton_.GetComponent(chatButton_.transform); } }

    public void SetUp()
    {
        chatButton_ = Instantiate(chatButtonPrefab_.I, transform, false);
        CachedButton.onClick.AddListener(MultiChatLogs.Open);

        // Frames are skipped while the map body or the chat log singleton is unavailable, leaving
        // the button in whatever animation state it last had.
        this.UpdateAsObservable()
            .Where(_ => MapBody.Available)
            .Where(_ => SingletonBehaviour<MultiChatLogs>.IsValid)
            .Subscribe(_ =>
            {
                // A missing quiz counts as not trying. A running action whose master data type is
                // MultiNpc also counts, so during such an action the button stays visible even
                // when the map is not movable.
                var isTrying = SingletonBehaviour<MapBody>.Instance.MapQuiz?.IsTrying ?? false;

                if (!isTrying && SingletonBehaviour<MapActionExecuter>.IsValid)
                {
                    var currentAction = SingletonBehaviour<MapActionExecuter>.Instance.RunningAction;

                    if (currentAction != null && currentAction.MasterData != null)
                    {
                        isTrying = currentAction.MasterData.type_ == MapActionPointType.MultiNpc;
                    }
                }

                // Any map animation hides the button; otherwise any one of the three conditions is
                // enough to show it.
                var isActive =
                    !MapBody.UnderAnimation &&
                    (MapBody.IsMovable ||
                    SingletonBehaviour<MapActionHud>.Instance.IsShowStandbyRoom() ||
                    isTrying);

                Active(isActive);

                var isNotRead = MultiChatLogs.IsReceivedNewMessage;

                SetRecieveAnim(isNotRead);
            });
    }

    private void Active(bool enable)
    {
        if (enable)
        {
            if (!CachedAnimator.IsState("In") && !CachedAnimator.IsState("Show"))
            {
                CachedAnimator.SetTrigger("In");
            }
        }
        else
        {
            if (!CachedAnimator.IsState("Out") && !CachedAnimator.IsState("Hide"))
            {
                CachedAnimator.SetTrigger("Out");
            }
        }
    }

    private void SetRecieveAnim(bool enable)
    {
        if (enable)
        {
            if (!FloatAnimator.IsState("In") && !FloatAnimator.IsState("Show"))
            {
                FloatAnimator.SetTrigger("Reception");
            }
        }
        else
        {
            if (!FloatAnimator.IsState("Out") && !FloatAnimator.IsState("Hide"))
            {
                FloatAnimator.SetTrigger("NoMessage");
            }
        }
    }

}
