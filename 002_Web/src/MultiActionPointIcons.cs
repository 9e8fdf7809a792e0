/*
 * Shows shared icons on the map for the action points that players in a multiplayer session are
 * recruiting for or running. Each Update gathers the distinct non-negative recruit and lock
 * variable ids from all players and hands each list to its own IconStorage. That storage spawns an
 * icon for each action point of those variables and recalls icons whose point or variable has
 * gone. Initialize must run first to create both storages from their prefabs. SetRotate turns the
 * existing icons and remembers the angle, so icons spawned later get the same rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MultiActionPointIcons
{
    MapMultiController Multi { get { return MapBody.GetMultiController(); } }
    Transform Tr { get; set; }

    IconStorage RecruitStorage { get; set; }
    IconStorage RunningStorage { get; set; }

    ActionPointManager manager_;

    List<int> recruitLocalVariableSet_ = new List<int>();
    List<int> runningLocalVariableSet_ = new List<int>();

    float lastDegree_;

    public class IconStorage
    {
        /// <summary>
        /// Icons grouped by local variable id and then by action point unique id, so all of a
        /// variable's icons can be recalled at once.
        /// </summary>
        Dictionary<int, Dictionary<int, ActivatableGameObject>> localVariableId2IconTable_
                = new Dictionary<int, Dictionary<int, ActivatableGameObject>>();

        /// <summary>
        /// Scratch lists, cleared and refilled on each pass, that hold ids to drop after the
        /// dictionary loops end, since a dictionary cannot be changed while its keys are being
        /// enumerated.
        /// </summary>
        List<int> removeVariableIds_ = new List<int>();
        List<int> removedAp_ = new List<int>();

        public IconStorage(Transform parent, GameObject prefab)
        {
            Storage = new ActivatableGameObjectStorage(prefab, parent, false);
        }

        ActivatableGameObjectStorage Storage { get; set; }

        public void Update(ActionPointManager manager, List<int> localVariableUniqIds, float degree)
        {
            // Nothing changes until the manager exists and reports itself initialized.
            if (manager == null || !ActionPointManager.Initialized) { return; }

            // With no ids listed, every icon of this storage is recalled at once.
            if (localVariableUniqIds.CountOrDefault() == 0)
            {
                if (localVariableId2IconTable_.Count > 0)
                {
                    Clear();
                }
                return;
            }

            foreach (var variableUniqId in localVariableUniqIds)
            {
                var variable = manager.GetVariableOrDefault(variableUniqId);
                if (variable == null)
                {
                    RecallOf(variableUniqId); // 戦闘開始などで消えた
                    continue;
                }
                Update(manager, variable, degree);
            }

            // Variables that had icons but are no longer listed are gathered first and recalled
            // afterward.
            removeVariableIds_.Clear();
            foreach (var id in localVariableId2IconTable_.Keys)
            {
                if (!localVariableUniqIds.Contains(id))
                {
                    removeVariableIds_.Add(id);
                }
            }

            foreach (var id in removeVariableIds_)
            {
                RecallOf(id);
            }
        }

        public void ChangeRotate(float degree)
        {
            var v = Vector3.forward * degree;
            foreach (var tbl in localVariableId2IconTable_.Values)
            {
                foreach (var icon in tbl.Values)
                {
                    icon.I.transform.localEulerAngles = v;
                }
            }
        }

        void Update(ActionPointManager manager, MapActionVariable variable, float degree)
        {
            var v = Vector3.forward * degree;
            // Icons for this variable, with an empty table made on first use.
            var icons = localVariableId2IconTable_.GetValueOrNew(variable.UniqId, () => new Dictionary<int, ActivatableGameObject>());
            foreach (var apUniqId in variable.ActionPointUniqueIDs)
            {
                if (!icons.ContainsKey(apUniqId))
                {
                    var ap = manager.GetActionPointOrDefault(apUniqId);
                    // A point the manager does not know yet gets no icon now; since nothing is
                    // stored for it, it is tried again on the next update.
                    if (ap == null) { continue; }

                    var icon = Storage.Spawn();
                    Vector2 pos;
                    ap.GetWorldIconPos(out pos);
                    var t = icon.I.transform;
                    t.SetPos2D(pos);
                    // The icon takes the point's 2D position with a fixed local z of -5 and the
                    // rotation last set through SetRotate.
                    t.SetLocalPosZ(-5f);
                    t.localEulerAngles = v;
                    icons[apUniqId] = icon;
                }
            }

            removedAp_.Clear();
            // Icons whose point the variable no longer contains are recalled to the storage and
            // dropped from the table.
            foreach (var apUnqId in icons.Keys)
            {
                if (!variable.ContainsAp(apUnqId))
                {
                    removedAp_.Add(apUnqId);
                }
            }

            foreach (var apUniqId in removedAp_)
            {
                Storage.Recall(icons[apUniqId]);
                icons.Remove(apUniqId);
            }
        }

        void RecallOf(int localVariableId)
        {
            // Unknown ids are ignored, so a second recall of the same id does nothing.
            if (!localVariableId2IconTable_.ContainsKey(localVariableId)) { return; }
            foreach (var icon in localVariableId2IconTable_[localVariableId].Values)
            {
                Storage.Recall(icon);
            }
            localVariableId2IconTable_.Remove(localVariableId);
        }

        void Clear()
        {
            // Returns every spawned icon of this storage, then empties the table to match.
            Storage.RecallAll();
            localVariableId2IconTable_.Clear();
        }
    }

    public void Initialize(ActionPointManager manager, Transform transform)
    {
        manager_ = manager;
        Tr = transform;

        RecruitStorage = new IconStorage(Tr, ResourceLoader.Load<GameObject>("UI/Map/ActionPoint/IconMultiSet", ResourceLoader.DataFolder.Root));
        RunningStorage = new IconStorage(Tr, ResourceLoader.Load<GameObject>("UI/Map/ActionPoint/IconMultiRunning", ResourceLoader.DataFolder.Root));
    }

    public void Update()
    {
        // Does nothing before Initialize has set the parent and both storages, or when the map is
        // not connected for multiplay.
        if (Tr == null || RecruitStorage == null || RunningStorage == null) { return; }
        if (!MapBody.IsMultiConnect || !MapBody.Available || Multi == null) { return; }

        recruitLocalVariableSet_.Clear();
        runningLocalVariableSet_.Clear();
        foreach (var player in Multi.Players.Values)
        {
            // Negative ids are skipped, and the Contains check keeps each id once even when
            // several players share it.
            if (player.RecruitApLocalVariableUniqId >= 0 && !recruitLocalVariableSet_.Contains(player.RecruitApLocalVariableUniqId))
            {
                recruitLocalVariableSet_.Add(player.RecruitApLocalVariableUniqId);
            }

            if (player.LockApLocalVariableUniqId >= 0 && !runningLocalVariableSet_.Contains(player.LockApLocalVariableUniqId))
            {
                runningLocalVariableSet_.Add(player.LockApLocalVariableUniqId);
            }
        }

        RecruitStorage.Update(manager_, recruitLocalVariableSet_, lastDegree_);
        RunningStorage.Update(manager_, runningLocalVariableSet_, lastDegree_);
    }

    public void SetRotate(float degree)
    {
        RecruitStorage.ChangeRotate(degree);
        RunningStorage.ChangeRotate(degree);
        lastDegree_ = degree;
    }
}
