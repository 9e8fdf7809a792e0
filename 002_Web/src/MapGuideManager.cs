/*
 * Owns one guide per player, keyed by player id, and routes guide requests, remote settings and
 * per-frame updates to them. SetUp builds either a single guide under key -1 or four colored
 * guides under keys 0 to 3, then marks the manager initialized. Changes arrive in two ways. The
 * confirmation dialog applies a change locally and sends it on. The id-based SetGuideActionPoint
 * waits for initialization before resolving the point. Both paths end in the MapActionPoint
 * overload.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MapGuideManager : SingletonBehaviour<MapGuideManager>
{
    private readonly starling.CachedGameObject DefaultGuideFlagPrefab = new starling.CachedGameObject("UI/Map/Guide/GuideFlag");
    private readonly starling.CachedGameObject DefaultGuideArrowPrefab = new starling.CachedGameObject("UI/Map/Guide/GuideArrow");
    private readonly starling.CachedGameObject[] MultiGuideFlagPrefabs = new starling.CachedGameObject[]
    {
        new starling.CachedGameObject("UI/Map/Guide/GuideFlagGreen"),
        new starling.CachedGameObject("UI/Map/Guide/GuideFlagBlue"),
        new starling.CachedGameObject("UI/Map/Guide/GuideFlagPink"),
        new starling.CachedGameObject("UI/Map/Guide/GuideFlagYellow")
    };
    private readonly starling.CachedGameObject[] MultiGuideArrowPrefabs = new starling.CachedGameObject[]
    {
        new starling.CachedGameObject("UI/Map/Guide/GuideArrowGreen"),
        new starling.CachedGameObject("UI/Map/Guide/GuideArrowBlue"),
        new starling.CachedGameObject("UI/Map/Guide/GuideArrowPink"),
        new starling.CachedGameObject("UI/Map/Guide/GuideArrowYellow")
    };
    private CachedComponentFinder<Transform> cachedFlag_ = new CachedComponentFinder<Transform>("Syncronizer/Flag");
    private Dictionary<int, MapGuide> guideList_ = new Dictionary<int, MapGuide>();
    private Transform FlagTransform { get { return cachedFlag_.GetComponent(transform); } }
    private bool IsInitialized { get; set; }
    public bool IsOpenGuideDialog { get; private set; }

    /// <summary>
    /// A missing key and an invalid guide both give -1; the default key -1 is the single-player
    /// guide.
    /// </summary>
    public int GetCurrentGuideApUniqueId(int multiPlayerId = -1)
    {
        if (guideList_.ContainsKey(multiPlayerId))
        {
            var guide = guideList_[multiPlayerId];
            if (guide.IsValidGuide)
            {
                return guide.CurrentGuideActionPointUniqueId;
            }
        }
        return -1;
    }

    public bool IsValidGuide(int multiPlayerId)
    {
        if (guideList_.ContainsKey(multiPlayerId))
        {
            var guide = guideList_[multiPlayerId];
            return guide.IsValidGuide;
        }
        return false;
    }

    public void SetUp()
    {
        if (!MapBody.IsMultiConnect)
        {
            // Each flag gets its own empty parent under the synchronizer. That parent becomes the
            // guide's FlagPos and is what gets moved, while the flag instance inside it animates.
            var FlagObject = new GameObject("Flag");
            FlagObject.transform.SetParent(FlagTransform, false);

            var FlagPrefab = Instantiate(DefaultGuideFlagPrefab.I, FlagObject.transform, false);
            var ArrowPrefab = Instantiate(DefaultGuideArrowPrefab.I, transform, false);

            guideList_.Add(-1, new MapGuide(FlagPrefab.transform, FlagObject.transform, ArrowPrefab.transform));
        }
        else
        {
            // Player ids 0 to 3 take the green, blue, pink and yellow prefabs in array order.
            for (int i = 0; i < 4; ++i)
            {
                var FlagObject = new GameObject("Flag");
                FlagObject.transform.SetParent(FlagTransform, false);

                var FlagPrefab = Instantiate(MultiGuideFlagPrefabs[i].I, FlagObject.transform, false);
                var ArrowPrefab = Instantiate(MultiGuideArrowPrefabs[i].I, transform, false);

                guideList_.Add(i, new MapGuide(FlagPrefab.transform, FlagObject.transform, ArrowPrefab.transform));
            }
            var myID = MapBody.GetMultiController().PlayerId;
            // As the last sibling, the local player's flag draws above the other flags. The local
            // id must be one of the four keys, or this lookup throws.
            guideList_[myID].FlagPos.SetAsLastSibling();
        }
        IsInitialized = true;
    }

    void OnEnable()
    {
        foreach (var it in guideList_)
        {
            it.Value.OnEnable();
        }
    }

    void LateUpdate()
    {
        if (!MapBody.IsQuestFinished)
        {
            if (!MapBody.IsMultiQuest)
            {
                foreach (var it in guideList_)
                {
                    it.Value.Update(it.Key == MapBody.GetMultiController().PlayerId);
                }
            }
            else
            {
                var multiController = MapBody.GetMultiController();
                foreach (var it in guideList_)
                {
                    var inRoom = false;
                    // A player missing from the controller's table counts as not in the room,
                    // which hides that player's flag.
                    if (multiController.Players.TryGetValue(it.Key, out var mpData))
                    {
                        inRoom = mpData.InRoom;
                    }
                    it.Value.Update(it.Key == multiController.PlayerId, inRoom);
                }
            }
        }
    }

    public IEnumerator OpenGuideDialog(MapActionPoint actionPoint, int multiPlayerId = -1)
    {
        if (!guideList_.ContainsKey(multiPlayerId))
        {
            yield break;
        }

        // The early exit above returns before this is set; after that, the flag stays set while
        // the dialog waits and is cleared at the end.
        IsOpenGuideDialog = true;

        var guide = guideList_[multiPlayerId];

        var isSameAp = guide.IsSameActionPoint(actionPoint);
        // Picking the current target again offers removal; any other point offers guiding to it.
        var message = isSameAp == true ? "外しますか？" : "ガイドしますか？";

        var index = 0;
        yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo("ガイド", message, i => index = i);

        // Only answer index 1 applies the change and sends it; any other answer leaves the guide
        // unchanged.
        if (index == 1)
        {
            var isOn = !isSameAp;
            SetGuideActionPoint(actionPoint, isOn, multiPlayerId);
            // The message carries the point's id, or -1 for removal, which is the same encoding
            // OnSetGuideActionPoint reads.
            MapBody.GetMultiController().SendSetGuideActionPoint(isOn ? actionPoint.UniqueID : -1);
        }

        IsOpenGuideDialog = false;
    }

    public void SetGuideActionPoint(int apUniqueId, int multiPlayerId = -1)
    {
        SingletonBehaviour<MapActionExecuter>.Instance.ExecuteCoroutine(OnSetGuideActionPoint(apUniqueId, multiPlayerId));
    }

    private IEnumerator OnSetGuideActionPoint(int apUniqueId, int multiPlayerId)
    {
        // Waits until the guides are built, the action points are loaded and this object is
        // active, so a setting received early is applied later rather than lost.
        yield return new WaitUntil(() => IsInitialized && ActionPointManager.Initialized && gameObject.activeInHierarchy);

        var isOn = apUniqueId >= 0;
        // A negative id means removal. If the lookup yields null, the guide is cleared as well.
        var actionPoint = isOn ? SingletonBehaviour<ActionPointManager>.Instance.GetActionPointOrDefault(apUniqueId) : null;
        SetGuideActionPoint(actionPoint, isOn, multiPlayerId);
    }

    public void SetGuideActionPoint(MapActionPoint actionPoint, bool isOn, int multiPlayerId = -1)
    {
        if (!guideList_.ContainsKey(multiPlayerId))
        {
            return;
        }

        var guide = guideList_[multiPlayerId];
        // isMine comes from comparing the key with the local player id, so only the local guide
        // shows the arrow.
        guide.SetGuideActionPoint(actionPoint, multiPlayerId == MapBody.GetMultiController().PlayerId, isOn);
    }
}
