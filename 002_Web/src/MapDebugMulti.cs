/*
 * Debug page for multiplayer maps. It offers a button that starts a coroutine which leaves the
 * room again and again and clicks through the disconnect dialog each time. It also keeps one label
 * per player location view. UPDATE_LOCATION is called per view: it first drops labels whose owner
 * no longer appears among the controller's players, then finds or creates the label for the view's
 * owner and rewrites its text. The coroutine field works as a guard so only one loop runs at a
 * time.
 */
using System.Collections;
using System.Linq;

public class MapDebugMulti : SingletonBehaviour<MapDebugMulti>
{
    /// <summary>
    /// Links an owner id to the table label that shows that owner's position.
    /// </summary>
    private class Pair
    {
        public int monobitId_;
        public DebugScrollViewColumnLabel label_;
    }

    private DebugScrollView table_;

    private IEnumerator leaveRetryLoopEnumerator_;

    void Start()
    {
        table_ = DebugScrollView.Create(transform);

        table_.ADD_BUTTON("Leave Retry Loop", () =>
        {
            // Null means no loop is running; the completion callback resets the field so the
            // button can start a new loop after this one ends.
            if (leaveRetryLoopEnumerator_ == null)
            {
                leaveRetryLoopEnumerator_ = LeaveRetryLoop();
                this.StartCoroutine(leaveRetryLoopEnumerator_, () => leaveRetryLoopEnumerator_ = null);
            }
        });
    }

    System.Collections.Generic.List<Pair> locations_ = new System.Collections.Generic.List<Pair>();

    /// <summary>
    /// 連続退室してエラー再接続が走った時にモデルを消えなくさせる為の関数
    /// </summary>
    IEnumerator LeaveRetryLoop()
    {
        MapMultiController controller = MapBody.GetMultiController();
        if (controller == null)
            yield break;

        while (true)
        {
            AlneTec.NormerelNetwork.LeaveRoom();
            // Waits for the disconnect dialog raised by leaving, then clicks button index 1 each
            // frame until it closes, and only then leaves again.
            yield return new UnityEngine.WaitUntil(() => controller.IsDisconnectDialogOpening);
            while (controller.IsDisconnectDialogOpening)
            {
                TopDialogManager.CLICK_BUTTON(1);
                yield return null;
            }
            yield return null;
        }
    }

    void OnEnable()
    {
        // Resets the guard on each enable so a stale enumerator cannot keep the button from
        // starting the loop.
        leaveRetryLoopEnumerator_ = null;
    }

    public static void UPDATE_LOCATION(PelnoTia.MonobitLocationView view)
    {
        // Returns quietly when the page does not exist yet or Start has not built the table.
        if (!SingletonBehaviour<MapDebugMulti>.IsValid || SingletonBehaviour<MapDebugMulti>.Instance.table_ == null)
        {
            return;
        }

        MapMultiController controller = MapBody.GetMultiController();
        // n advances only when the entry is kept, because RemoveAt shifts the next entry into
        // index n.
        for (int n = 0; n < SingletonBehaviour<MapDebugMulti>.Instance.locations_.Count; )
        {
            Pair pair = SingletonBehaviour<MapDebugMulti>.Instance.locations_[n];
            if (!controller.Players.Any(x => x.Value.MonobitId == pair.monobitId_))
            {
                SingletonBehaviour<MapDebugMulti>.Instance.table_.Remove(pair.label_);
                SingletonBehaviour<MapDebugMulti>.Instance.locations_.RemoveAt(n);
            }
            else
            {
                n++;
            }
        }

        // Entries are keyed by owner id, so repeated calls for the same view update one label
        // instead of adding new ones.
        Pair p = SingletonBehaviour<MapDebugMulti>.Instance.locations_.FirstOrDefault(x => x.monobitId_ == view.monobitView.ownerId);
        if (p == null)
        {
            p = new Pair() { monobitId_ = view.monobitView.ownerId, label_ = SingletonBehaviour<MapDebugMulti>.Instance.table_.ADD_LABEL(view.monobitView.ownerId.ToString()) };
            SingletonBehaviour<MapDebugMulti>.Instance.locations_.Add(p);
        }
        p.label_.Label = StringExtensions.Formats("{0} -> {1} & {2}", view.gameObject.transform.GetPos2D(), view.LatLon, view.RecievedLocation);
    }
}
