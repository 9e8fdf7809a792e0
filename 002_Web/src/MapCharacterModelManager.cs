/*
 * Builds the party's map models and converts meter-based parameters into local units. CreateModel
 * puts the first party member under the leader parent and the rest under the follower parent, and
 * passes each model the one created before it as FrontPerson, forming a chain that starts at the
 * leader. In multiplayer only the leader is built and a networked other character is spawned under
 * it. Start rotates all models with the map bearing, and OnFinalize destroys the networked
 * character.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using starling;

using UniRx;
using UniRx.Triggers;

public class MapCharacterModelManager : SingletonBehaviour<MapCharacterModelManager>
{
    /// <summary>
    /// Uses the cached asset while the singleton is valid and otherwise loads the asset directly.
    /// </summary>
    public static MapCharacterParameter Param { get { return IsValid ? Instance.param_.I : MapCharacterParameter.Load(); } }

    private CachedObject<MapCharacterParameter> param_ = new CachedObject<MapCharacterParameter>(MapCharacterParameter.fileName_, ResourceLoader.DataFolder.MapParameter);

    private CachedTransformFinder follower_ = new CachedTransformFinder("MapCharacterFollower");
    private CachedTransformFinder leader_ = new CachedTransformFinder("MapCharacterLeader");

    private Transform FollowerParent { get { return follower_.I(transform); } }
    private Transform LeaderParent { get { return leader_.I(transform); } }

    public Transform playerMarkTransform_;

    public MapOtherCharacter OtherCharacter { get; private set; }

    /// <summary>
    /// A negative value marks the conversion factor as not yet computed.
    /// </summary>
    private float meter2LocalUnitCache_ = -1;

    #region パラメータ群

    private float Meter2LocalUnit
    {
        get
        {
            // Computed once from the map field's meter-to-local vector averaged to one number; it
            // stays fixed for the life of this manager.
            if (meter2LocalUnitCache_ < 0)
                meter2LocalUnitCache_ = MapField.Instance.GetMeter2LocalUnit(transform).Ave();
            return meter2LocalUnitCache_;
        }
    }

    public float MaxMoveSpeed { get { return Mathf.Max(0, Param.CharaMaxMeterPerSec) * Meter2LocalUnit; } }
    public float MinMoveSpeed { get { return Mathf.Max(0, Param.CharaMinMeterPerSec) * Meter2LocalUnit; } }

    public float IntervalLocalLength { get { return Mathf.Max(0, Param.CharaIntervalMeter * Meter2LocalUnit); } }
    public float WaprIntervalLocalLength { get { return Mathf.Max(0, Param.WarpIntervalMeter) * Meter2LocalUnit; } }
    public float FollowIntervalLocalLength { get { return Mathf.Max(0, Param.FollowIntervalMeter) * Meter2LocalUnit; } }

    #endregion

    #region CreateModel

    public void CreateModel(List<QuestCharacterData> party, int questMultiPlayerId)
    {
        MapCharacterModel prevModel = null;

        // Clearing both parents lets repeated calls replace the previous party instead of adding
        // to it.
        FollowerParent.DestroyChildren();
        LeaderParent.DestroyChildren();

        var soulPrefab = ResourceLoader.Load("_Common/Prefabs/Soul", ResourceLoader.DataFolder.BattleYaorozu);

        foreach (var pair in party.Select((v, i) => new { v, i }))
        {
            MapCharacterModel model;
            // Index 0 becomes the GPS-driven leader; every later member is a follower.
            if (pair.i == 0)
            {
                var go = ResourceLoader.LoadAndInstantiate<GameObject>(pair.v.CharaData.MasterId, ResourceLoader.DataFolder.BattleYaorozu, LeaderParent, false, false);
                model = go.AddComponent<MapModelLeader>();
            }
            else
            {
                var go = ResourceLoader.LoadAndInstantiate<GameObject>(pair.v.CharaData.MasterId, ResourceLoader.DataFolder.BattleYaorozu, FollowerParent, false, false);
                model = go.AddComponent<MapModelFollower>();
            }

            // Members start spaced one interval apart along the up axis.
            model.transform.SetLocalPos2D(Vector2.up * pair.i * IntervalLocalLength);
            // Depth is interpolated between -1 and 0 by the member's index relative to the party
            // size.
            model.transform.SetLocalPosZ(Mathf.Lerp(-1f, 0f, MathfEx.NormalizedClamp(pair.i, 0f, party.Count)));

            var soul = Instantiate(soulPrefab) as GameObject;
            soul.transform.SetParent(model.transform, false);

            // The leader receives null as its front person, and each follower receives the model
            // created just before it.
            model.Initialize(pair.v, prevModel, soul);

            prevModel = model;

            // In multiplayer the loop stops after the leader.
            if (MapBody.IsMultiConnect) break;
        }

        // Reads party[0], so the party must not be empty.
        CreateOtherCharacter(party[0].CharaData.MasterId, questMultiPlayerId);
    }

    public void CreateOtherCharacter(int yaorozuId, int questMultiPlayerId)
    {
        if (MapBody.IsMultiConnect)
        {
            // Destroys any earlier networked character before spawning a new one.
            if (OtherCharacter != null && OtherCharacter.gameObject != null)
                AlneTec.NormerelNetwork.Destroy(OtherCharacter.gameObject);

            var instantiationData = new object[] {
                yaorozuId,
                questMultiPlayerId,
                Singleton<LoadUserData>.Instance.Data.Player.Name
            };

            var go = AlneTec.NormerelNetwork.Instantiate("MapMonobitOtherCharacter", new Vector3(0f, 0f, -5.5f), Quaternion.identity, 0, instantiationData);
            // Parents the networked character under the leader model, so CreateModel must already
            // have created the leader.
            go.transform.SetParent(LeaderParent.GetChild(0), false);

            OtherCharacter = go.GetComponent<MapOtherCharacter>();

            OtherCharacter.Initialize(yaorozuId, questMultiPlayerId);
        }
    }

    #endregion

    #region Start

    private void Start()
    {
        // Sets each model's z rotation to the negative of the map bearing.
        MapField.Instance.OnChangeBearingObservable()
            .Subscribe(rotate => {
                foreach (Transform child in LeaderParent)
                    child.localEulerAngles = -Vector3.forward * rotate;
                foreach (Transform child in FollowerParent)
                    child.localEulerAngles = -Vector3.forward * rotate;
            });
    }

    #endregion

    protected override void OnFinalize()
    {
        base.OnFinalize();

        if (OtherCharacter != null)
            AlneTec.NormerelNetwork.Destroy(OtherCharacter.gameObject);
    }
}
