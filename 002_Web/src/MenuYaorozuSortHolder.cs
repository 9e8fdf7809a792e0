/*
 * Holds the user's yaorozu as MenuYaorozuInfo entries and sorts them on a thread-pool thread.
 * Setup rebuilds the list from LoadUserData, and SortBy picks a comparison for the sort type and
 * queues the sort, with IsSorting true until the worker finishes. Each comparison chains
 * tie-breakers: a primary key, then mostly element priority, master id, level, current exp and get
 * order. The worker sorts the same DataList that Holder exposes, so readers should wait for
 * IsSorting to turn false.
 */
using System.Threading;

/// <summary>
/// 霊群を並び替えして保持する
/// </summary>
public class MenuYaorozuSortHolder
{
    private MenuSortableData<MenuYaorozuInfo> holder_;
    /// <summary>
    /// Set on the calling thread before the sort is queued and cleared on the worker thread after
    /// it.
    /// </summary>
    private bool isSorting_;

    public MenuYaorozuSortHolder()
    {
        holder_ = new MenuSortableData<MenuYaorozuInfo>();
        isSorting_ = false;
    }

    public MenuSortableData<MenuYaorozuInfo> Holder { get { return holder_; } }

    public bool IsSorting { get { return isSorting_; } }

    /// <summary>
    /// Rebuilds the list from scratch, wrapping each user character in a new MenuYaorozuInfo; the
    /// order is the dictionary's until SortBy runs.
    /// </summary>
    public void Setup()
    {
        holder_.DataList.Clear();

        foreach (MenuCharacterData characterData in Singleton<LoadUserData>.Instance.Data.YaorozuList.Values)
        {
            MenuYaorozuInfo yaorozuInfo = new MenuYaorozuInfo(characterData);
            holder_.DataList.Add(yaorozuInfo);
        }
    }

