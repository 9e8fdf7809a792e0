/*
 * Lobby for map-only multiplayer tests. Once the editor singleton exists, it leaves any room it is
 * already in and follows the editor's multi-mode toggle, joining or leaving the lobby and showing
 * a tap guard. A per-frame stream decides whether the start button may be used in a room. OnGUI
 * draws create, join and leave buttons using the coordinates and quest id typed into the editor.
 * The network component is added lazily on first use of Mun.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// マップのみのマルチテスト用のロビー
/// </summary>
public class MapMultiTestLobby : MonoBehaviour
{
    #region field
    [SerializeField]
    protected GameObject tapGuard_;
    protected GameObject lobbyObject_;

    MenuMunComponent cachedMun_;
    Text cachedStartBtnText_;


    /// <summary>
    /// Reading Mun adds the component if it is missing, so checks that must not create it use
    /// IsMunInitialized.
    /// </summary>
    MenuMunComponent Mun
    {
        get
        {
            if (cachedMun_ == null)
            {
                cachedMun_ = gameObject.AddComponent<MenuMunComponent>();
            }
            return cachedMun_;
        }
    }
    #endregion

    #region propety
    Text StartButtonText
    {
        // Looked up once from the editor's start button, then cached.
        get { return cachedStartBtnText_ ?? (cachedStartBtnText_ = SingletonBehaviour<MapStartUpEditor>.Instance.StartButton.GetComponentInChildren<Text>()); }
    }

    bool IsMunInitialized
    {
        get { return cachedMun_ != null; }
    }
    #endregion propety
    #region Monobehaviour
    IEnumerator Start()
    {
        // Everything below uses the editor singleton, so the set-up waits until it exists.
        yield return new WaitUntil(() => SingletonBehaviour<MapStartUpEditor>.IsValid);
        if (AlneTec.NormerelNetwork.isConnect)
        {
            // This first access to Mun also creates the component.
            Mun.LeaveRoom();
        }


        this.UpdateAsObservable();
        SingletonBehaviour<MapStartUpEditor>.Instance.MultiMode.OnValueChangedAsObservable().Subscribe(isOn =>
        {
            // The tap guard is active exactly while multi mode is on.
            tapGuard_.SetActive(isOn);
            if (isOn)
            {
                AlneTec.NormerelNetwork.autoRemoveInLeftRoom = true;
                Mun.JoinLobby(string.Empty);
            }
            else if (IsMunInitialized)
            {
                Mun.LeaveLobby();
            }
        }).AddTo(this);

        // True when multi mode is off or the client is not in a room. Nothing is emitted until Mun
        // exists. Publish/RefCount shares one per-frame evaluation between the two subscribers.
        var stream = 
            this.UpdateAsObservable().Where(_ => SingletonBehaviour<MapStartUpEditor>.IsValid && IsMunInitialized)
                .Select(_ => !SingletonBehaviour<MapStartUpEditor>.Instance.MultiMode.isOn || !(AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom))
                .Publish()
                .RefCount();

        // DistinctUntilChanged limits this to the frames where the value turns true, so the label
        // is reset once per transition.
        stream.DistinctUntilChanged().Where(e => e).Subscribe(e =>
        {
            StartButtonText.text = "開始";
        });

        // Runs every frame while in a room: the host may always start, and other players may start
        // only when the cache option is on. Otherwise the label shows that they are waiting for
        // the host.
        stream.Where(e => !e)
            .Select(e => AlneTec.NormerelNetwork.isHost || SingletonBehaviour<MapStartUpEditor>.Instance.UseCache.isOn)
            .Subscribe(isEnableStart =>
            {
                if (lobbyObject_ == null)
                {
                    // Instantiated once through the network and kept under this object, without
                    // keeping its world position.
                    lobbyObject_ = AlneTec.NormerelNetwork.Instantiate("MapStartupEditorLobbyObject", Vector3.zero, Quaternion.identity, 0);
                    lobbyObject_.transform.SetParent(transform, false);
                }

                SingletonBehaviour<MapStartUpEditor>.Instance.StartButton.enabled = isEnableStart;
                SingletonBehaviour<MapStartUpEditor>.Instance.StartButton.GetComponentInChildren<Text>().text = isEnableStart ? "開始" : "ホスト待ち";
            });
    }

    void OnGUI()
    {
        // The room buttons are drawn only in multi mode with a live connection.
        if (!SingletonBehaviour<MapStartUpEditor>.IsValid || !SingletonBehaviour<MapStartUpEditor>.Instance.MultiMode.isOn) return;
        if (!AlneTec.NormerelNetwork.isConnect) return;

        GUILayout.Space(10);

        int fontSize = 15;
        GUIStyle btnStyle = new GUIStyle(GUI.skin.button);
        btnStyle.fontSize = fontSize;

        if (!AlneTec.NormerelNetwork.inRoom)
        {
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Create Room", btnStyle))
            {
                // These paths are looked up under this object's parent, so they depend on the
                // editor's hierarchy.
                InputField masterId = transform.parent.Find("TabGroup/Contents/QuestSetting/QuestIdField/InputField").GetComponent<InputField>();
                InputField long_ = transform.parent.Find("TabGroup/Contents/QuestSetting/LatLong/InputField/LongField").GetComponent<InputField>();
                InputField lat = transform.parent.Find("TabGroup/Contents/QuestSetting/LatLong/InputField/LatField").GetComponent<InputField>();
                Location location;
                // Starts from the last raw location. Each TryParse below then overwrites a
                // coordinate, writing 0 when the field does not parse.
                Geometry.LastRawLocation(out location);

                int id;
                if (!int.TryParse(masterId.text, out id))
                {
                    // A quest id that does not parse falls back to 1.
                    id = 1;
                }

                double.TryParse(long_.text, out location.longitude_);
                double.TryParse(lat.text, out location.latitude_);
                PelnoTia.RoomSettings roomSettings = MenuMunComponent.CreateRoomSettings(location, id);

                Mun.CreateRoom(null, roomSettings);
            }
            GUILayout.EndHorizontal();

            foreach (PelnoTia.RoomData data in AlneTec.NormerelNetwork.GetRoomData())
            {
                // A maxPlayers of 0 is shown as "-".
                string buttonTitle = StringExtensions.Formats("Enter Room : {0} ({1} / {2})", data.name, data.playerCount, (data.maxPlayers == 0 ? "-" : data.maxPlayers.ToString()));

                if (GUILayout.Button(buttonTitle, btnStyle))
                {
                    InputField long_ = transform.parent.Find("TabGroup/Contents/QuestSetting/LatLong/InputField/LongField").GetComponent<InputField>();
                    InputField lat = transform.parent.Find("TabGroup/Contents/QuestSetting/LatLong/InputField/LatField").GetComponent<InputField>();
                    Location location2;
                    Geometry.LastRawLocation(out location2);
                    double.TryParse(long_.text, out location2.longitude_);
                    double.TryParse(lat.text, out location2.latitude_);
                    // The join filter combines the typed location with the chosen room's name.
                    string queryString = MenuMunComponent.CreateKeyValueFilter(location2, data.name);
                    Mun.JoinRoom(queryString);
                }
            }
        }
        else
        {
            // Inside a room the only button leaves it, showing the current player count.
            string buttonTitle = StringExtensions.Formats("Leave Room : {0} ({1} / {2})", AlneTec.NormerelNetwork.room.name, AlneTec.NormerelNetwork.room.playerCount, (AlneTec.NormerelNetwork.room.maxPlayers == 0 ? "-" : AlneTec.NormerelNetwork.room.maxPlayers.ToString()));

            if (GUILayout.Button(buttonTitle, btnStyle))
            {
                Mun.LeaveRoom();
            }
        }
    }
    #endregion
}
