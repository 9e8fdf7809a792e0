/*
 * Player-list dialog for a multiplayer map session. SetUp must run first: it instantiates the
 * dialog prefab under this object, and every cached lookup except the tap guard resolves against
 * that instance. Open only acts while connected. It fills four player slots, adds a tap-guard
 * request and switches the map state to Option. The close button reverses these steps and
 * deactivates the dialog after the "Out" animation.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class MapMultiPlayerInfo : MonoBehaviour
{
    Transform infoTransform_;

    starling.CachedGameObject playerInfoPrefab_ = new starling.CachedGameObject("UI/Map/MapPlayerList/MapPlayerList");
    CachedComponentFinder<Animator> cachedAnimator_ = new CachedComponentFinder<Animator>(string.Empty);
    CachedComponentFinder<ExButton> cachedCloseButton_ = new CachedComponentFinder<ExButton>("Dialog/FooterSpace/BtnSpace/LayoutItem/BtnCancel");
    CachedComponentFinder<Transform> cachedPlayerSpace_ = new CachedComponentFinder<Transform>("ContentSpace");

    CachedComponentFinder<Tapguard> cachedTapGuard_ = new CachedComponentFinder<Tapguard>("Tapguard");

    Animator CachedAnimator { get { return cachedAnimator_.GetComponent(infoTransform_); } }
    ExButton CloseButton { get { return cachedCloseButton_.GetComponent(infoTransform_); } }
    Transform PlayerSpace { get { return cachedPlayerSpace_.GetComponent(infoTransform_); } }
    Tapguard CachedTapGuard { get { return cachedTapGuard_.GetComponent(transform); } }

    MapMultiController Multi { get { return MapBody.GetMultiController(); } }

    public void SetUp()
    {
        var playerInfo = Instantiate(playerInfoPrefab_.I, transform, false);
        infoTransform_ = playerInfo.transform;
        CloseButton.SetButtonSE(ExButton.SEType.Cancel);
        // Closing runs OnHide as a coroutine on this component.
        CloseButton.onClick.AddListener(() => StartCoroutine(OnHide()));
        CachedAnimator.gameObject.SetActive(false);
    }

    public void Open()
    {
        if(!MapBody.IsMultiConnect) return;
        CachedAnimator.gameObject.SetActive(true);
        UpdatePlayerInfo();
        CachedAnimator.SetTrigger("In");
        CachedTapGuard.AddRequest();

        if(MapBody.Available)
        {
            SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.Option;
        }
    }

    IEnumerator OnHide()
    {
        // Balances the AddRequest made in Open, releasing the guard before the out animation
        // starts.
        CachedTapGuard.SubRequest();
        if(MapBody.Available)
        {
            SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
        }
        yield return CachedAnimator.PlayUpdate("Out");
        CachedAnimator.gameObject.SetActive(false);
    }

    void UpdatePlayerInfo()
    {
        // Takes the key of the player whose MonobitId matches the host. If none matches,
        // FirstOrDefault yields a default pair with Key 0, so slot 0 shows the host icon.
        int hostPlayerId = Multi.Players.FirstOrDefault(p => p.Value.MonobitId == AlneTec.NormerelNetwork.host.ID).Key;
        // Four fixed slots, indexed by player id 0 to 3; the first child of each slot holds its
        // widgets.
        for(int i = 0; i < 4; i++)
        {
            var info = PlayerSpace.GetChild(i).GetChild(0);
            MapMonobitPlayerData player = Multi.Players.ContainsKey(i) ? Multi.Players[i] : null;

            // A slot counts as logged on only if a player is registered for it and that player's
            // MonobitId appears in the network's current player list.
            bool isLogon = player != null && AlneTec.NormerelNetwork.playerList.Any(p => p.ID == player.MonobitId);

            info.Find("HostIcon").gameObject.SetActive(hostPlayerId == i);
            info.Find("Flashinge").gameObject.SetActive(Multi.PlayerId == i);
            var iconPos = info.Find("PosCharaIcon");
            var nameText = info.Find("PosPlayerListName").GetComponentInChildren<TextMeshProUGUI>();

            iconPos.gameObject.SetActive(isLogon);
            if(isLogon)
            {
                // The icon is created once per slot and kept on later opens, while the name is
                // refreshed every time.
                if(iconPos.childCount == 0)
                {
                    var icon = Instantiate(CharaIconUtility.IconPrefab, iconPos, false);
                    var md = YaorozuMasterData.Load(player.CharaId);
                    CharaIconUtility.SetIcon(icon.transform, player.CharaId, md.character_.element_, md.character_.rarity_);
                    // The button is disabled so the icon does not react to taps.
                    icon.GetComponent<Button>().enabled = false;
                }
                nameText.text = player.PlayerName;
            }
            else
            {
                nameText.text = "No User";
            }
        }
    }
}
