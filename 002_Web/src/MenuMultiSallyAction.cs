/*
 * Connects a multiplayer sally to the network. It joins a lobby with the device's unique id. The
 * host then creates a room from its last location and the quest id, while a guest joins the named
 * room through a location-based filter. After each request it waits until MenuMunComponent reports
 * a result other than None. A failure shows an error dialog and leaves the lobby; reaching a room
 * loads the MultiPlay scene.
 */
using UnityEngine;
using System.Collections;

public class MenuMultiSallyAction {
    // =========================================================================
    // 変数
    // =========================================================================

    private GameObject rootObject_ = null;
    private MenuSallyParam.MultiQuestSelect multiSelect_ = null;

    // =========================================================================
    // 関数
    // =========================================================================

    public MenuMultiSallyAction(GameObject rootObject, MenuSallyParam.MultiQuestSelect multiSelect) {
        rootObject_ = rootObject;
        multiSelect_ = multiSelect;
    }

    public IEnumerator LoadMultiPlayAction() {
        // Reuses a network component already on the root object, so repeated attempts don't stack
        // components.
        var mun = rootObject_.GetComponent<MenuMunComponent>();
        if(mun == null) {
            mun = rootObject_.AddComponent<MenuMunComponent>();
        }
        mun.JoinLobby(Singleton<UserIdentifier.Body>.Instance.uniqueId_);
        yield return new WaitUntil(() => mun.LatestResultId != MenuMunComponent.Result.None);
        if(mun.LatestResultId != MenuMunComponent.Result.JoinedLobby) {
            var title = MixedTextMasterData.GetValue("MultiErrorJoinLobbyFailedTitle");
            var message = MixedTextMasterData.GetValue("MultiErrorJoinLobbyFailedMsg");
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
            mun.LeaveLobby();
            // If joining the lobby fails, the room step is never attempted.
            yield break;
        }

        if(multiSelect_.IsHost) {
            Location location;
            var status = Geometry.LastRawLocation(out location);
            var roomParam = MenuMunComponent.CreateRoomSettings(location, multiSelect_.MasterData.id_);
            string roomName = null;
            mun.CreateRoom(roomName, roomParam);
        }
        else {
            Location location;
            var status = Geometry.LastRawLocation(out location);
            var paraStr = MenuMunComponent.CreateKeyValueFilter(location, multiSelect_.RoomName);
            mun.JoinRoom(paraStr);
        }
        yield return new WaitUntil(() => mun.LatestResultId != MenuMunComponent.Result.None);
        // Anything other than InRoom counts as a failure. The guest's message includes the room
        // name it tried to join.
        if(mun.LatestResultId != MenuMunComponent.Result.InRoom) {
            var title = "";
            var message = "";
            if(multiSelect_.IsHost) {
                title = MixedTextMasterData.GetValue("MenuMultiRoomCreateErrorTitle");
                message = MixedTextMasterData.GetValue("MenuMultiRoomCreateError");

            }
            else {
                title = MixedTextMasterData.GetValue("MenuMultiRoomJoinErrorTitle");
                message = string.Format(MixedTextMasterData.GetValue("MenuMultiRoomJoinError"), multiSelect_.RoomName);
            }
            // The error dialog runs on its own coroutine component. This coroutine does not wait
            // for it and leaves the lobby at once.
            var comp = rootObject_.AddComponent<MenuCoroutineComponent>();
            comp.SetCoroutine(new MenuCoroutineFunc<string, string>(ShowOkDialog, title, message));
            mun.LeaveLobby();
        }
        else {
            MenuManager.LoadStart(MenuManager.Scene.MultiPlay);
        }
    }

    private IEnumerator ShowOkDialog(string title, string message) {
        yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message);
    }
}
