/*
 * Scene singleton that owns the menu data shared between screens: master holders, three sort
 * holders, a collection manager and a max-count calculator. OnAwake creates all holders, handing
 * the same two master holder instances to the collection manager and the max-count object. Start
 * then launches the master loading coroutines, sorts the sort holders right away from user data
 * with the saved sort types, and starts two coroutines that wait for both masters to finish
 * loading before running the dependent setups. The static accessors return null while no instance
 * exists.
 */
using System.Collections;

public class MenuResidentData : SingletonBehaviour<MenuResidentData>
{
    private MenuYaorozuMasterHolder yaorozuMaster_;
    private MenuEventMasterHolder eventMaster_;
    private MenuYaorozuSortHolder yaorozuTable_;
    private MenuYaorozuSortHolder yaorozuParty_;
    private MenuEquipmentSortHolder equipmentTable_;
    private MenuYaorozuCollectManager collectManager_;
    private MenuYaorozuMaxCount yaorozuMaxCount_;

    public static MenuYaorozuMasterHolder YaorozuMaster
    {
        get
        {
            // Each static accessor checks Instance first, so callers get null rather than an
            // exception when the singleton is absent.
            if (null == Instance) { return null; }
            return Instance.yaorozuMaster_;
        }
    }

    public static MenuEventMasterHolder EventMaster
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.eventMaster_;
        }
    }

    public static MenuYaorozuSortHolder YaorozuTable
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.yaorozuTable_;
        }
    }

    public static MenuYaorozuSortHolder YaorozuParty
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.yaorozuParty_;
        }
    }

    public static MenuEquipmentSortHolder EquipmentTable
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.equipmentTable_;
        }
    }

    public static MenuYaorozuCollectManager CollectManager
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.collectManager_;
        }
    }

    public static MenuYaorozuMaxCount YaorozuMaxCount
    {
        get
        {
            if (null == Instance) { return null; }
            return Instance.yaorozuMaxCount_;
        }
    }
    
    /// <summary>
    /// Created in OnAwake so every holder exists before Start or any other object's Start reads it
    /// through the static accessors.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        yaorozuMaster_  = new MenuYaorozuMasterHolder();
        eventMaster_    = new MenuEventMasterHolder();
        yaorozuTable_   = new MenuYaorozuSortHolder();
        yaorozuParty_   = new MenuYaorozuSortHolder();
        equipmentTable_ = new MenuEquipmentSortHolder();
        // Shares the master holders created just above, so it sees their data once their
        // Initialize coroutines finish loading.
        collectManager_ = new MenuYaorozuCollectManager(yaorozuMaster_, eventMaster_);
        yaorozuMaxCount_ = new MenuYaorozuMaxCount(yaorozuMaster_, eventMaster_);
    }

    private void Start()
    {
        // Both loads run as coroutines over several frames; IsLoad on each holder tells when they
        // are done.
        StartCoroutine(yaorozuMaster_.Initialize());
        StartCoroutine(eventMaster_.Initialize());
        // Sorting does not wait for the masters: the sort holders read the loaded user data, not
        // these master holders.
        SortBy();
        StartCoroutine(SetupCollectCoroutine());
        StartCoroutine(SetupYaorozuMaxCount());
    }

    /// <summary>
    /// Public so it can be run again; each holder rebuilds its list from user data before SortBy
    /// queues a background sort with the sort type saved for that screen.
    /// </summary>
    public void SortBy()
    {
        MenuLocalDataUtility local = MenuLocalDataUtility.Instance;

        yaorozuTable_.Setup();
        yaorozuTable_.SortBy(local.GetSortType(MenuLocalDataUtility.Sort.YaorozuTable));

        yaorozuParty_.Setup();
        yaorozuParty_.SortBy(local.GetSortType(MenuLocalDataUtility.Sort.PartyEdit));

        equipmentTable_.Setup();
        equipmentTable_.SortBy(local.GetSortType(MenuLocalDataUtility.Sort.EquipmentTable));
    }

    private IEnumerator SetupCollectCoroutine()
    {
        // WaitUntil checks the condition once per frame, so Setup runs on the first frame after
        // both masters report IsLoad.
        yield return new UnityEngine.WaitUntil(() =>
            yaorozuMaster_.IsLoad && eventMaster_.IsLoad);
        collectManager_.Setup();
    }

    private IEnumerator SetupYaorozuMaxCount()
    {
        // Same wait as SetupCollectCoroutine; MenuYaorozuMaxCount.Setup would return early if
        // either master were not yet loaded.
        yield return new UnityEngine.WaitUntil(() =>
            yaorozuMaster_.IsLoad && eventMaster_.IsLoad);
        yaorozuMaxCount_.Setup();        
    }
}
