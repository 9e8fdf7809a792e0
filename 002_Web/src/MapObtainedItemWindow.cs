/*
 * Dialog listing the items and zenny dropped so far in the current map game. OpenObtainedItem
 * rebuilds the list from the game's drop history, activates the animator, opens the dialog and
 * sets the map game state. The close listener added in Awake resets that state and deactivates the
 * animator again. On each rebuild the plates go through the storage's RecallAll and Spawn, and new
 * plates are instantiated from the cached icon prefab under the scroll content.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using starling;
public class MapObtainedItemWindow : OKDialog
{
    private CachedGameObject itemIconPrefab_ = ItemIconUtility.CreateItemStackIconCache();

    //====================================================================

    private CachedComponentFinder<ScrollRect> cachedScroll_ = new CachedComponentFinder<ScrollRect>("MapGetItemDialog/ContentSpace/List/Scroll View");
    private CachedComponentFinder<GridLayoutGroup> cachedGrid_ = new CachedComponentFinder<GridLayoutGroup>(string.Empty);
    private CachedComponentFinder<TMPro.TextMeshProUGUI> cachedZenny_ = new CachedComponentFinder<TMPro.TextMeshProUGUI>("MapGetItemDialog/ContentSpace/GetPlateZenny/GetCount");

    private static QuestGameData Game { get { return SingletonBehaviour<MapBody>.IsValid ? SingletonBehaviour<MapBody>.Instance.GameData : null; } }
    private ScrollRect CachedScroll { get { return cachedScroll_.GetComponent(transform); } }
    private GridLayoutGroup CachedGrid { get { return cachedGrid_.GetComponent(CachedScroll.content); } }

    private int Zenny { set { cachedZenny_.GetComponent(transform).text = value.ToString(); } }

    private ActivatableStorage<MapObtainedItemPlate> storage_ = null;
    private ActivatableStorage<MapObtainedItemPlate> Storage
    {
        get
        {
            // Created lazily on first use, since the scroll content that new plates are parented
            // under is looked up only on demand.
            return storage_ ?? (storage_ = new ActivatableStorage<MapObtainedItemPlate>(() => new MapObtainedItemPlate(Instantiate(itemIconPrefab_.I, CachedScroll.content.transform, false))));
        }
    }

    private void Awake()
    {
        didClosed_.AddListener(() =>
        {
            if (MapBody.Available)
            {
                SingletonBehaviour<MapBody>.Instance.MapData.ResetGameState();
            }

            SetAnimatorActive(false);
        });

        SetAnimatorActive(false);
    }


    //========================================================================

    private void Setup()
    {
        // Without a MapBody instance there is no game data, so the list from the previous opening
        // stays unchanged.
        if (Game == null)
        {
            return;
        }

        Zenny = Game.MissionRecord.DropZennyCount;

        Storage.RecallAll();

        var history =  Game.DropItemHistory;

        // Map pieces are merged into one plate: only the first piece entry is shown, with the
        // summed count, so entries of 2 and 3 pieces give a single plate showing 5.
        var piece = history.FirstOrDefault(x => IsMapPiece(x));

        var totalMapPieceNum = history.Where(x => IsMapPiece(x)).Sum(x => x.Num);

        foreach (var item in history.Where(x => !IsMapPiece(x) || x == piece))
        {
            var num = (item == piece) ? totalMapPieceNum : item.Num;
            Storage.Spawn().Setup(item, num);
        }
    }

    private bool IsMapPiece(DropItemData item)
    {
        if (item.Type == ItemType.MapItem)
        {
            var mapItem = item.ItemData as MapItemItemData;

            return mapItem != null && mapItem.MasterData.Type == MapItemType.MapPiece;
        }
        return false;
    }

    //==============================================
    
    public void OpenObtainedItem()
    {
        Setup();
        SetAnimatorActive(true);
        OkButton.GetComponent<ExButton>().SetButtonSE(ExButton.SEType.Cancel);
        Open();

        if (MapBody.Available)
        {
            // Set after Open; the close listener from Awake reverses it with ResetGameState.
            SingletonBehaviour<MapBody>.Instance.MapData.MapGameState = MapGameState.MapItem;
        }
    }
}
