/*
 * Creates and removes the battle models for allies, enemies and the assist character under three
 * named child groups of this object. It also serves move orbits from a table built lazily from a
 * serialized parameter asset. Each model is built by MakeModel: an empty "root" object is placed
 * at the 2D position, and the loaded prefab is instantiated beneath it with the model component
 * added. The getters for allies and enemies clear their group before rebuilding it.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class BattleModelManager : MonoBehaviour {

    private CachedTransformFinder cachedAllies_ = new CachedTransformFinder("Allies");
    private CachedTransformFinder cachedEnemies_ = new CachedTransformFinder("Enemies");
    private CachedTransformFinder cachedAssistChara_ = new CachedTransformFinder("Assist");
    private Dictionary<MoveType, Orbit2DSet> cachedMoveOrbitTable_ = null;

    [SerializeField]
    private BattleMoveOrbitParameter moveParam_ = null;

    public static Orbit2DSet GetMoveOrbit(MoveType type)
    {
        // When the type has no entry, the Direct orbit is used. If Direct is also missing, the
        // indexer throws KeyNotFoundException.
        return Battle.GetModelManager().N(i => i.MoveOrbitTable.ContainsKey(type) ? i.MoveOrbitTable[type] : i.MoveOrbitTable[MoveType.Direct]);
    }

    private Dictionary<MoveType, Orbit2DSet> MoveOrbitTable
    {
        get
        {
            // Built on first access and then reused. Later changes to moveParam_ are not picked
            // up.
            return cachedMoveOrbitTable_ ?? (cachedMoveOrbitTable_ = moveParam_.CreateMoveOrbitTable());
        }
    }

    private Transform Allies
    {
        get { return cachedAllies_.I(transform); }
    }

    private Transform Enemies
    {
        get { return cachedEnemies_.I(transform); }
    }

    private Transform AssistChara
    {
        get { return cachedAssistChara_.I(transform); }
    }

    public static T MakeModel<T>(int id, ResourceLoader.DataFolder folder, Transform parent, Vector3 pos) where T : BattleAvatarModel {
        var root = new GameObject("root");
        // Passing false keeps the root's local transform, so SetPos2D positions it relative to the
        // parent group.
        root.transform.SetParent(parent, false);
        root.transform.SetPos2D(pos);

        var loadObject = ResourceLoader.Load(id, folder);
        var modelObject = UnityEngine.Object.Instantiate(loadObject) as GameObject;
        modelObject.transform.SetParent(root.transform, false);
        // The component is added to the instantiated prefab, not to the root. The returned model's
        // transform is therefore the child of "root".
        var model = modelObject.AddComponent<T>();

        return model;
    }

    /// <summary>
    /// 仲間アバター入手
    /// </summary>
    /// <param name="characterData"></param>
    /// <returns></returns>
    public List<BattleAvatarModel> GetAllyAvatarModels(IEnumerable<BattleCharacterData> characterData)
    {
        Allies.DestroyChildren();
        var result = new List<BattleAvatarModel>();
        foreach (var data in characterData.Select((v, i) => new { v, i }))
        {
            // Positions come by index, so the n-th character takes the n-th table entry. More
            // characters than entries throws, and the result keeps the input order.
            var position = BattleParameter.Param.PlayerPositionTbl[data.i];
            var model = MakeModel<BattleYaorozuModel>(data.v.MasterData.id_, ResourceLoader.DataFolder.BattleYaorozu, Allies, position);
            result.Add(model);
        }
        return result;
    }

    /// <summary>
    /// 敵アバター入手
    /// </summary>
    /// <param name="enemyData"></param>
    /// <returns></returns>
    public List<BattleAvatarModel> GetEnemyAvatarModels(List<BattleAragamiData> enemyData, Camera fieldCamera)
    {
        Enemies.DestroyChildren();
        var result = new List<BattleAvatarModel>();
        foreach (var data in enemyData)
        {
            var position = CameraUtility.ScreenToWorldPoint(fieldCamera, data.Pos);
            // The screen position is converted through the field camera, and only its x and y are
            // kept, so z becomes 0.
            var model = MakeModel<BattleAragamiModel>(data.MasterData.id_, ResourceLoader.DataFolder.BattleAragami, Enemies, new Vector3(position.x, position.y));
            result.Add(model);
        }

        return result;
    }

    /// <summary>
    /// サポートアバター入手
    /// </summary>
    /// <returns></returns>
    public BattleAssistModel GetAssistAvatarModel()
    {
        // Unlike the ally and enemy getters, this one does not clear the Assist group first.
        // DestoryModels is what removes earlier assist objects.
        var obj = GameObjectEx.NewGameObject<BattleAssistModel>("Assist", AssistChara, false);
        obj.transform.SetPos2D(BattleParameter.Param.AssistCharaPosition);
        return obj;
    }

    public void DestoryModels()
    {
        Enemies.DestroyChildren();
        Allies.DestroyChildren();
        AssistChara.DestroyChildren();
    }
}
