/*
 * Runs a multiplayer test lobby for the battle start-up editor. Switching the editor's MultiMode
 * toggle on joins a lobby through a MenuMunComponent added at runtime, and switching it off leaves
 * the lobby. While multi mode is on, OnGUI draws the buttons to create, join and leave rooms.
 * Update spawns one networked lobby object once the player is connected and in a room, and keeps
 * the start button in step with host status. lobbyObject is the shared state: Update creates it,
 * and the toggle-off path and OnDestroy destroy it.
 */
using UniRx;
using PelnoTia;

public class BattleMultiTestLobby : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject tapGuard_;
    /// <summary>
    /// Null means no lobby object exists yet, which makes Update spawn one on the next in-room
    /// frame.
    /// </summary>
    protected UnityEngine.GameObject lobbyObject;

    MenuMunComponent mun_;

    // Use this for initialization
    void Start ()
    {
        // Created here, so every later use of mun_ depends on Start having run first.
        mun_ = gameObject.AddComponent<MenuMunComponent>();

		SingletonBehaviour<BattleStartUpEditor>.Instance.MultiMode.OnValueChangedAsObservable().Subscribe(isOn =>
		{
            tapGuard_.SetActive(isOn);
			if (isOn)
			{
                // Turning multi mode on only joins the lobby; creating or entering a room is left
                // to the OnGUI buttons.
                mun_.JoinLobby(string.Empty);
			}
			else if (AlneTec.NormerelNetwork.isConnect)
			{
				AlneTec.NormerelNetwork.Destroy(lobbyObject);
				// Cleared so that Update spawns a fresh lobby object on the next room entry
				// instead of reusing a destroyed one.
				lobbyObject = null;
				mun_.LeaveLobby();
            }
		});
    }

    private void OnDestroy()
    {
        AlneTec.NormerelNetwork.Destroy(lobbyObject);
        mun_.LeaveLobby();
    }

    void Update ()
    {
        if(AlneTec.NormerelNetwork.isConnect && AlneTec.NormerelNetwork.inRoom)
        {
            // The null check limits spawning to once per room session, so later frames do not
            // instantiate duplicates.
            if(lobbyObject == null)
            {
				lobbyObject = AlneTec.NormerelNetwork.Instantiate("BattleStartupEditorLobbyObject", UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, 0);
				// Passing false keeps the zero local position under this transform rather than
				// preserving world placement.
				lobbyObject.transform.SetParent(transform, false);
            }

            var isHost = AlneTec.NormerelNetwork.isHost;
            // Only the host can press start, and the other players see a waiting label instead.
            SingletonBehaviour<BattleStartUpEditor>.Instance.StartButton.enabled = isHost;
            SingletonBehaviour<BattleStartUpEditor>.Instance.StartButton.GetComponentInChildren<UnityEngine.UI.Text>().text = isHost ? "開始" : "ホスト待ち";
		}
		else
		{
            // Outside a room the label goes back to the host text, but the enabled flag keeps
            // whatever value it was last given.
            SingletonBehaviour<BattleStartUpEditor>.Instance.StartButton.GetComponentInChildren<UnityEngine.UI.Text>().text = "開始";
        }
    }

    void OnGUI()
    {
        if (SingletonBehaviour<BattleStartUpEditor>.Instance.MultiMode.isOn)
        {
            UnityEngine.GUILayout.Space(24);
            if (AlneTec.NormerelNetwork.isConnect)
            {
                if (!AlneTec.NormerelNetwork.inRoom)
                {
                    UnityEngine.GUILayout.BeginHorizontal();
                    if (UnityEngine.GUILayout.Button("Create Room", UnityEngine.GUILayout.Width(150)))
                    {
                        Location location;
                        Geometry.LastRawLocation(out location);
                        // The room is created from the last raw location with 1 passed as given to
                        // CreateRoomSettings.
                        var settings = MenuMunComponent.CreateRoomSettings(location, 1);
                        mun_.CreateRoom(null, settings);
                    }
                    UnityEngine.GUILayout.EndHorizontal();
                    foreach (RoomData data in AlneTec.NormerelNetwork.GetRoomData())
                    {
                        // A maxPlayers of 0 shows as "-". For example, room A with 2 players and a
                        // limit of 4 reads "Enter Room : A(2 / 4)".
                        if (UnityEngine.GUILayout.Button(
                            "Enter Room : " + data.name
                            + "(" + data.playerCount + " / "
                            + (data.maxPlayers == 0 ? "-" : data.maxPlayers.ToString())
                            + ")"))
                        {
                            Location location;
                            Geometry.LastRawLocation(out location);
                            // Joins by a filter built from the room name and the current location
                            // rather than by the room entry itself.
                            var filter = MenuMunComponent.CreateKeyValueFilter(location, data.name);
                            mun_.JoinRoom(filter);
                        }
                    }
                }
                else
                {
                    if (UnityEngine.GUILayout.Button(
                        "Leave Room : " + AlneTec.NormerelNetwork.room.name
                        + "(" + AlneTec.NormerelNetwork.room.playerCount + " / "
                        + (AlneTec.NormerelNetwork.room.maxPlayers == 0 ? "-" : AlneTec.NormerelNetwork.room.maxPlayers.ToString())
                        + ")", UnityEngine.GUILayout.Width(150)))
                    {
                        mun_.LeaveRoom();
                    }
                }
            }
        }
    }
}
