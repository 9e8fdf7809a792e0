/*
 * Keeps a set of UI filter toggles keyed by T and tracks which of them are on. Initialize must run
 * before any other member, since it creates the dictionary and list that Update and the
 * RegisterItem overloads use. Items can be registered by tag path, by transform, or as a ready
 * MenuToggle. Each Update rebuilds SelectList from the toggles that are on and latches IsChange
 * when that selection differs from the previous frame's, until ClearChange resets it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フィルター機能のチェックボックスを扱う
/// </summary>
/// <typeparam name="T"></typeparam>
public class MenuFilterToggle<T> : MonoBehaviour
{
    /// <summary>
    /// One toggle per filter value; its key order also fixes the order of SelectList.
    /// </summary>
    private Dictionary<T, MenuToggle> registered_;  // チェックボックス

    /// <summary>
    /// 登録されている種類の一覧
    /// </summary>
    public Dictionary<T, MenuToggle>.KeyCollection Types { get { return registered_.Keys; } }

    public List<T> SelectList { get; private set; }   // 終了時に選ばれていたフィルター
    private bool isAll_;                              // すべてオフまたはすべてオンの場合はtrue
    private bool isChange_;                           // Updateで変更を検知したらtrue

    public bool IsAll { get { return isAll_; } }
    public bool IsChange { get { return isChange_; } }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        registered_ = new Dictionary<T, MenuToggle>();
        SelectList = new List<T>();                         // 終了時に選ばれていたフィルター
        isAll_ = true;
        isChange_ = false;                              // Updateで変更を検知したらtrue
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    public void Update()
    {
        // The list is rebuilt every frame from the toggles' current state, not from events, so
        // toggles switched by code are picked up too.
        List<T> newSelectList = new List<T>();
        foreach(KeyValuePair<T, MenuToggle> pair in registered_)
        {
            if (pair.Value.IsOn) { newSelectList.Add(pair.Key); }
        }

        // Both none and all count as unfiltered, e.g. with 4 registered toggles, 0 or 4 selected
        // gives true and 2 gives false.
        isAll_ = (0 == newSelectList.Count || newSelectList.Count == registered_.Count);
        // SequenceEqual is order-sensitive, but both lists follow the same dictionary enumeration,
        // so only a real change of selection sets the flag; once set it stays true across frames
        // until ClearChange.
        if (!newSelectList.SequenceEqual(SelectList)) { isChange_ = true; }
        SelectList = newSelectList;
    }

    /// <summary>
    /// 項目の登録
    /// </summary>
    public void RegisterItem(T type, string tag)
    {
        // Looks up the child path tag + "/Toggle" under this object, so tag "Fire" finds
        // "Fire/Toggle".
        Transform tgl = transform.Find(tag + "/Toggle");
        RegisterItem(type, tgl);
    }

    /// <summary>
    /// 項目の登録
    /// </summary>
    public void RegisterItem(T type, Transform root)
    {
        MenuToggle tgl = new MenuToggle(root.GetComponent<Toggle>(), root.GetComponent<Animator>());
        RegisterItem(type, tgl);
    }

    /// <summary>
    /// 項目の登録
    /// </summary>
    public void RegisterItem(T type, MenuToggle menuTgl)
    {
        MenuToggle tgl = null;
        // A key that is already registered keeps its first toggle; later registrations for it are
        // ignored.
        if (registered_.TryGetValue(type, out tgl)) { return; }
        
        registered_[type] = menuTgl;
    }

    /// <summary>
    /// オンオフ設定
    /// </summary>
    public void Set(T type, bool isOn)
    {
        MenuToggle tgl = null;
        // Unregistered types are ignored.
        if (!registered_.TryGetValue(type, out tgl)) { return; }

        tgl.IsOn = isOn;
    }

    /// <summary>
    /// チェックボックスを取得
    /// </summary>
    public MenuToggle Get(T type)
    {
        MenuToggle tgl = null;
        // Returns null when the type was never registered.
        registered_.TryGetValue(type, out tgl);
        return tgl;
    }

    /// <summary>
    /// 変更を検知をクリア
    /// </summary>
    public void ClearChange()
    {
        isChange_ = false;
    }
}