    /// <summary>
    /// Each supported sort type maps to one comparison below; the choice takes effect on the next
    /// Sort.
    /// </summary>
    public void SortBy(MenuProperty.SortType sortType)
    {
        switch (sortType)
        {
            case MenuProperty.SortType.Element: holder_.SetSort(SortByElement); break;
            case MenuProperty.SortType.Rarity: holder_.SetSort(SortByRarity); break;

            case MenuProperty.SortType.NativeHp: holder_.SetSort(SortByNativeHP); break;
            case MenuProperty.SortType.TotalHp: holder_.SetSort(SortByTotalHP); break;
            case MenuProperty.SortType.NativeSp: holder_.SetSort(SortByNativeSP); break;
            case MenuProperty.SortType.TotalSp: holder_.SetSort(SortByTotalSP); break;
            case MenuProperty.SortType.NativeHit: holder_.SetSort(SortByNativeHit); break;
            case MenuProperty.SortType.TotalHit: holder_.SetSort(SortByTotalHit); break;
            case MenuProperty.SortType.Level: holder_.SetSort(SortByLevel); break;
            case MenuProperty.SortType.Tribe: holder_.SetSort(SortByTribe); break;
            case MenuProperty.SortType.NativeStrength: holder_.SetSort(SortByNativeStrength); break;
            case MenuProperty.SortType.TotalStrength: holder_.SetSort(SortByTotalStrength); break;
            case MenuProperty.SortType.New: holder_.SetSort(SortByNew); break;

            // Unknown types keep the previous comparison and start no sort, leaving IsSorting
            // unchanged.
            default: return;
        }
        
        // Raised before queuing so the flag cannot be cleared by the worker before it is set.
        isSorting_ = true;
        ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadProc), this);
    }

    //------------------------------
    // ソートメソッド
    //------------------------------

    /// <summary>
    /// スレッド処理
    /// </summary>
    private static void ThreadProc(object stateInfo)
    {
        // The state object is the holder passed by SortBy; any other object is ignored.
        if (stateInfo is MenuYaorozuSortHolder)
        {
            MenuYaorozuSortHolder holder = stateInfo as MenuYaorozuSortHolder;
            // List.Sort runs here on the worker thread, calling the chosen comparison for each
            // pair.
            holder.holder_.Sort();
            holder.isSorting_ = false;
        }
    }

    /// <summary>
    /// Each MenuYaorozuInfo overload forwards to the MenuCharacterData overload of the same name.
    /// </summary>
    public static int SortByElement(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByElement(a.CharacterData, b.CharacterData); }

    public static int SortByRarity(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByRarity(a.CharacterData, b.CharacterData); }

    public static int SortByLevel(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByLevel(a.CharacterData, b.CharacterData); }

    public static int SortByNativeHP(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByNativeHP(a.CharacterData, b.CharacterData); }

    public static int SortByTotalHP(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByTotalHP(a.CharacterData, b.CharacterData); }

    public static int SortByNativeStrength(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByNativeStrength(a.CharacterData, b.CharacterData); }

    public static int SortByTotalStrength(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByTotalStrength(a.CharacterData, b.CharacterData); }

    public static int SortByNativeSP(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByNativeSP(a.CharacterData, b.CharacterData); }

    public static int SortByTotalSP(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByTotalSP(a.CharacterData, b.CharacterData); }

    public static int SortByNativeHit(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByNativeHit(a.CharacterData, b.CharacterData); }

    public static int SortByTotalHit(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByTotalHit(a.CharacterData, b.CharacterData); }

    public static int SortByTribe(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByTribe(a.CharacterData, b.CharacterData); }

    public static int SortByNew(MenuYaorozuInfo a, MenuYaorozuInfo b) 
    { return SortByNew(a.CharacterData, b.CharacterData); }

    /// <summary>
    /// Not reachable through SortBy's switch; it is used as a tie-breaker inside the other
    /// comparisons.
    /// </summary>
    public static int SortById(MenuYaorozuInfo a, MenuYaorozuInfo b)
    { return SortById(a.CharacterData, b.CharacterData); }

    /// <summary>
    /// Key order is element priority, rarity, master id, level, current exp, then get order.
    /// Example: two entries with the same element priority and rarity but master ids 10 and 12 are
    /// decided by SortById, and level is never read.
    /// </summary>
    public static int SortByElement(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 属性
        int aEle = MenuProperty.ElementalPriority(a.Data.Element);
        int bEle = MenuProperty.ElementalPriority(b.Data.Element);
        ret = MenuProperty.Ascending(aEle, bEle);
        if (0 != ret) { return ret; }

        // レアリティ
        ret = MenuProperty.Descending((int)a.Data.Rarity, (int)b.Data.Rarity);
        if (0 != ret) { return ret; }

        // ID
        ret = SortById(a, b);
        if (0 != ret) { return ret; }

        // レベル
        ret = MenuProperty.Descending(a.Status.Level, b.Status.Level);
        if (0 != ret) { return ret; }

        // 現在経験値
        ret = MenuProperty.Descending(a.Exp, b.Exp);
        if (0 != ret) { return ret; }

        return SortByNew(a, b);
    }

    /// <summary>
    /// Rarity first, then the shared chain of element, id, level, exp and get order; SortByElement
    /// uses the same keys with element and rarity swapped.
    /// </summary>
    public static int SortByRarity(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // レアリティ
        ret = MenuProperty.Descending((int)a.Data.Rarity, (int)b.Data.Rarity);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }
    /// <summary>
    /// Level comes first, so this builds its own chain of element, id, exp and get order instead of
    /// SortByCommonItem, which would compare level again.
    /// </summary>
    public static int SortByLevel(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // レベル
        ret = MenuProperty.Descending(a.Status.Level, b.Status.Level);
        if (0 != ret) { return ret; }

        // 属性
        int aEle = MenuProperty.ElementalPriority(a.Data.Element);
        int bEle = MenuProperty.ElementalPriority(b.Data.Element);
        ret = MenuProperty.Ascending(aEle, bEle);
        if (0 != ret) { return ret; }

        // ID
        ret = SortById(a, b);
        if (0 != ret) { return ret; }

        // 現在経験値
        ret = MenuProperty.Descending(a.Exp, b.Exp);
        if (0 != ret) { return ret; }

        return SortByNew(a, b);
    }

    /// <summary>
    /// Native variants read Status.YaorozuStatus; the Total variants below read the same stat
    /// directly from Status.
    /// </summary>
    public static int SortByNativeHP(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // HP
        ret = MenuProperty.Descending(a.Status.YaorozuStatus.Hp, b.Status.YaorozuStatus.Hp);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByTotalHP(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // HP
        ret = MenuProperty.Descending(a.Status.Hp, b.Status.Hp);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByNativeStrength(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 強さ
        ret = MenuProperty.Descending(a.Status.YaorozuStatus.Strength, b.Status.YaorozuStatus.Strength);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByTotalStrength(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 強さ
        ret = MenuProperty.Descending(a.Status.Strength, b.Status.Strength);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByNativeSP(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // SP
        ret = MenuProperty.Descending(a.Status.YaorozuStatus.Sp, b.Status.YaorozuStatus.Sp);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByTotalSP(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // SP
        ret = MenuProperty.Descending(a.Status.Sp, b.Status.Sp);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByNativeHit(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 手数
        ret = MenuProperty.Descending(a.Status.YaorozuStatus.HitNum, b.Status.YaorozuStatus.HitNum);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    public static int SortByTotalHit(MenuCharacterData a, MenuCharacterData b)
    {
        // 手数
        int ret = MenuProperty.Descending(a.Status.HitNum, b.Status.HitNum);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    /// <summary>
    /// The tribe value is cast to int and compared with MenuProperty.Ascending; ties fall to the
    /// shared chain.
    /// </summary>
    public static int SortByTribe(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 生まれ
        ret = MenuProperty.Ascending((int)a.Data.Tribe, (int)b.Data.Tribe);
        if (0 != ret) { return ret; }

        return SortByCommonItem(a, b);
    }

    /// <summary>
    /// Last tie-breaker in every chain; two entries with equal GetOrder compare as 0.
    /// </summary>
    public static int SortByNew(MenuCharacterData a, MenuCharacterData b)
    {
        // ゲットオーダー
        return MenuProperty.Descending(a.GetOrder, b.GetOrder);
    }

    /// <summary>
    /// Compares master ids, so two copies of the same master tie here and move on to level.
    /// </summary>
    public static int SortById(MenuCharacterData a, MenuCharacterData b)
    {
        return MenuProperty.Ascending(a.Data.MasterId, b.Data.MasterId);
    }
    

    /// <summary>
    /// 共通項目のソート (属性, ID, レベル, 経験値, 入手順)
    /// </summary>
    private static int SortByCommonItem(MenuCharacterData a, MenuCharacterData b)
    {
        int ret;

        // 属性
        int aEle = MenuProperty.ElementalPriority(a.Data.Element);
        int bEle = MenuProperty.ElementalPriority(b.Data.Element);
        ret = MenuProperty.Ascending(aEle, bEle);
        if (0 != ret) { return ret; }

        // ID
        ret = SortById(a, b);
        if (0 != ret) { return ret; }

        // レベル
        ret = MenuProperty.Descending(a.Status.Level, b.Status.Level);
        if (0 != ret) { return ret; }

        // 現在経験値
        ret = MenuProperty.Descending(a.Exp, b.Exp);
        if (0 != ret) { return ret; }

        return SortByNew(a, b);
    }
}
