/*
 * Builds the multiplayer mission window: a grid of mission buttons laid over the minimap. Each
 * multi-map reward action point gets an icon, which is linked to the button whose index the point
 * carries. Setup builds the grid lazily while the index-to-column map is still empty, then
 * refreshes each column from the current main missions by position.
 */
using System.Linq;
using NorneRel;
using UnityEngine;
using UnityEngine.UI;

public class MapMultiMissionWindow : MapMissionWindowBase
{
    starling.CachedObject<RectTransform> apIconPrefab_ = new starling.CachedObject<RectTransform>("Mission/MapMissionMultiWindowActionPoint", ResourceLoader.DataFolder.MapUI);
    CachedTransformFinder cachedWindow_ = new CachedTransformFinder("MapMissionMultiWindow");

    CachedComponentFinder<TMPro.TextMeshProUGUI> cachedClearMission_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("QuestConditions/TextQuestConditionsInfo");
    CachedComponentFinder<RectTransform> cachedCollectMap_ = new CachedComponentFinder<RectTransform>("PosCollectMapBtn");
    CachedComponentFinder<RectTransform> cachedActionPointParent_ = new CachedComponentFinder<RectTransform>("PosActionPoint");

    protected override Transform CachedWindow { get { return cachedWindow_.I(transform); } }

    protected override TMPro.TextMeshProUGUI CachedClearMission { get { return cachedClearMission_.GetComponent(CachedWindow); } }
    RectTransform CollectMap { get { return cachedCollectMap_.GetComponent(CachedWindow); } }
    RectTransform ActionPointParent { get { return cachedActionPointParent_.GetComponent(CachedWindow); } }

    System.Collections.Generic.Dictionary<int, MapMultiMissionColumn> missions_ = new System.Collections.Generic.Dictionary<int, MapMultiMissionColumn>();

    protected override void Setup(QuestGameData game)
    {
        // missions_ is only filled by SetMissionIndices. If that returns early because game data
        // or the minimap texture is missing, the map stays empty and the build is retried on the
        // next Setup.
        if(missions_.IsNullOrEmpty())
        {
            SetMissionIndices(MapBody.GetGameData(), SingletonBehaviour<MapField>.Instance.N(f => f.MiniMap));
        }
        
        // Each main mission is paired with its position, and positions without a column are
        // skipped.
        foreach(var mission in game.Missions.CurrentMainMissions.Select((v, i) => new { v, i }))
        {
            if(missions_.ContainsKey(mission.i))
                missions_[mission.i].Setup(mission.v, game);
        }
    }

    public void SetMissionIndices(QuestGameData game, Texture2D miniMapTexture)
    {
        if(game == null || miniMapTexture == null) return;
        // The prefab is chosen by quest type: "CollectMapBtnNine" for LongMapMulti,
        // "CollectMapBtnFour" otherwise.
        string name = string.Format("Mission/{0}", ButtonsPrefabName(game));
        var buttonList = ResourceLoader.LoadAndInstantiate<GameObject>(name, ResourceLoader.DataFolder.MapUI, CollectMap, false, true);
        var map = buttonList.transform.GetChildComponent<Image>("PosMap");
        map.sprite = miniMapTexture.CreateSprite();
        var missionButtonsSplit = buttonList.transform.GetChildComponent<GridLayoutGroup>("BtnSplit");
        // The grid fills row by row from the lower-left corner, so child 0 is the bottom-left
        // button.
        missionButtonsSplit.childAlignment = TextAnchor.LowerLeft;
        missionButtonsSplit.startAxis = GridLayoutGroup.Axis.Horizontal;
        missionButtonsSplit.startCorner = GridLayoutGroup.Corner.LowerLeft;
        var missionButtonList = missionButtonsSplit.transform.GetChildren()
            .Select((child, i) => new MapMultiMissionColumn(child)).ToArray();

        // Uses the side of the largest square that fits the parent, so icon positions keep the
        // map's aspect ratio.
        var min = Mathf.Min(ActionPointParent.sizeDelta.x, ActionPointParent.sizeDelta.y);
        var region = SingletonBehaviour<MapField>.Instance.PlayRegion;
        foreach(var ap in SingletonBehaviour<ActionPointManager>.Instance.GetActionPoints().Where(ap => ap.MasterData.attribute_ == MapActionPointAttribute.MultiMapReward))
        {
            var pos = region.GetNormalizedPosition(ap.InitLocation).ToVector2().Clamp(0f, 1f);
            // Example: normalized (0.75, 0.25) with min 200 gives (0.25, -0.25) * 200 = (50, -50)
            // as the anchored position.
            var anchoredPos = (pos - Vector2.one / 2f) * min;
            var ins = Instantiate(apIconPrefab_.I, ActionPointParent, false);
            ins.anchoredPosition = anchoredPos;
            ap.GetMultiMissionIndex().ChainDo(index => 
            {
                // An index outside the button range leaves the icon placed but not linked to any
                // button.
                if(index >= 0 && index < missionButtonList.Length)
                    missionButtonList[index].RewardActionPoints.Add(ap.UniqueID, ins);
            });
        }

        // Buttons at or beyond MainMissionNum are hidden; the rest go into missions_, keyed by
        // button index.
        foreach(int i in Enumerable.Range(0, missionButtonList.Length))
        {
            if(i < game.Missions.MainMissionNum)
                missions_[i] = missionButtonList[i];
            else
                missionButtonList[i].SetActive(false);
        }
    }

    string ButtonsPrefabName(QuestGameData game)
    {
        return string.Format("CollectMapBtn{0}", game.QuestData.MasterData.type_ == QuestType.LongMapMulti ? "Nine" : "Four");
    }
}
